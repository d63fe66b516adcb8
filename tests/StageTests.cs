/*
 * Covers stage mode: the page carousel, preview and start, star and coin payouts, first-clear
 * gifts, tutorials, and the last stage. PlayAndClear starts a stage, waits out the preview, clears
 * the board and forces a score. It then runs the clear check, so payouts can be tested without
 * real play. CLEAR_STAGE is used only as stored and compared, never read as a stage number.
 */
using System.Collections.Generic;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class StageTests
{
    /// <summary>
    /// The score is set to 123 plus shownScore because the star rules look at the amount over the
    /// 123 start.
    /// </summary>
    private static void PlayAndClear(Scene scene, int stageIndex, int shownScore)
    {
        scene.stageManager.StageModeStart(stageIndex);
        Engine.Run(3.5f);
        Assert.Equal(stageIndex + 1, scene.stageManager.stageNum);
        for (int i = 0; i < GameManager.blockPool.Count; i++)
        {
            GameManager.blockPool[i].SetActive(false);
        }
        scene.gameManager.score = 123 + shownScore;
        scene.gameManager.StageClearCheck();
        Engine.Run(2f);
    }

    private static string PageShown(StageManager stage)
    {
        // The string gives the box offset, then each page dot using the lit sprite dot[0], then
        // each active page box, then whether the back and forward arrows show.
        string shown = stage.stageMoveBox.localPosition.x + " dot";
        for (int i = 0; i < 14; i++)
        {
            shown += stage.stageMoveBoxToggle[i].sprite == stage.dot[0] ? " " + i : "";
        }
        shown += " boxes";
        for (int i = 0; i < 14; i++)
        {
            shown += stage.stageBox[i].activeSelf ? " " + i : "";
        }
        return shown + " arrows " + stage.stageMoveBoxMoveButton[0].activeSelf + " " + stage.stageMoveBoxMoveButton[1].activeSelf;
    }

    private static string TutorialShown(Scene scene, int stageIndex)
    {
        scene.stageManager.StageModeStart(stageIndex);
        Engine.Run(3.5f);
        string shown = scene.uiManager.openWindow + ":";
        for (int i = 0; i < 5; i++)
        {
            shown += scene.stageManager.stageTutorialContents[i].activeSelf && scene.stageManager.stageTutorialWindow.activeSelf ? i.ToString() : "";
        }
        scene.uiManager.stageTutorialBackButton.onClick.Invoke();
        return shown;
    }

    [Fact]
    public void TheStageWindowOpensClearedStagesShowsTheirStarsAndTurnsPages()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("CLEAR_STAGE", 184);
        ObscuredPrefs.SetInt("STAGE_STAR_1", 3);
        ObscuredPrefs.SetInt("STAGE_STAR_2", 1);
        Scene scene = TestScene.Launch(false);
        Engine.Run(1f);
        StageManager stage = scene.stageManager;
        Assert.Equal("61", stage.stageNumLabel[60].text);
        Assert.True(stage.stageLabel[60].activeSelf);
        Assert.False(stage.stageLabel[61].activeSelf);
        Assert.Same(stage.starOnSprite, stage.stageStarImage[2].sprite);
        Assert.Same(stage.starOnSprite, stage.stageStarImage[3].sprite);
        Assert.Same(stage.starOffSprite, stage.stageStarImage[4].sprite);
        Assert.Same(stage.starOffSprite, stage.stageStarImage[6].sprite);
        // Pages are 1200 apart, so -2400 is page 2, with boxes 1 to 3 active around it.
        Assert.Equal("-2400 dot 2 boxes 1 2 3 arrows True True", PageShown(stage));

        stage.StageMoveBoxMove(true);
        Engine.Run(0.5f);
        Assert.Equal("-3600 dot 3 boxes 2 3 4 arrows True True", PageShown(stage));
        stage.StageMoveBoxMove(false);
        Engine.Run(0.5f);
        stage.StageMoveBoxMove(false);
        Engine.Run(0.5f);
        Assert.Equal("-1200 dot 1 boxes 0 1 2 arrows True True", PageShown(stage));
    }

    [Fact]
    public void TheStagePagesStopAtTheFirstAndTheFourteenth()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        scene.stageManager.StageMoveBoxMove(false);
        Engine.Run(0.5f);
        // Page 0 does not move back further, and its back arrow is hidden.
        Assert.Equal("0 dot 0 boxes 0 1 arrows False True", PageShown(scene.stageManager));

        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("CLEAR_STAGE", 473);
        scene = TestScene.Launch(false);
        Engine.Run(1f);
        scene.stageManager.StageMoveBoxMove(true);
        Engine.Run(0.5f);
        // Page 13 at -15600 is the last page. Moving forward does nothing more and hides the
        // forward arrow.
        Assert.Equal("-15600 dot 13 boxes 12 13 arrows True False", PageShown(scene.stageManager));
    }

    [Fact]
    public void AStageStartsAfterItsPreviewAndClearingItPaysItsStarsAndOpensTheNext()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        StageManager stage = scene.stageManager;
        GameManager game = scene.gameManager;
        stage.stageStartButton[0].onClick.Invoke();
        Engine.Run(1f);
        // While the preview plays no window is open (-1). Play opens window 1 only after the
        // 3.5-second preview.
        Assert.Equal(-1, scene.uiManager.openWindow);
        Assert.True(stage.previewWindow.gameObject.activeSelf);
        Assert.Equal(scene.stringManager.stage + " 1", stage.previewStageLevelLabel.text);
        Assert.Same(stage.previewSprite[2], stage.previewBlock[2].sprite);
        Assert.Equal(Color.clear, stage.previewBlock[3].color);
        Assert.Equal(576f, game.starGaugeStar[1].localPosition.x, 2);

        Engine.Run(2.5f);
        Assert.Equal(1, scene.uiManager.openWindow);
        Assert.False(stage.previewWindow.gameObject.activeSelf);
        Assert.Equal("x10", scene.shooterManager.shootCountLabel[0].text);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal("1", GameManager.blockControlPool[i].countLabel.text);
            Assert.Equal(i, GameManager.blockControlPool[i].blockNum);
        }
        Assert.True(GameManager.xBlockPool[0].activeSelf);
        Assert.True(GameManager.itemPool[0].activeSelf);
        Assert.Equal(0, GameManager.itemControlPool[0].itemNum);

        TestScene.Shoot(scene);
        Engine.Run(1f);
        for (int i = 0; i < 3; i++)
        {
            TestScene.Trigger("Ball_0/blockOnBall", "Block_" + i);
        }
        // Three first hits give 60 points, which is already enough to light the third gauge star.
        Assert.Equal("60", game.scoreLabel[0].text);
        Assert.True(game.starGaugeStarOn[2].activeSelf);
        for (int i = 0; i < 10; i++)
        {
            TestScene.Land(i);
        }
        Engine.Run(2.5f);
        // Landing all ten balls on an empty board opens the clear window (7). It saves 3 stars and
        // pays 10 coins a star.
        Assert.Equal(7, scene.uiManager.openWindow);
        Assert.Equal(3, ObscuredPrefs.GetInt("STAGE_STAR_1", 0));
        Assert.Equal(new[] { true, true, true }, new[] { game.starOn[0].activeSelf, game.starOn[1].activeSelf, game.starOn[2].activeSelf });
        Assert.Equal(new[] { true, true, true }, new[] { game.clearCoin[0].activeSelf, game.clearCoin[1].activeSelf, game.clearCoin[2].activeSelf });
        Assert.Equal("30", game.coinLabel[0].text);
        Assert.True(stage.stageLabel[1].activeSelf);

        stage.NextStageStart();
        Engine.Run(3.5f);
        Assert.Equal(2, stage.stageNum);
        scene.blockMaker.Restart();
        Engine.Run(3.5f);
        Assert.Equal(2, stage.stageNum);
        // Restart logs the start event again, so stage 2 is logged twice.
        Assert.Equal(new List<string> { "STAGE_1_START", "STAGE_2_START", "STAGE_2_START" }, FlurryAnalytics.Instance.events);
    }

    [Fact]
    public void StageCellsPlaceBlocksByCountAndTypeEmptiesAndTheListedItems()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        // Reads the private stage table by reflection and overwrites the STAGE7 column. The cell
        // values below fix the placement that stage index 6 must build.
        List<Dictionary<string, object>> data = (List<Dictionary<string, object>>)typeof(StageManager).GetField("data", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene.stageManager);
        object[] column = { 2, 2, 20, 40, 60, 10, 35, 11234, 20503, 20000, 20000, 20000, 20000, 20000, 20000 };
        for (int i = 0; i < column.Length; i++)
        {
            data[i]["STAGE7"] = column[i];
        }
        scene.stageManager.StageModeStart(6);
        Engine.Run(3.5f);
        Assert.Equal(123, GameManager.blockControlPool[0].blockCount);
        Assert.Equal(3, GameManager.blockControlPool[0].blockNum);
        Assert.Equal(1050, GameManager.blockControlPool[1].blockCount);
        Assert.Equal(2, GameManager.blockControlPool[1].blockNum);
        Assert.False(GameManager.blockPool[2].activeSelf);
        Assert.True(GameManager.emptyBlockPool[5].activeSelf);
        Assert.False(GameManager.emptyBlockPool[6].activeSelf);
        Assert.True(GameManager.xBlockPool[1].activeSelf);
        Assert.False(GameManager.xBlockPool[2].activeSelf);
        Assert.Equal(2, GameManager.itemControlPool[0].itemNum);
        Assert.Equal(4, GameManager.itemControlPool[1].itemNum);
        Assert.True(GameManager.itemPool[1].activeSelf);
        Assert.Same(scene.stageManager.previewSprite[3], scene.stageManager.previewBlock[0].sprite);
    }

    [Fact]
    public void StarsNeedMoreThanTheirScoreOnlyRiseAndOnlyNewOnesPay()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("CLEAR_STAGE", 130);
        Scene scene = TestScene.Launch(false);
        Engine.Run(1f);
        int[] scores = { 10, 31, 50, 51, 11 };
        // Stars never go down: score 11 after 51 keeps 3. Only new stars pay, so moving from 2 to
        // 3 stars adds 10 to the 20 already paid.
        int[] stars = { 0, 2, 2, 3, 3 };
        int[] coins = { 0, 20, 20, 30, 30 };
        for (int i = 0; i < scores.Length; i++)
        {
            PlayAndClear(scene, 0, scores[i]);
            Assert.Equal(stars[i], ObscuredPrefs.GetInt("STAGE_STAR_1", 0));
            Assert.Equal(coins[i], scene.gameManager.coin - 123);
            // Clearing stage 1 again leaves the clear record unchanged.
            Assert.Equal(130, ObscuredPrefs.GetInt("CLEAR_STAGE", 0));
        }
    }

    [Fact]
    public void FirstClearsOfStages8And18PayAGiftAndStage10UnlocksItsAchievement()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("CLEAR_STAGE", 131);
        Scene scene = TestScene.Launch(false);
        Engine.Run(1f);
        PlayAndClear(scene, 7, 0);
        Assert.True(scene.gameManager.bonusWindow.activeSelf);
        // The first clear of stage 8 opens the bonus window with 100 coins. A second clear pays
        // nothing more.
        Assert.Equal("100", scene.gameManager.giftCoin.text);
        PlayAndClear(scene, 7, 0);
        Assert.Equal(100, scene.gameManager.coin - 123);
        Assert.Empty(Social.reportedProgress);

        PlayAndClear(scene, 9, 0);
        // Stage 10 reports its achievement once, at 100 percent.
        Assert.Equal(new KeyValuePair<string, double>("ACHIEVEMENT_STAGE_10", 100.0), Assert.Single(Social.reportedProgress));
        PlayAndClear(scene, 17, 0);
        // The first clear of stage 18 adds 200, for 300 in total.
        Assert.Equal(300, scene.gameManager.coin - 123);
    }

    [Fact]
    public void StageTutorialsShowOnceAtStages2And4And9()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        // Stage 2 shows content 2 in window 13. Stage 3 shows nothing. Stage 4 shows contents 0, 1
        // and 3. Stage 9 shows content 4. Replaying stage 2 shows nothing, since each tutorial
        // shows once.
        Assert.Equal("13:2", TutorialShown(scene, 1));
        Assert.Equal("1:", TutorialShown(scene, 2));
        Assert.Equal("13:013", TutorialShown(scene, 3));
        Assert.Equal("13:4", TutorialShown(scene, 8));
        Assert.Equal("1:", TutorialShown(scene, 1));
    }

    [Fact]
    public void ClearingStage349UnlocksTheLastStageAndClearingItAdvancesNothing()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("CLEAR_STAGE", 472);
        Scene scene = TestScene.Launch(false);
        Engine.Run(1f);
        Assert.False(scene.stageManager.stageLabel[349].activeSelf);

        // Clearing index 348 raises the record and unlocks label 349. Clearing 349 itself leaves
        // the record at 473.
        PlayAndClear(scene, 348, 0);
        Assert.Equal(473, ObscuredPrefs.GetInt("CLEAR_STAGE", 0));
        Assert.True(scene.stageManager.stageLabel[349].activeSelf);

        PlayAndClear(scene, 349, 0);
        Assert.Equal(473, ObscuredPrefs.GetInt("CLEAR_STAGE", 0));
    }
}
