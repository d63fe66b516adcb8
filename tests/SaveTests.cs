/*
 * Checks that a backgrounded endless game is saved and resumed exactly. Board turns every active
 * block, item and x-block into a string of its name prefix, position and count. If two launches
 * give the same string, the board came back unchanged. Shown keeps only the part of the name
 * before the first underscore, so pool indexes do not affect the compare.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class SaveTests
{
    private static string Board()
    {
        string board = "";
        for (int i = 0; i < GameManager.blockPool.Count; i++)
        {
            board += Shown(GameManager.blockPool[i], GameManager.blockControlPool[i].blockCount);
        }
        for (int i = 0; i < GameManager.itemPool.Count; i++)
        {
            board += Shown(GameManager.itemPool[i], GameManager.itemControlPool[i].itemNum);
        }
        for (int i = 0; i < GameManager.xBlockPool.Count; i++)
        {
            board += Shown(GameManager.xBlockPool[i], GameManager.xBlockControlPool[i].xBlockNum);
        }
        return board;
    }

    private static string Shown(GameObject shown, int value)
    {
        return shown.activeSelf ? shown.name.Split('_')[0] + shown.transform.position + value + " " : "";
    }

    [Fact]
    public void GoingToTheBackgroundInEndlessPlaySavesTheBoardAndTheNextLaunchResumesIt()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetInt("COIN", 223);
        Scene scene = TestScene.Launch(false);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        // Each turn shoots, lets one ball enter and a later ball leave the next block, then lands
        // all eight balls. Nine turns push rows down to the two low y values checked below.
        for (int turn = 0; turn < 9; turn++)
        {
            TestScene.Shoot(scene);
            Engine.Run(1f);
            TestScene.Trigger("Ball_0/blockOnBall", "Block_" + (turn + 1));
            Engine.Run(1.5f);
            TestScene.Trigger("Ball_7/blockOffBall", "Block_" + (turn + 1));
            for (int i = 0; i < 8; i++)
            {
                TestScene.Land(i);
            }
            Engine.Run(1.2f);
        }
        scene.gameManager.BounceOn();
        string board = Board();
        Assert.Contains("Item", board);
        Assert.Matches("Block\\([^)]*, -1.95, ", board);
        Assert.Matches("Block\\([^)]*, -2.61, ", board);
        string score = scene.gameManager.scoreLabel[0].text;
        Assert.NotEqual("0", score);

        // Going to the background is what saves the game: SAVE becomes true, time stops, and the
        // pause window shows.
        Engine.ApplicationPause(true);
        Assert.True(ObscuredPrefs.GetBool("SAVE"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(scene.gameManager.pauseWindow.activeSelf);

        scene = TestScene.Launch(false);
        Engine.Run(1f);
        Assert.Equal(board, Board());
        Assert.Equal(score, scene.gameManager.scoreLabel[0].text);
        // The resumed launch gets back the board, the score label and the ball count, and is ready
        // to aim.
        Assert.Equal("x8", scene.shooterManager.shootCountLabel[0].text);
        Assert.True(scene.gameManager.ShooterLine.activeSelf);
        Assert.True(scene.shooterManager.shootAble);

        // The app last left from the menu: the launch shows it, and endless play resumes the board.
        ObscuredPrefs.SetBool("SAVE", false);
        scene = TestScene.Launch(false);
        Engine.Run(1f);
        // With SAVE false the launch shows the menu with an empty board. The stored board is only
        // put back when endless play starts.
        Assert.Equal("", Board());
        TestScene.StartEndless(scene);
        Assert.Equal(board, Board());
    }

    [Fact]
    public void AResumedLaserItemFiresAlongItsColumnAndNewRowsKeepTheVolleyCount()
    {
        PlayerPrefs.DeleteAll();
        ObscuredPrefs.SetBool("FirstTutorial", true);
        ObscuredPrefs.SetBool("SAVE", true);
        // The save uses index lists. There are two blocks at cells 9 and 25, each with 30 hits,
        // and a laser item (number 1) at cell 17 between them.
        ObscuredPrefs.SetInt("SAVE_BLOCK_COUNT", 2);
        ObscuredPrefs.SetInt("SAVE_BLOCK_POS_0", 9);
        ObscuredPrefs.SetInt("SAVE_BLOCK_POS_1", 25);
        ObscuredPrefs.SetInt("SAVE_BLOCK_NUM_0", 30);
        ObscuredPrefs.SetInt("SAVE_BLOCK_NUM_1", 30);
        ObscuredPrefs.SetInt("SAVE_ITEM_COUNT", 1);
        ObscuredPrefs.SetInt("SAVE_ITEM_POS_0", 17);
        ObscuredPrefs.SetInt("SAVE_ITEM_NUM_0", 1);
        ObscuredPrefs.SetInt("SHOOT_COUNT", 6);
        ObscuredPrefs.SetInt("SAVE_BALL_COUNT", 8);
        Scene scene = TestScene.Launch(false);
        Engine.Run(1f);
        // The laser's column collider has to register both blocks before the ball reaches the
        // item.
        TestScene.Trigger("Item_0/laserCollider0", "Block_0");
        TestScene.Trigger("Item_0/laserCollider0", "Block_1");
        Engine.Run(0.2f);
        TestScene.Shoot(scene);
        Engine.Run(1f);
        TestScene.Trigger("Ball_0/blockOnBall", "Item_0");
        // One hit on the item takes one off each block in its column, so both go from 30 to 29.
        Assert.Equal("29", GameManager.blockControlPool[0].countLabel.text);
        Assert.Equal("29", GameManager.blockControlPool[1].countLabel.text);

        TestScene.Trigger("Ball_7/blockOffBall", "Item_0");
        for (int i = 0; i < 8; i++)
        {
            TestScene.Land(i);
        }
        Engine.Run(1.2f);
        for (int i = 2; i < 5; i++)
        {
            Assert.Equal(3.33f, GameManager.blockPool[i].transform.position.y, 2);
            // The new row is placed at y 3.33. Each new block gets 37 hits, or 74 when doubled.
            Assert.Contains(GameManager.blockControlPool[i].blockCount, new[] { 16 + 7 * 3, (16 + 7 * 3) * 2 });
        }
    }
}
