/*
 * Pins the rules for making new rows and the score chain. MakeRow opens all twelve empty cells,
 * sets the shot count and runs the x-block maker. It then counts and clears whatever was placed,
 * so rows can be sampled one after another. Bounds reseeds Unity's random generator for each of
 * thirty rows and keeps the fewest and most of each kind. Gain reads one ScoreUp step as a score
 * difference.
 */
using UnityEngine;
using Xunit;

public class RowRuleTests
{
    /// <summary>
    /// Places a row's x-blocks and items on twelve empty cells after that many shots, then counts
    /// and clears them: x-blocks, items, plus-ball items.
    /// </summary>
    private static int[] MakeRow(Scene scene, int shots)
    {
        for (int i = 0; i < 12; i++)
        {
            GameManager.emptyBlockPool[i].SetActive(true);
        }
        scene.shooterManager.shootCountInt = shots;
        scene.blockMaker.MakeXBlock();
        int[] placed = new int[3];
        for (int i = 0; i < GameManager.xBlockPool.Count; i++)
        {
            placed[0] += GameManager.xBlockPool[i].activeSelf ? 1 : 0;
            GameManager.xBlockPool[i].SetActive(false);
        }
        for (int i = 0; i < GameManager.itemPool.Count; i++)
        {
            placed[1] += GameManager.itemPool[i].activeSelf ? 1 : 0;
            // Item number 0 is counted as the plus-ball item.
            placed[2] += GameManager.itemPool[i].activeSelf && GameManager.itemControlPool[i].itemNum == 0 ? 1 : 0;
            GameManager.itemPool[i].SetActive(false);
        }
        return placed;
    }

    /// <summary>
    /// The fewest and most x-blocks, then the fewest and most items, over thirty seeded rows.
    /// </summary>
    private static int[] Bounds(Scene scene, int shots)
    {
        // Each minimum starts at 99 so the first row sets it, and each maximum starts at 0.
        int[] bounds = { 99, 0, 99, 0 };
        for (int seed = 0; seed < 30; seed++)
        {
            Random.InitState(seed);
            int[] placed = MakeRow(scene, shots);
            for (int k = 0; k < 2; k++)
            {
                bounds[2 * k] = System.Math.Min(bounds[2 * k], placed[k]);
                bounds[2 * k + 1] = System.Math.Max(bounds[2 * k + 1], placed[k]);
            }
        }
        return bounds;
    }

    private static int Gain(GameManager gameManager)
    {
        int score = gameManager.score;
        gameManager.ScoreUp();
        return gameManager.score - score;
    }

    [Fact]
    public void EarlyTurnsGetOneToTwoThenOneToThreeXBlocksAndNoItemsBeforeTheFifthShot()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        scene.gameManager.GameModeSet(0);
        // Results come as {min x, max x, min items, max items}. At 2 shots a row gets 1 or 2
        // x-blocks. At 3 and 4 shots it gets 1 to 3. From the fifth shot it gets 3 to 5 x-blocks
        // and 1 or 2 items.
        Assert.Equal(new[] { 1, 2, 0, 0 }, Bounds(scene, 2));
        Assert.Equal(new[] { 1, 3, 0, 0 }, Bounds(scene, 3));
        Assert.Equal(new[] { 1, 3, 0, 0 }, Bounds(scene, 4));
        Assert.Equal(new[] { 3, 5, 1, 2 }, Bounds(scene, 5));
    }

    [Fact]
    public void PlusBallRollsPastTheThirdInATurnBecomeOtherItems()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        scene.gameManager.GameModeSet(0);
        Random.InitState(1);
        int plusBalls = 0;
        for (int row = 0; row < 4; row++)
        {
            // Over four rows in one turn, only three plus balls are placed. The item counter still
            // keeps counting past 3.
            plusBalls += MakeRow(scene, 60)[2];
        }
        Assert.Equal(3, plusBalls);
        Assert.True(scene.gameManager.ballItemCount > 3);

        // A new turn resets the limit, so the next row can place plus balls again.
        scene.gameManager.NextTurn();
        Assert.InRange(MakeRow(scene, 60)[2], 1, 3);
    }

    [Fact]
    public void TheChainBonusGrowsTenPointsAnExplosionUpTo21AndRestartsWithTheNextVolley()
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        TestScene.StartEndless(scene);
        GameManager gameManager = scene.gameManager;
        int[] gains = new int[24];
        for (int i = 0; i < gains.Length; i++)
        {
            gains[i] = Gain(gameManager);
        }
        // Each call gives 10 more than the last: 10, then 20, then 210 at the 21st call. The gain
        // stops growing at 220 from the 22nd call on.
        Assert.Equal(new[] { 10, 20, 210, 220, 220 }, new[] { gains[0], gains[1], gains[20], gains[21], gains[23] });

        TestScene.Shoot(scene);
        // A new volley starts the chain again at 10.
        Assert.Equal(10, Gain(gameManager));
    }
}
