/*
 * Checks what each item kind does when a ball reaches it in a stage whose first item is known
 * (plus ball, lasers, electric ball, bomb), and that a board coin travels to the coin collector
 * and adds to the saved total. ShootInStage starts a stage, waits out its intro, fires a volley
 * and lets it fly before the test fires trigger contacts by object path. Count reads a block's
 * remaining-hits label, which is how the hits are measured.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class ItemTests
{
    /// <summary>
    /// 1 s covers launch, 3.5 s the stage start before shooting is allowed, and 1 s lets the volley
    /// leave the base.
    /// </summary>
    private static Scene ShootInStage(int stageIndex)
    {
        Scene scene = TestScene.Launch(true);
        Engine.Run(1f);
        scene.stageManager.StageModeStart(stageIndex);
        Engine.Run(3.5f);
        TestScene.Shoot(scene);
        Engine.Run(1f);
        return scene;
    }

    private static string Count(string block)
    {
        return GameObject.Find(block).GetComponent<BlockControl>().countLabel.text;
    }

    [Fact]
    public void APlusBallItemLaunchesThreePlusBallsThatEachAddABallBackAtTheBase()
    {
        Scene scene = ShootInStage(0);
        TestScene.Trigger("Ball_0/blockOnBall", "Item_0");
        Assert.False(GameManager.itemPool[0].activeSelf);
        // Balls 0 to 9 land first; only then does each of the three plus balls reaching the base
        // add one ball to the total, taking it from 11 to 13, and step the plus label up.
        for (int i = 0; i < 10; i++)
        {
            TestScene.Land(i);
        }
        for (int i = 0; i < 3; i++)
        {
            TestScene.Trigger("Plus_Ball_" + i, "BallBack");
            Assert.Equal(11 + i, scene.shooterManager.shootCountTotal);
            Assert.Equal("+" + (i + 1), scene.shooterManager.plusBallCountLabel.text);
        }
        // Only three plus balls were launched, so the fourth pooled one stays inactive.
        Assert.False(GameManager.plusBallPool[3].activeSelf);
    }

    [Fact]
    public void LasersElectricBallsAndBombsHitTheBlocks()
    {
        Scene scene = ShootInStage(2);
        // In stage 2 Item_0 is a laser; its second collider on Block_0 and then the ball on the
        // item take Block_0 to 2 and Block_1 to 3, and Block_0 breaks within 0.3 s.
        TestScene.Trigger("Item_0/laserCollider1", "Block_0");
        Engine.Run(0.2f);
        TestScene.Trigger("Ball_0/blockOnBall", "Item_0");
        Assert.Equal("2", Count("Block_0"));
        Assert.Equal("3", Count("Block_1"));
        Engine.Run(0.3f);
        Assert.False(GameManager.blockPool[0].activeSelf);

        // The same pooled item as stage 2's vertical laser fires along its column only.
        scene.stageManager.StageModeStart(1);
        Engine.Run(3.5f);
        Assert.Equal(1, GameManager.itemControlPool[0].itemNum);
        Assert.True(GameManager.itemControlPool[0].laserCollider[0].activeSelf);
        Assert.False(GameManager.itemControlPool[0].laserCollider[1].activeSelf);

        // After stage 3's item is picked up, one ball hit leaves Block_0 at 2.
        ShootInStage(3);
        TestScene.Trigger("Ball_0/blockOnBall", "Item_0");
        TestScene.Trigger("Ball_0/blockOnBall", "Block_0");
        Assert.Equal("2", Count("Block_0"));

        // The bomb effect's contact clears Block_0 outright and scores 10.
        scene = ShootInStage(4);
        TestScene.Trigger("Ball_0/blockOnBall", "Item_0");
        TestScene.Trigger("BombEffect_0", "Block_0");
        Assert.False(GameManager.blockPool[0].activeSelf);
        Assert.Equal("10", scene.gameManager.scoreLabel[0].text);
    }

    [Fact]
    public void ABallThatHitsABoardCoinSendsACoinToTheCollectorThatAddsOneSavedCoin()
    {
        Scene scene;
        // Seeds are tried from 0 upward until the first endless row puts a coin in the first coin
        // slot, so the test does not depend on one fixed random board.
        int seed = 0;
        do
        {
            Random.InitState(seed++);
            scene = TestScene.Launch(true);
            Engine.Run(1f);
            TestScene.StartEndless(scene);
        }
        while (!GameManager.coinPool[0].activeSelf);
        TestScene.Shoot(scene);
        Engine.Run(0.5f);
        TestScene.Trigger("Ball_0", "Coin_0");
        Assert.False(GameManager.coinPool[0].activeSelf);
        Engine.Run(0.5f);
        Vector2 velocity = GameManager.introCoinPool[0].GetComponent<Rigidbody2D>().velocity;
        // The freed coin heads left and upward toward the collector; reaching it raises the label
        // to 1 and the saved total from 123 to 124.
        Assert.True(velocity.x < 0f && velocity.y > 0f);

        TestScene.Trigger("IntroCoin_0", "CoinCollecter");
        Assert.Equal("1", scene.gameManager.coinLabel[0].text);
        Assert.Equal(124, ObscuredPrefs.GetInt("COIN", 0));
        Engine.Run(0.5f);
        Assert.False(GameManager.introCoinPool[0].activeSelf);
    }
}
