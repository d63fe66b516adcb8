using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;
using ZplayYUMI;

public class RewardTests
{
    private static int CountdownAfter(int secondsAway)
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("REWARD_STAR_COUNT_0", 600);
        ObscuredPrefs.SetString("sysString", DateTime.Now.AddSeconds(-secondsAway).ToBinary().ToString());
        TestScene.Launch(false);
        return ObscuredPrefs.GetInt("REWARD_STAR_COUNT_0", -1);
    }

    [Fact]
    public void TimeAwayCutsTheRewardCountdownAndAnHourOrMoreClearsIt()
    {
        Assert.Equal(570, CountdownAfter(30));
        Assert.Equal(0, CountdownAfter(3630));
        Assert.Equal(0, CountdownAfter(90));
    }

    [Fact]
    public void ARewardedVideoGrantsItsRewardAndEveryThirdCallShowsAnInterstitial()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        int coin = scene.gameManager.coin;
        scene.adsManager.RewardNumSet(4);
        scene.adsManager.ShowMedia();
        Assert.Equal(coin + 20, scene.gameManager.coin);
        Assert.Contains("rewarded video", ZplayYUMIHelper.Instance.shown);

        scene.adsManager.InterstitialCountShow();
        scene.adsManager.InterstitialCountShow();
        Assert.DoesNotContain("interstitial", ZplayYUMIHelper.Instance.shown);
        scene.adsManager.InterstitialCountShow();
        Assert.Contains("interstitial", ZplayYUMIHelper.Instance.shown);
    }
}
