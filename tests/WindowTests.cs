/*
 * Checks the back-key handling for each window. Shown maps a button array to the active state of
 * each button, so one assert can say which back button a window shows. The tests open windows
 * through OpenWindowSet or the real game flow. Then they press back and check the window number
 * left open.
 */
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

    [Fact]
    public void TheShopShowsTheBackButtonThatTheBackKeyInvokes()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        UIManager ui = scene.uiManager;

        ui.IngameShopOpen();
        // Opened from play, the shop shows back button 1 and returns to play (1).
        Assert.Equal(new[] { false, true, false }, Shown(ui.shopBackButton));
        TestScene.PressBack();
        Assert.False(ui.shopWindow.gameObject.activeSelf);
        Assert.Equal(1, ui.openWindow);

        TestScene.Trigger("Block_0", "LayOut_Down");
        ui.IngameShopOpen();
        // Opened over game over, the shop shows back button 2 and returns to window 3.
        Assert.Equal(new[] { false, false, true }, Shown(ui.shopBackButton));
        TestScene.PressBack();
        Assert.False(ui.shopWindow.gameObject.activeSelf);
        Assert.Equal(3, ui.openWindow);
    }

    [Fact]
    public void TheBackKeyInEachWindowClosesItToTheWindowUnderIt()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        UIManager ui = scene.uiManager;
        // Back on the menu opens the quit window, and pressing back again closes it.
        TestScene.PressBack();
        Assert.True(ui.quitWindow.activeSelf);
        TestScene.PressBack();
        Assert.False(ui.quitWindow.activeSelf);

        int[] opened = { 5, 6, 7, 9, 12, 13 };
        int[] under = { 0, 0, 0, 0, 6, 1 };
        // Entries with no panel to check are null. The ?. and ?? false steps skip them.
        GameObject[] windows = { scene.stageManager.stageWindow.gameObject, null, scene.gameManager.clearTop.gameObject, ui.firstTutorialGaui.gameObject, null, scene.stageManager.stageTutorialWindow };
        for (int i = 0; i < opened.Length; i++)
        {
            windows[i]?.SetActive(true);
            ui.OpenWindowSet(opened[i]);
            TestScene.PressBack();
            // Each window number goes back to the one under it. Windows 5, 6, 7 and 9 go to the
            // menu, 12 goes to 6, and 13 goes to play (1).
            Assert.Equal(under[i], ui.openWindow);
            Assert.False(windows[i]?.activeSelf ?? false);
        }

        TestScene.StartEndless(scene);
        TestScene.PressBack();
        // Back in play pauses the game and stops time. Pressing back again resumes it.
        Assert.True(scene.gameManager.pauseWindow.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        TestScene.PressBack();
        Assert.False(scene.gameManager.pauseWindow.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        TestScene.Trigger("Block_0", "LayOut_Down");
        TestScene.PressBack();
        Assert.False(ui.gameOverWindowGaui.gameObject.activeSelf);
        // Back on game over closes it straight to the menu (0).
        Assert.Equal(0, ui.openWindow);
    }
}
