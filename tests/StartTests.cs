/*
 * Follows three launches in a row to check what the start screen shows. The first launch plays the
 * tutorial and only a banner ad. The second opens the menu with the daily reward. The third shows
 * no reward again.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using ZplayYUMI;

public class StartTests
{
    [Fact]
    public void FirstLaunchShowsTheTutorialAndLaterLaunchesTheMenuWithTheDailyRewardOnce()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        Assert.False(scene.uiManager.startLogo.activeSelf);
        // By the end of the first second, the start logo is gone and its image has fully faded.
        Assert.Equal(0f, scene.uiManager.logoImage.color.a, 3);
        Assert.True(scene.uiManager.firstTutorialGaui.gameObject.activeSelf);
        // Showing the tutorial saves FirstTutorial at once, so the next launch skips it.
        Assert.True(ObscuredPrefs.GetBool("FirstTutorial"));
        Assert.False(scene.uiManager.dailyRewardWindow.gameObject.activeSelf);
        Assert.Equal(new List<string> { "banner" }, ZplayYUMIHelper.Instance.shown);
        Assert.True(Social.localUser.authenticated);

        scene = TestScene.Launch(false);
        Engine.Run(1f);
        Assert.False(scene.uiManager.firstTutorialGaui.gameObject.activeSelf);
        Assert.True(scene.uiManager.startGaui[0].gameObject.activeSelf);
        Assert.True(scene.uiManager.dailyRewardWindow.gameObject.activeSelf);
        // The daily reward opens as window 11 over the menu (0), and the back key returns to 0.
        Assert.Equal(11, scene.uiManager.openWindow);
        TestScene.PressBack();
        Assert.Equal(0, scene.uiManager.openWindow);
        Assert.False(scene.uiManager.dailyRewardWindow.gameObject.activeSelf);

        scene = TestScene.Launch(false);
        Engine.Run(1f);
        // The reward was already taken, so this launch stays on the menu.
        Assert.Equal(0, scene.uiManager.openWindow);
        Assert.False(scene.uiManager.dailyRewardWindow.gameObject.activeSelf);
    }
}
