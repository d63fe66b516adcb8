/*
 * Covers the sound toggle and the outside links. SoundOnOff mutes or unmutes both audio sources
 * together and saves SOUND_ON as 0 or 1. The link methods and QuitGame are checked through what
 * the engine records: opened addresses in call order and a quit flag.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class SoundAndLinkTests
{
    [Fact]
    public void SoundOnOffMutesBothSourcesAndEachSoundPlaysItsClip()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(0.1f);
        GameManager gameManager = scene.gameManager;
        scene.uiManager.SoundOnOff();
        Assert.True(gameManager._audioSource.mute);
        Assert.True(gameManager.BlockAudioSource.mute);
        Assert.Equal(0, ObscuredPrefs.GetInt("SOUND_ON", 1));
        // The toggle sound plays only when sound is turned back on, never when muting.
        Assert.False(scene.uiManager.toggleAudio.isPlaying);

        scene.uiManager.SoundOnOff();
        Assert.False(gameManager._audioSource.mute);
        Assert.False(gameManager.BlockAudioSource.mute);
        Assert.Equal(1, ObscuredPrefs.GetInt("SOUND_ON", 0));
        Assert.True(scene.uiManager.toggleAudio.isPlaying);

        gameManager.IntroSoundPlay();
        // The intro sound goes through the main source, not the block source.
        Assert.Same(gameManager.introSound, gameManager._audioSource.lastPlayed);
    }

    [Fact]
    public void EachLinkOpensItsAddressAndQuitGameQuits()
    {
        Scene scene = TestScene.Launch(true);
        UIManager ui = scene.uiManager;
        ui.ReviewURLOpen();
        ui.SendEmail();
        ui.OpenWeibo();
        ui.OpenFaceBook();
        ui.OpenVelroRen();
        ui.OpenPurchaseCancelRule();
        // The six addresses must come out in the same order as the six calls above.
        Assert.Equal(new List<string>
        {
            "market://details?id=com.example.bricks",
            "mailto:support@studio.example",
            "https://weibo.com/PAGE_ID",
            "https://www.facebook.com/PAGE_ID",
            "https://play.google.com/store/apps/dev?id=DEVELOPER_ID",
            "http://www.publisher.example/refundkr.html"
        }, Engine.openedUrls);
        Assert.False(Engine.quitRequested);
        ui.QuitGame();
        Assert.True(Engine.quitRequested);
    }
}
