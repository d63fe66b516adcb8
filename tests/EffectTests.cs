/*
 * Drives whole scenes through timed engine runs to check visual effects: a bomb light fading and
 * its hit effects hiding, the tutorial countdown and the delayed part of the game-over window, and
 * X-blocks turning, flashing and keeping a wall effect alive. Each test launches a fresh scene,
 * waits for start-up, then uses TestScene helpers to shoot or to fire trigger contacts by object
 * path, and reads state after set amounts of game time. The waits bracket each effect's lifetime,
 * so changing an effect duration means moving these times.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectTests
{
    [Fact]
    public void ABombLightFadesAwayAndExplosionEffectsHideAfterTheirTime()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        // Stage 4's first item is a bomb, which is why touching Item_0 spawns BombEffect_0.
        scene.stageManager.StageModeStart(4);
        Engine.Run(3.5f);
        TestScene.Shoot(scene);
        Engine.Run(0.1f);
        TestScene.Trigger("Ball_0/blockOnBall", "Item_0");
        Light light = GameObject.Find("BombEffect_0/light").GetComponent<Light>();
        Engine.Run(0.1f);
        // Within 0.1 s of the hit the light has started to fade but still lies between 5 and 6.5.
        Assert.InRange(light.intensity, 5f, 6.5f);
        scene.uiManager.Pause();
        Engine.Run(0.1f);
        // Pause sets the time scale to zero, so a further 0.1 s of engine time must leave the
        // intensity in the same range.
        Assert.InRange(light.intensity, 5f, 6.5f);
        scene.uiManager.TimeScaleReset();
        TestScene.Trigger("BombEffect_0", "Block_0");
        GameObject blockEffect = GameObject.Find("BlockEffect_0_0");
        Assert.True(blockEffect.activeSelf);

        // At 0.45 s the light child is gone while the block effect still shows, and 0.1 s later
        // both effects are hidden, so their lifetime falls between 0.45 and 0.55 s.
        Engine.Run(0.45f);
        Assert.Null(GameObject.Find("BombEffect_0/light"));
        Assert.True(blockEffect.activeSelf);
        Engine.Run(0.1f);
        Assert.False(blockEffect.activeSelf);
        Assert.False(GameObject.Find("BombEffect_0").activeSelf);
    }

    [Fact]
    public void TheTutorialCountsDownAndTheGameOverWindowShowsItsDelayedPart()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(0.55f);
        Text count = GameObject.Find("TutorialBlock").GetComponent<TutorialBlock>().count;
        // The label falls from 9 to 3 in half a second, so the countdown moves faster than one
        // step a second and stops at 0.
        Assert.Equal("9", count.text);
        Engine.Run(0.5f);
        Assert.Equal("3", count.text);
        Engine.Run(0.5f);
        Assert.Equal("0", count.text);

        TestScene.StartEndless(scene);
        TestScene.Trigger("Block_0", "LayOut_Down");
        // The delayed object turns on between 0.9 and 1.1 s after the game-over window opens, and
        // going home then starting again must turn it off before the next game over shows the
        // window.
        GameObject delayed = scene.uiManager.gameOverWindowGaui.GetComponent<DelayOn>().delayOnObject;
        Engine.Run(0.9f);
        Assert.False(delayed.activeSelf);
        Engine.Run(0.2f);
        Assert.True(delayed.activeSelf);
        scene.uiManager.gameOverHomeButton.onClick.Invoke();
        TestScene.StartEndless(scene);
        TestScene.Trigger("Block_0", "LayOut_Down");
        Assert.False(delayed.activeSelf);
    }

    [Fact]
    public void XBlocksTurnOnlyWhileAimingAndFlashWhenHitAndAWallEffectLastsWhileTheStreamPasses()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        // One Rotate call turns the first pooled X-block by 270 degrees within 0.3 s; with a start
        // angle of 30 it ends at 300.
        XBlockControl xBlock = GameManager.xBlockControlPool[0];
        float angle = xBlock.transform.localEulerAngles.z;
        xBlock.Rotate();
        Engine.Run(0.3f);
        Assert.Equal((angle + 270f) % 360f, xBlock.transform.localEulerAngles.z, 2);
        TestScene.Shoot(scene);
        // Once the volley is in flight Rotate leaves the angle unchanged, so X-blocks turn only
        // while aiming.
        xBlock.Rotate();
        Engine.Run(1f);
        Assert.Equal((angle + 270f) % 360f, xBlock.transform.localEulerAngles.z, 2);

        int shape = xBlock.xBlockNum;
        // A ball contact on the current shape swaps its sprite to the on sprite, and within 0.2 s
        // it is back to the off sprite.
        Program.Contact(xBlock.xBlockShape[shape], GameManager.ballPool[1], true);
        Assert.Same(xBlock.xBlockOnSprite[shape], xBlock._spriteRenderer[shape].sprite);
        Engine.Run(0.2f);
        Assert.Same(xBlock.xBlockOffSprite[shape], xBlock._spriteRenderer[shape].sprite);

        Program.Contact(GameManager.ballPool[0], GameObject.Find("LayOut_Left"), true);
        GameObject wallEffect = GameObject.Find("BallWallEffect_0");
        Assert.True(wallEffect.activeSelf);
        // The wall effect stays up while the first ball's blockOnBall passes through it and hides
        // only when the last ball's blockOffBall does; Ball_7 is the last of the eight-ball
        // volley.
        TestScene.Trigger("Ball_0/blockOnBall", "BallWallEffect_0");
        Assert.True(wallEffect.activeSelf);
        TestScene.Trigger("Ball_7/blockOffBall", "BallWallEffect_0");
        Assert.False(wallEffect.activeSelf);
    }
}
