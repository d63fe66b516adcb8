using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WindowTests
{
    private static bool[] Shown(Button[] buttons)
    {
        bool[] shown = new bool[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            shown[i] = buttons[i].gameObject.activeSelf;
        }
        return shown;
    }

    private static void PressBack()
    {
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame(1f / 60f);
    }

    [Fact]
    public void TheShopShowsTheBackButtonThatTheBackKeyInvokes()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        UIManager ui = scene.uiManager;

        ui.IngameShopOpen();
        Assert.Equal(new[] { false, true, false }, Shown(ui.shopBackButton));
        PressBack();
        Assert.False(ui.shopWindow.gameObject.activeSelf);
        Assert.Equal(1, ui.openWindow);

        TestScene.Trigger("Block_0", "LayOut_Down");
        ui.IngameShopOpen();
        Assert.Equal(new[] { false, false, true }, Shown(ui.shopBackButton));
        PressBack();
        Assert.False(ui.shopWindow.gameObject.activeSelf);
        Assert.Equal(3, ui.openWindow);
    }
}
