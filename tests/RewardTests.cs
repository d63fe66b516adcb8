/*
 * Covers the reward paths: the countdown that saved star rewards make, rewarded videos,
 * interstitials, and bought coins. A countdown is kept as seconds in REWARD_STAR_COUNT_n. At
 * launch it is cut by the time since the moment stored in sysString. In-game coin rises land over
 * later frames. The tests read them both from the live fields and from the COIN pref.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using ZplayYUMI;

public class RewardTests
{
    /// <summary>
    /// Starts slot 0 at 600 seconds and stores a last-seen time secondsAway in the past. Then it
    /// relaunches and reads back what the launch saved, or -1 if nothing was saved.
    /// </summary>
    private static int CountdownAfter(int secondsAway)
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("REWARD_STAR_COUNT_0", 600);
        ObscuredPrefs.SetString("sysString", DateTime.Now.AddSeconds(-secondsAway).ToBinary().ToString());
        TestScene.Launch(false);
        return ObscuredPrefs.GetInt("REWARD_STAR_COUNT_0", -1);
    }

    [Fact]
    public void TimeAwayCutsTheRewardCountdownByItsSecondsAndAnHourOrMoreClearsIt()
    {
        // 600 - 30 = 570 and 600 - 90 = 510. Being away 3630 seconds, an hour or more, drops the
        // count straight to 0 and does not leave a negative value.
        Assert.Equal(570, CountdownAfter(30));
        Assert.Equal(0, CountdownAfter(3630));
        Assert.Equal(510, CountdownAfter(90));
    }

    [Fact]
    public void ARewardedVideoGrantsItsRewardAndEveryThirdCallShowsAnInterstitial()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        int coin = scene.gameManager.coin;
        // Reward kind 4 pays 20 coins when the video is shown.
        scene.adsManager.RewardNumSet(4);
        scene.adsManager.ShowMedia();
        Assert.Equal(coin + 20, scene.gameManager.coin);
        Assert.Contains("rewarded video", ZplayYUMIHelper.Instance.shown);

        // The interstitial counter shows an ad only on its third call. The first two calls only
        // count.
        scene.adsManager.InterstitialCountShow();
        scene.adsManager.InterstitialCountShow();
        Assert.DoesNotContain("interstitial", ZplayYUMIHelper.Instance.shown);
        scene.adsManager.InterstitialCountShow();
        Assert.Contains("interstitial", ZplayYUMIHelper.Instance.shown);
    }

    [Fact]
    public void EachRewardedVideoGrantsItsRewardAndTheStarCountdownShowsAndSavesEachTick()
    {
        PlayerPrefs.DeleteAll();
        // A start count of 4 is what makes the game-over star box appear. Watching the videos
        // resets it to 0.
        ObscuredPrefs.SetInt("START_GAME_COUNT", 4);
        Scene scene = TestScene.Launch(false);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        // Sending the first block into the bottom layout trigger ends the game.
        TestScene.Trigger("Block_0", "LayOut_Down");
        GameManager game = scene.gameManager;
        Assert.True(game.gameOverRewardStarbox[0].activeSelf);
        for (int n = 0; n < 4; n++)
        {
            // Reward kinds 0 to 3 together pay 60 coins, and the loop also closes the game-over
            // window back to play.
            scene.adsManager.RewardNumSet(n);
            scene.adsManager.ShowMedia();
        }
        Assert.False(game.gameOverRewardStarbox[1].activeSelf);
        Assert.Equal(0, ObscuredPrefs.GetInt("START_GAME_COUNT", -1));
        Assert.False(scene.uiManager.gameOverWindowGaui.gameObject.activeSelf);
        Assert.Equal(1, scene.uiManager.openWindow);

        // After one second, each slot started at 600 goes down one tick. The label shows 9:59, and
        // 599 is saved right away, on that tick.
        Engine.Run(1f);
        Assert.Equal(123 + 60, game.coin);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal("9:59", game.rewardStarCountLabel[i].text);
            Assert.Equal(599, ObscuredPrefs.GetInt("REWARD_STAR_COUNT_" + i, 0));
            Assert.True(game.rewardStarWaitButton[i].activeSelf);
        }
    }

    [Fact]
    public void ACountdownThatRunsOutShowsTheRewardButton()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("REWARD_STAR_COUNT_1", 2);
        // The last-seen time is now, so the launch takes nothing off and the 2 seconds run out in
        // play.
        ObscuredPrefs.SetString("sysString", DateTime.Now.ToBinary().ToString());
        Scene scene = TestScene.Launch(false);
        Engine.Run(5f);
        Assert.Equal("0:00", scene.gameManager.rewardStarCountLabel[1].text);
        Assert.True(scene.gameManager.rewardStarButton[1].activeSelf);
        Assert.False(scene.gameManager.rewardStarWaitButton[1].activeSelf);
    }

    [Fact]
    public void BoughtCoinsArriveInTenStepsAndTheShopClosesBackToPlay()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        GameManager game = scene.gameManager;
        scene.uiManager.IngameShopOpen();
        // The purchase arrives in ten steps. The first step, 100 of 1000, lands at once and the
        // shop closes back to play.
        game.BuyCoin(1000);
        Assert.Equal(123 + 100, game.coin);
        Assert.False(scene.uiManager.shopWindow.gameObject.activeSelf);
        Assert.Equal(1, scene.uiManager.openWindow);
        Assert.True(game.coinCollectEffect.activeSelf);
        Engine.Run(0.3f);
        // After 0.3 s only part of the steps have landed. By 0.8 s the whole 1000 is saved on top
        // of the 123 start.
        Assert.InRange(game.coin, 123 + 300, 123 + 700);
        Engine.Run(0.5f);
        Assert.Equal(123 + 1000, ObscuredPrefs.GetInt("COIN", 0));
    }

    [Fact]
    public void BuyingOverTheGameOverWindowReturnsToItAndTheFreeContentShopStaysOpen()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        UIManager ui = scene.uiManager;
        TestScene.Trigger("Block_0", "LayOut_Down");
        ui.IngameShopOpen();
        scene.gameManager.BuyCoin(100);
        Assert.False(ui.shopWindow.gameObject.activeSelf);
        // Buying from the game-over state returns to window 3 instead of play.
        Assert.Equal(3, ui.openWindow);

        ui.shopWindow.MoveIn();
        // With the free-content panel active, a purchase leaves the shop open and plays the effect
        // inside the shop instead.
        ui.freeContent.SetActive(true);
        scene.gameManager.BuyCoin(100);
        Assert.True(ui.shopWindow.gameObject.activeSelf);
        Assert.True(scene.gameManager.coinCollectEffect_Shop.activeSelf);
    }
}
