using UnityEngine;
using Xunit;

public class GameOverTests
{
    [Fact]
    public void TheReviveOfferRunsOutAndHidesTheReviveButton()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        TestScene.Trigger("Block_0", "LayOut_Down");
        Assert.Equal(3, scene.uiManager.openWindow);
        Assert.True(scene.uiManager.reviveButton.activeSelf);
        Engine.Run(2f);
        Assert.True(scene.uiManager.reviveButton.activeSelf);
        Assert.InRange(scene.uiManager.reviveGauge.fillAmount, 0.3f, 0.9f);
        Engine.Run(3.5f);
        Assert.False(scene.uiManager.reviveButton.activeSelf);
        Assert.InRange(scene.uiManager.reviveGauge.fillAmount, -0.01f, 0.01f);
    }
}
