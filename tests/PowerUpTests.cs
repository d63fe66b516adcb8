/*
 * Checks the coin-bought power-ups: their prices, the shop opening when coins fall short, refunds
 * when one is switched off or coins are taken back, the paid and free ball recall, and the recall
 * button's coin threshold. EndlessWithCoins clears prefs, saves a coin total 123 above the shown
 * amount, launches without a reset so that total loads, and starts an endless game. ActiveBalls
 * counts active pooled balls, which is how recalls and rage shots are measured.
 */
using CnControls;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class PowerUpTests
{
    private static Scene EndlessWithCoins(int coins)
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("COIN", 123 + coins);
        Scene scene = TestScene.Launch(false);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        return scene;
    }

    private static int ActiveBalls()
    {
        int active = 0;
        for (int i = 0; i < GameManager.ballPool.Count; i++)
        {
            active += GameManager.ballPool[i].activeSelf ? 1 : 0;
        }
        return active;
    }

    [Fact]
    public void PowerUpsChargeTheirPricesAndARageShotFiresThreeBallsAStep()
    {
        // From 620 coins, rotate costs 20, electric 100, rage shot 400 and bounce the last 100,
        // leaving 0; bounce also shows the aim line and saves BOUNCE_ON.
        Scene scene = EndlessWithCoins(620);
        GameManager gameManager = scene.gameManager;
        gameManager.RotateBlockSet();
        Assert.Equal(600, gameManager.coin - 123);
        gameManager.ElectricSet();
        Assert.Equal(500, gameManager.coin - 123);
        gameManager.RageShootSet();
        Assert.Equal(100, gameManager.coin - 123);
        gameManager.BounceOn();
        Assert.Equal("0", gameManager.coinLabel[0].text);
        Assert.True(gameManager.ShooterLine.activeSelf);
        Assert.True(ObscuredPrefs.GetBool("BOUNCE_ON"));

        TestScene.Shoot(scene);
        // A rage shot fires three balls a step, so 3 are out at once and 24 after 1 s, eight steps
        // of three.
        Assert.Equal(3, ActiveBalls());
        Engine.Run(1f);
        Assert.Equal(24, ActiveBalls());
        Assert.Equal(2, gameManager.electricBall);
    }

    [Fact]
    public void TooFewCoinsOpenTheShopAndChargeNothing()
    {
        Scene scene = EndlessWithCoins(19);
        GameManager gameManager = scene.gameManager;
        // With 19 coins, below every price, each tap opens window 8 and charges nothing; the
        // revive tap needs a game over first, so the block is dropped before index 4, and
        // PressBack closes the window between taps.
        System.Action[] taps = { gameManager.RotateBlockSet, gameManager.ElectricSet, gameManager.RageShootSet, gameManager.BounceOn, gameManager.ReviveWithCoin };
        for (int i = 0; i < taps.Length; i++)
        {
            if (i == 4)
            {
                TestScene.Trigger("Block_0", "LayOut_Down");
            }
            taps[i]();
            Assert.Equal(8, scene.uiManager.openWindow);
            Assert.Equal(19, gameManager.coin - 123);
            TestScene.PressBack();
        }
        Assert.Equal(0, gameManager.revive);
        Assert.False(ObscuredPrefs.GetBool("BOUNCE_ON"));
    }

    [Fact]
    public void SwitchingAPowerUpOffOrCoinBackRefundsItsPrice()
    {
        Scene scene = EndlessWithCoins(520);
        GameManager gameManager = scene.gameManager;
        gameManager.RotateBlockSet();
        // Toggling each power-up on and off refunds it, so coins stay at 520 and the electric
        // count at 1.
        Engine.Run(0.7f);
        gameManager.RotateBlockSet();
        gameManager.ElectricSet();
        gameManager.ElectricSet();
        gameManager.RageShootSet();
        gameManager.RageShootSet();
        Assert.Equal(520, gameManager.coin - 123);
        Assert.Equal(1, gameManager.electricBall);

        // Buying all three costs 20 + 100 + 400 = 520, and CoinBack returns the whole 520.
        Engine.Run(0.7f);
        gameManager.RotateBlockSet();
        gameManager.ElectricSet();
        gameManager.RageShootSet();
        Assert.Equal(0, gameManager.coin - 123);
        gameManager.CoinBack();
        Assert.Equal(520, gameManager.coin - 123);
    }

    [Fact]
    public void IntroBallTakesEightCoinsAndRecallsTheBallsAndTheTurnEndsAfterTwoPointTwoSeconds()
    {
        Scene scene = EndlessWithCoins(10);
        TestScene.Shoot(scene);
        Engine.Run(1f);
        // Recall costs 8, taking 10 to 2, and turns the balls into triggers; they are still out at
        // 2.1 s, all gone by 2.3 s, and shooting returns 1.2 s later.
        scene.gameManager.IntroBall();
        Assert.Equal(2, scene.gameManager.coin - 123);
        Assert.True(GameManager.ballControlPool[7]._circleCollider.isTrigger);
        Engine.Run(2.1f);
        Assert.Equal(8, ActiveBalls());
        Engine.Run(0.2f);
        Assert.Equal(0, ActiveBalls());
        Engine.Run(1.2f);
        Assert.True(scene.shooterManager.shootAble);
    }

    [Fact]
    public void AStuckBallRecallsItselfForFreeAndAnIdleTurnHighlightsTheRecallButton()
    {
        Scene scene = EndlessWithCoins(10);
        TestScene.Shoot(scene);
        // Straight up is a flat path; fast mode from 3 s brings the 5.5 s of game time to 4.25 s.
        Engine.Run(4f);
        // The ball on a flat path recalls itself for free between 4 and 4.5 s, leaving coins at
        // 10, and is gone 2.2 s later.
        Assert.False(GameManager.ballControlPool[0]._circleCollider.isTrigger);
        Engine.Run(0.5f);
        Assert.True(GameManager.ballControlPool[0]._circleCollider.isTrigger);
        Assert.Equal(10, scene.gameManager.coin - 123);
        Engine.Run(2.2f);
        Assert.Equal(0, ActiveBalls());

        scene = EndlessWithCoins(10);
        // Aiming at (0.4, 0.9) gives a path that keeps bouncing, so instead of a free recall the
        // button highlights between 4 and 6 s while all eight balls are still out.
        CnInputManager.SetAxis("Horizontal", 0.4f);
        CnInputManager.SetAxis("Vertical", 0.9f);
        TestScene.Shoot(scene);
        Engine.Run(4f);
        Assert.False(scene.gameManager.introBallButtonHighlight.activeSelf);
        Engine.Run(2f);
        Assert.True(scene.gameManager.introBallButtonHighlight.activeSelf);
        Assert.Equal(8, ActiveBalls());
    }

    [Fact]
    public void TheIntroBallButtonIsOnFromEightCoins()
    {
        // Seven coins shows the off button and eight the on button, matching the recall price of
        // 8.
        Scene scene = EndlessWithCoins(7);
        Assert.False(scene.gameManager.introBallOnOffButton[0].activeSelf);
        Assert.True(scene.gameManager.introBallOnOffButton[1].activeSelf);

        scene = EndlessWithCoins(8);
        Assert.True(scene.gameManager.introBallOnOffButton[0].activeSelf);
        Assert.False(scene.gameManager.introBallOnOffButton[1].activeSelf);
    }
}
