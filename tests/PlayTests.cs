/*
 * Exercises the core endless loop: a new row falling in, aiming and firing a volley, balls wearing
 * blocks down and scoring, the turn ending once every ball and plus ball is back, time scaling for
 * fast and pause, and the tuning inputs. ActiveAt counts active pooled objects at one height; the
 * top row sits at 3.33, the next at 2.67, and balls rest at -2.8. Aim feeds the joystick axes and
 * runs one frame so the shooter reads them. Each test launches with a reset and waits 1 s before
 * play.
 */
using System.Collections.Generic;
using CnControls;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Heights match within 0.01, since positions come from float sums and an exact compare could
    /// miss values such as 3.33.
    /// </summary>
    private static int ActiveAt(List<GameObject> pool, float y)
    {
        int count = 0;
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].activeSelf && System.Math.Abs(pool[i].transform.position.y - y) < 0.01f)
            {
                count++;
            }
        }
        return count;
    }

    private static void Aim(float horizontal, float vertical)
    {
        CnInputManager.SetAxis("Horizontal", horizontal);
        CnInputManager.SetAxis("Vertical", vertical);
        Engine.Frame(1f / 60f);
    }

    [Fact]
    public void EndlessStartDropsARowOfThreeOrFourPast200PointsThenTurnsShootingOnAndSavesTheBoard()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        // Mode 0, StartGame and EndlessModeStart begin an endless game by hand, so the state
        // before the first row lands can be checked.
        scene.gameManager.GameModeSet(0);
        scene.gameManager.StartGame(true);
        scene.gameManager.EndlessModeStart();
        Assert.False(scene.shooterManager.shootAble);
        Engine.Run(1.2f);
        // Under 200 points a row holds 3 blocks, 5 cells of empty blocks or a coin, one or two
        // X-blocks and no items, and only the 3 blocks are saved.
        Assert.Equal(3, ActiveAt(GameManager.blockPool, 3.33f));
        Assert.Equal(5, ActiveAt(GameManager.emptyBlockPool, 3.33f) + ActiveAt(GameManager.coinPool, 3.33f));
        Assert.InRange(ActiveAt(GameManager.xBlockPool, 3.33f), 1, 2);
        Assert.Equal(0, ActiveAt(GameManager.itemPool, 3.33f));
        Assert.True(scene.shooterManager.shootAble);
        Assert.Equal(3, ObscuredPrefs.GetInt("SAVE_BLOCK_COUNT", 0));
        Assert.Equal("endless_mode_start", AppsFlyer.events[0].Key);
        Assert.Equal(new List<string> { "ENDLESS_MODE_START" }, FlurryAnalytics.Instance.events);

        // A score of 324 is 201 above the offset, past the 200-point mark, so the next row gets 4
        // blocks.
        scene.gameManager.score = 123 + 201;
        scene.blockMaker.MakeBlock();
        Engine.Run(1.2f);
        Assert.Equal(4, ActiveAt(GameManager.blockPool, 3.33f));
    }

    [Fact]
    public void AimingSetsTheDirectionAndShootFiresTheVolleyThenSpeedsUp()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        ShooterManager shooter = scene.shooterManager;
        Aim(-0.5f, 0.1f);
        // A too-shallow aim is raised to y = 0.2 with x chosen to keep a unit vector, -sqrt(1 -
        // 0.04) ≈ -0.98, while (0.4, 0.9) is steep enough to pass as given.
        Assert.Equal(new Vector2(-0.98f, 0.2f), shooter.direction);
        Aim(0.4f, 0.9f);
        Assert.Equal(new Vector2(0.4f, 0.9f), shooter.direction);

        shooter.ShooterLineOn();
        Engine.Run(0.1f);
        Assert.True(shooter.shooterLine.activeSelf);
        // Cancelling hides the aim line, and Shoot right after a cancel fires nothing.
        shooter.CancleShoot();
        Assert.False(shooter.shooterLine.activeSelf);
        shooter.Shoot();
        Assert.False(GameManager.ballPool[0].activeSelf);

        TestScene.Shoot(scene);
        // After 0.6 s all eight balls are active at base height, each with velocity ten times the
        // aim direction, so (0.4, 0.9) gives (4, 9); the first carries blockOnBall and the last
        // blockOffBall.
        Assert.Equal(1, scene.gameManager.shootCount);
        Engine.Run(0.6f);
        Assert.Equal(8, ActiveAt(GameManager.ballPool, -2.8f));
        Assert.True(GameManager.ballControlPool[0].blockOnBall.activeSelf);
        Assert.True(GameManager.ballControlPool[7].blockOffBall.activeSelf);
        Assert.Equal(new Vector2(4f, 9f), GameManager.ballControlPool[7]._rigidbody.velocity);
        Assert.Equal(1f, Time.timeScale);
        // Time scale rises to 2 by itself once the volley has been out about 3 s.
        Engine.Run(2.5f);
        Assert.Equal(2f, Time.timeScale);
    }

    [Fact]
    public void ABallStreamCountsABlockDownUntilItExplodesAndScoresWithTheChainBonus()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        TestScene.Shoot(scene);
        Engine.Run(0.6f);
        BlockControl block = GameManager.blockControlPool[0];
        Vector3 cell = block.transform.position;
        TestScene.Trigger("Ball_0/blockOnBall", "Block_0");
        // Under the stream Block_0 shows 9 after 0.5 s and is gone by 1.3 s, leaving its break
        // effect, an empty block in its cell, a +10 bonus and a score of 10.
        Engine.Run(0.5f);
        Assert.Equal("9", block.countLabel.text);
        Engine.Run(0.8f);
        Assert.False(block.gameObject.activeSelf);
        Assert.True(GameManager.blockEffectPool[block.blockNum][0].activeSelf);
        Assert.Contains(GameManager.emptyBlockPool, empty => empty.activeSelf && empty.transform.position.Equals(cell));
        Assert.Equal("+10", GameManager.bonusScoreEffectLabelPool[0].text);
        Assert.Equal("10", scene.gameManager.scoreLabel[0].text);
        // With one block broken the ball glow alpha stands at 0.125.
        Assert.Equal(0.125f, GameManager.ballControlPool[0].ballGlow.color.a, 3);

        // With the electric ball on, the first touch takes far more off Block_1 at once, and its
        // break scores +20 as the second in the chain, for 10 + 20 = 30.
        scene.gameManager.ElectricBallOn();
        TestScene.Trigger("Ball_0/blockOnBall", "Block_1");
        Assert.Equal("14", GameManager.blockControlPool[1].countLabel.text);
        Engine.Run(0.6f);
        Assert.False(GameManager.blockPool[1].activeSelf);
        Assert.Equal("+20", GameManager.bonusScoreEffectLabelPool[0].text);
        Assert.Equal("30", scene.gameManager.scoreLabel[0].text);
    }

    [Fact]
    public void TheFirstBallToLandMarksTheReturnAndTheLastEndsTheTurnOnceThePlusBallsAreBack()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        ShooterManager shooter = scene.shooterManager;
        TestScene.Shoot(scene);
        Engine.Run(0.6f);
        scene.gameManager.ElectricBallOn();
        // An active plus ball keeps the turn open after all eight balls land.
        GameManager.plusBallPool[0].SetActive(true);
        GameManager.ballPool[0].transform.position = new Vector2(1f, -1f);
        // The first ball to land sets the return mark at its x and at base height -2.8.
        TestScene.Land(0);
        Assert.True(shooter.ballBack[0].activeSelf);
        Assert.Equal(new Vector3(1f, -2.8f, 0f), shooter.ballBack[0].transform.position);
        for (int i = 1; i < 8; i++)
        {
            TestScene.Land(i);
        }
        Assert.True(shooter.ballBackCollider.enabled);
        // The electric count stays at 2 until the plus ball returns, which drops it to 1 and ends
        // the turn.
        Assert.Equal(2, scene.gameManager.electricBall);

        TestScene.Trigger("Plus_Ball_0", "BallBack");
        Assert.Equal(1, scene.gameManager.electricBall);
        Engine.Run(1.2f);
        // The turn end moves the old row down to 2.67 and adds a new one at 3.33, and the save
        // holds 9 balls, the return x of 1 and six blocks.
        Assert.Equal(3, ActiveAt(GameManager.blockPool, 2.67f));
        Assert.Equal(3, ActiveAt(GameManager.blockPool, 3.33f));
        Assert.True(shooter.shootAble);
        Assert.Equal(9, ObscuredPrefs.GetInt("SAVE_BALL_COUNT", 0));
        Assert.Equal(1f, ObscuredPrefs.GetFloat("SAVE_BALL_POS", 0f));
        Assert.Equal(6, ObscuredPrefs.GetInt("SAVE_BLOCK_COUNT", 0));
    }

    [Fact]
    public void FastDoublesTimeAndPauseHoldsItAtZeroUntilThePauseWindowCloses()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        UIManager ui = scene.uiManager;
        scene.gameManager.Fast(true);
        Assert.Equal(2f, Time.timeScale);
        // Pause sets zero without losing fast mode, since TimeScaleReset brings back 2.
        ui.Pause();
        Assert.Equal(0f, Time.timeScale);
        ui.TimeScaleReset();
        Assert.Equal(2f, Time.timeScale);
        scene.gameManager.Fast(false);
        Assert.Equal(1f, Time.timeScale);

        // While the pause window is open, Fast(false) cannot lift the time scale from zero; only
        // closing the window restores 1.
        ui.pauseButton.onClick.Invoke();
        Assert.Equal(0f, Time.timeScale);
        scene.gameManager.Fast(false);
        Assert.Equal(0f, Time.timeScale);
        ui.pauseWindowCloseButton.onClick.Invoke();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheTuningInputsSetTheBallSpeedAndTheShotInterval()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        // Speed 5 and a shot interval of 20 leave two balls fired after 0.3 s, each moving
        // straight up at 5.
        scene.gameManager.ballSpeedInput.text = "5";
        scene.gameManager.BallSpeedSetTest();
        scene.gameManager.ballRateInput.text = "20";
        scene.gameManager.BallRateSetTest();
        TestScene.Shoot(scene);
        Engine.Run(0.3f);
        Assert.Equal(2, ActiveAt(GameManager.ballPool, -2.8f));
        Assert.Equal(new Vector2(0f, 5f), GameManager.ballControlPool[0]._rigidbody.velocity);
    }
}
