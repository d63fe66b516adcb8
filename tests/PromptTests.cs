/*
 * Checks the rate prompt and the games-service icon toggle on the UI manager. The rate prompt
 * counts its open calls, and that count is kept in prefs. A prompt opens over play, then the back
 * key closes it and play resumes.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class PromptTests
{
    [Fact]
    public void TheFourthRateCallFreezesTimeUnderTheRateWindowAndBackResumesPlay()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        UIManager ui = scene.uiManager;
        // The first three calls only raise the count. The window must still be hidden after them.
        for (int i = 0; i < 3; i++)
        {
            ui.RateWindowOpen();
        }
        Assert.False(ui.rateWindow.gameObject.activeSelf);
        // The fourth call is the one that shows the window, and it sets the time scale to 0 while
        // the window is up.
        ui.RateWindowOpen();
        Assert.True(ui.rateWindow.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        TestScene.PressBack();
        Assert.False(ui.rateWindow.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Back returns to window 1, the play state that the endless start left open.
        Assert.Equal(1, ui.openWindow);
        // A fifth call shows nothing, so the prompt appears once and not every fourth call.
        ui.RateWindowOpen();
        Assert.False(ui.rateWindow.gameObject.activeSelf);

        // Each call flips the icon, so two calls bring it back to hidden.
        ui.GPGSOnOff();
        Assert.True(ui.gpgsIconGaui.gameObject.activeSelf);
        ui.GPGSOnOff();
        Assert.False(ui.gpgsIconGaui.gameObject.activeSelf);
    }

    [Fact]
    public void TheRateCountOutlastsALaunchAndTheDailyRewardBacksIntoAResumedGame()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetBool("FirstTutorial", true);
        ObscuredPrefs.SetBool("SAVE", true);
        // A stored count of 3 stands in for three earlier calls, so the first call after this
        // launch is already the fourth.
        ObscuredPrefs.SetInt("RATE_COUNT", 3);
        Scene scene = TestScene.Launch(false);
        Engine.Run(1f);
        UIManager ui = scene.uiManager;
        // With SAVE set, the launch resumes a game and opens the daily reward over it.
        Assert.True(ui.dailyRewardWindow.gameObject.activeSelf);
        TestScene.PressBack();
        Assert.False(ui.dailyRewardWindow.gameObject.activeSelf);
        // Closing the reward goes back to play (window 1), not to the menu.
        Assert.Equal(1, ui.openWindow);
        ui.RateWindowOpen();
        Assert.True(ui.rateWindow.gameObject.activeSelf);
    }
}
