/*
 * Checks the game-over flow: a block touching the bottom wall opens the game-over window with a
 * timed revive offer, records the best score and reports it to Social, and a coin revive pays,
 * closes the window, lifts the board and adds a new row. The second test seeds a saved endless
 * game through ObscuredPrefs and launches without a reset so the scene loads that board and score.
 * Coin and score values are kept 123 above what the labels show, which is why the asserts subtract
 * 123.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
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
        // openWindow reads 3 once the game-over window is up.
        Assert.Equal(3, scene.uiManager.openWindow);
        Assert.True(scene.uiManager.reviveButton.activeSelf);
        // After 2 s the gauge is only part drained, and by 5.5 s it is empty and the revive button
        // hidden, so the offer lasts between 2 and 5.5 s.
        Engine.Run(2f);
        Assert.True(scene.uiManager.reviveButton.activeSelf);
        Assert.InRange(scene.uiManager.reviveGauge.fillAmount, 0.3f, 0.9f);
        Engine.Run(3.5f);
        Assert.False(scene.uiManager.reviveButton.activeSelf);
        Assert.InRange(scene.uiManager.reviveGauge.fillAmount, -0.01f, 0.01f);
    }

    [Fact]
    public void ABlockAtTheFloorEndsTheGameAndRevivingWithCoinsLiftsTheBoardAndMakesARow()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("COIN", 123 + 60);
        ObscuredPrefs.SetInt("BEST_SCORE", 123 + 300);
        ObscuredPrefs.SetInt("START_GAME_COUNT", 4);
        ObscuredPrefs.SetBool("ENDLESS_SAVE", true);
        // One block on row 6 and a full row 5, which the revive lifts to the top row.
        ObscuredPrefs.SetInt("SAVE_BLOCK_COUNT", 9);
        for (int i = 0; i < 9; i++)
        {
            // Index 0 takes position 48 and indexes 1 to 8 take positions 40 to 47.
            ObscuredPrefs.SetInt("SAVE_BLOCK_POS_" + i, i == 0 ? 48 : 39 + i);
            ObscuredPrefs.SetInt("SAVE_BLOCK_NUM_" + i, 30);
        }
        ObscuredPrefs.SetInt("SAVE_SCORE", 123 + 500);
        Scene scene = TestScene.Launch(false);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        GameManager gameManager = scene.gameManager;

        TestScene.Trigger("Block_0", "LayOut_Down");
        Assert.True(scene.uiManager.gameOverWindowGaui.gameObject.activeSelf);
        // The saved score of 500 beats the saved best of 300, so game over raises the best to 500,
        // stores it as 623 and reports 500 once to the leaderboard.
        Assert.Equal(scene.stringManager.best + " 500", gameManager.bestScoreLabel.text);
        Assert.Equal(623, ObscuredPrefs.GetInt("BEST_SCORE", 0));
        Assert.Equal(new KeyValuePair<string, long>("LEADERBOARD_ID", 500), Assert.Single(Social.reportedScores));
        Assert.Equal(2, Social.reportedProgress.Count);
        Assert.True(gameManager.gameOverRewardStarbox[0].activeSelf);

        gameManager.ReviveWithCoin();
        Assert.False(scene.uiManager.gameOverWindowGaui.gameObject.activeSelf);
        // Starting from 60 coins, the revive leaves 10, so it costs 50.
        Assert.Equal(10, gameManager.coin - 123);
        Engine.Run(2.5f);
        // Each saved block is lifted by 3.3 and then dropped one 0.66 row by the new row, so block
        // 0 goes from -0.63 to 2.01, and block 9, the first of the new row, sits on the top row at
        // 3.33.
        Assert.Equal(-0.63f + 3.3f - 0.66f, GameManager.blockPool[0].transform.position.y, 2);
        Assert.Equal(0.03f + 3.3f - 0.66f, GameManager.blockPool[1].transform.position.y, 2);
        Assert.Equal(3.33f, GameManager.blockPool[9].transform.position.y, 2);
        // No two active blocks may share a position after the lift and the new row; positions are
        // compared by their ToString text, so near-equal positions count as the same.
        for (int i = 0; i < GameManager.blockPool.Count; i++)
        {
            for (int j = 0; j < i; j++)
            {
                Assert.False(GameManager.blockPool[i].activeSelf && GameManager.blockPool[j].activeSelf && GameManager.blockPool[i].transform.position.ToString() == GameManager.blockPool[j].transform.position.ToString());
            }
        }
        Assert.True(scene.shooterManager.shootAble);
        Assert.Equal(1, gameManager.revive);
    }
}
