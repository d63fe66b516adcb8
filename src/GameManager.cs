/*
 * Runs one scene of a ball-shooting block game and keeps most of its state. Awake builds
 * fixed-size pools of inactive objects in static lists, where matching control-component lists
 * share each index, and then starts the coroutines for level tracking, the reward countdown and
 * timestamp saving. A turn moves from FinishCheck, once no ball is active, to PlusBall, which
 * waits on plus-balls through PlusEndCheck, and then to NextTurn. NextTurn resets paid toggles and
 * then either spawns blocks (mode 0) or checks for a stage clear (mode 1). Coin, score, best score
 * and stage progress are stored through ObscuredPrefs with 123 added, and the labels for coin,
 * score and best score subtract it again. SaveGame and LoadGame turn block, item and x-block
 * positions into grid indices and back for mode 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Fills every pool before any coroutine starts, so the static lists are complete before any
    /// later call walks them. CheckCountTime runs before TimeCount starts, so the countdown resumes
    /// from values already reduced by the time spent away.
    /// </summary>
    void Awake()
    {
        int crashTest = 123 + 108;
        Debug.Log(crashTest);

        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        CreateBall();
        CreateBlock();
        CreateEmptyBlock();
        CreateXBlock();
        CreatePlusBall();
        CreateItem();
        CreateBlockEffect();
        CreateBombEffect();
        CreateBonusScoreEffect();
        CreateCoin();
        CreateIntroCoin();


        StartCoroutine("LevelSet");
        CheckCountTime();
        StartCoroutine("TimeCount");
        StartCoroutine("SaveNowTime");


        CreateBallWallEffect();
        // COIN is kept with 123 added, so the default of 123 shows as zero coins. CoinUp(0) leaves
        // the balance as it is but refreshes the labels and the intro-ball buttons and writes the
        // value back.
        coin = ObscuredPrefs.GetInt("COIN", 123);
        CoinUp(0);
        // Read here and raised by StartGame each time a game begins, so the count carries over
        // between sessions.
        startGameCount = ObscuredPrefs.GetInt("START_GAME_COUNT", 0);

        for (int i = 0; i < coinLabel.Length; i++)
        {
            coinLabel[i].text = (coin - 123).ToString();
        }
    }

    public GameObject ballPrefab;

    /// <summary>
    /// Makes 500 inactive balls under ballBox. Each pass appends to ballPool and ballControlPool
    /// together, so index i names the same ball in both lists. FinishCheck, BallSpeedSet, Intro and
    /// IntroBallCoroutine depend on that pairing.
    /// </summary>
    void CreateBall()
    {
        for (int i = 0; i < 500; i++)
        {
            GameObject ball = Instantiate(ballPrefab);
            ball.name = "Ball_" + i.ToString();
            ball.SetActive(false);
            ball.transform.SetParent(ballBox);
            ballPool.Add(ball);
            ballControlPool.Add(ball.GetComponent<BallControl>());
        }
    }
    /// <summary>
    /// Holds five lists, one per effect kind. CreateBlockEffect takes the kind count from this
    /// array's length and indexes blockEffectPrefab with it, so that array needs at least five
    /// entries.
    /// </summary>
    public static List<GameObject>[] blockEffectPool = { new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), new List<GameObject>(), };
    /// <summary>
    /// These lists are static, so other classes can reach them without a GameManager reference.
    /// This class only appends to them, in the Create methods.
    /// </summary>
    public static List<GameObject> ballPool = new List<GameObject>();
    public static List<BallControl> ballControlPool = new List<BallControl>();
    public static List<GameObject> blockPool = new List<GameObject>();
    public static List<GameObject> emptyBlockPool = new List<GameObject>();
    public static List<GameObject> emptyBlockOnPool = new List<GameObject>();

    public GameObject blockPrefab;

    /// <summary>
    /// Makes 100 inactive blocks. blockPool and blockControlPool stay index-aligned, and LoadGame
    /// can restore at most this many saved blocks.
    /// </summary>
    void CreateBlock()
    {
        for (int i = 0; i < 100; i++)
        {
            GameObject block = Instantiate(blockPrefab);
            block.name = "Block_" + i.ToString();
            block.SetActive(false);
            block.transform.SetParent(blockBox);
            blockPool.Add(block);
            blockControlPool.Add(block.GetComponent<BlockControl>());
        }
    }

    public GameObject emptyBlockPrefab;

    /// <summary>
    /// Makes 60 inactive empty blocks with no matching control list. Only Reset touches them later
    /// in this class.
    /// </summary>
    void CreateEmptyBlock()
    {
        for (int i = 0; i < 60; i++)
        {
            GameObject emptyBlock = Instantiate(emptyBlockPrefab);
            emptyBlock.name = "EmptyBlock_" + i.ToString();
            emptyBlock.SetActive(false);
            emptyBlock.transform.SetParent(blockBox);
            emptyBlockPool.Add(emptyBlock);
        }
    }


    public GameObject xBlockPrefab;

    /// <summary>
    /// Makes 30 inactive x-blocks with an index-aligned XBlockControl list. The rotate toggles and
    /// the save and load paths read xBlockNum through that list.
    /// </summary>
    void CreateXBlock()
    {
        for (int i = 0; i < 30; i++)
        {
            GameObject xBlock = Instantiate(xBlockPrefab);
            xBlock.name = "XBlock_" + i.ToString();
            xBlock.SetActive(false);
            xBlock.transform.SetParent(blockBox);
            xBlockPool.Add(xBlock);
            xBlockControlPool.Add(xBlock.GetComponent<XBlockControl>());
        }
    }

    public GameObject plusBallPrifab;

    /// <summary>
    /// Makes 10 inactive plus-balls under objectBox. PlusBall and PlusEndCheck scan them to decide
    /// when a turn may end.
    /// </summary>
    void CreatePlusBall()
    {
        for (int i = 0; i < 10; i++)
        {
            GameObject plusBall = Instantiate(plusBallPrifab);
            plusBall.name = "Plus_Ball_" + i.ToString();
            plusBall.SetActive(false);
            plusBall.transform.SetParent(objectBox);
            plusBallPool.Add(plusBall);
            plusBallControlPool.Add(plusBall.GetComponent<PlusBallControl>());
        }
    }

    public GameObject itemPrifab;

    /// <summary>
    /// Makes 15 inactive items with an index-aligned ItemControl list. This also caps how many
    /// saved items LoadGame can restore.
    /// </summary>
    void CreateItem()
    {
        for (int i = 0; i < 15; i++)
        {
            GameObject itemBall = Instantiate(itemPrifab);
            itemBall.name = "Item_" + i.ToString();
            itemBall.SetActive(false);
            itemBall.transform.SetParent(blockBox);
            itemPool.Add(itemBall);
            itemControlPool.Add(itemBall.GetComponent<ItemControl>());
        }
    }

    public static List<GameObject> xBlockPool = new List<GameObject>();
    public static List<XBlockControl> xBlockControlPool = new List<XBlockControl>();
    public static List<GameObject> plusBallPool = new List<GameObject>();
    public static List<PlusBallControl> plusBallControlPool = new List<PlusBallControl>();
    public static List<GameObject> itemPool = new List<GameObject>();
    public static List<ItemControl> itemControlPool = new List<ItemControl>();
    public static List<BlockControl> blockControlPool = new List<BlockControl>();
    public GameObject[] blockEffectPrefab;

    /// <summary>
    /// Gives each kind 10 instances, named with the kind and the index, for example
    /// BlockEffect_2_7.
    /// </summary>
    void CreateBlockEffect()
    {
        for (int j = 0; j < blockEffectPool.Length; j++)
        {
            for (int i = 0; i < 10; i++)
            {
                GameObject effect = Instantiate(blockEffectPrefab[j]);
                effect.name = "BlockEffect_" + j.ToString() + "_" + i.ToString();
                effect.SetActive(false);
                effect.transform.SetParent(effectBox);
                blockEffectPool[j].Add(effect);
            }
        }
    }

    public GameObject bombEffectPrefab;

    /// <summary>
    /// Five bomb effects, parented under effectBox with the other effects.
    /// </summary>
    void CreateBombEffect()
    {
        for (int i = 0; i < 5; i++)
        {
            GameObject effect = Instantiate(bombEffectPrefab);
            effect.name = "BombEffect_" + i.ToString();
            effect.SetActive(false);
            effect.transform.SetParent(effectBox);
            bombEffectPool.Add(effect);
        }
    }
    public GameObject bonusScoreEffectPrefab;
    public static List<GameObject> bombEffectPool = new List<GameObject>();

    /// <summary>
    /// Caches the first Text found under each of the 20 effects in a parallel list, so a caller can
    /// set the label at the same index without a lookup.
    /// </summary>
    void CreateBonusScoreEffect()
    {
        for (int i = 0; i < 20; i++)
        {
            GameObject effect = Instantiate(bonusScoreEffectPrefab);
            effect.name = "BonusScoreEffect_" + i.ToString();
            effect.SetActive(false);
            effect.transform.SetParent(effectBox);
            bonusScoreEffectPool.Add(effect);
            bonusScoreEffectLabelPool.Add(effect.GetComponentInChildren<Text>());
        }
    }
    public static List<GameObject> bonusScoreEffectPool = new List<GameObject>();
    public static List<Text> bonusScoreEffectLabelPool = new List<Text>();

    public GameObject ballWallEffectPrefab;

    /// <summary>
    /// Called at the end of Awake, after the coroutines start, but still before the first frame.
    /// EffectFalse and Reset hide any of these that are active.
    /// </summary>
    void CreateBallWallEffect()
    {
        for (int i = 0; i < 20; i++)
        {
            GameObject effect = Instantiate(ballWallEffectPrefab);
            effect.name = "BallWallEffect_" + i.ToString();
            effect.SetActive(false);
            effect.transform.SetParent(effectBox);
            ballWallEffectPool.Add(effect);
        }
    }

    public GameObject coinPrefab;

    /// <summary>
    /// The local variable named coin hides the coin balance field inside this method. Creating coin
    /// objects never changes the balance.
    /// </summary>
    void CreateCoin()
    {
        for (int i = 0; i < 20; i++)
        {
            GameObject coin = Instantiate(coinPrefab);
            coin.name = "Coin_" + i.ToString();
            coin.SetActive(false);
            coin.transform.SetParent(blockBox);
            coinPool.Add(coin);
        }
    }
    public static List<GameObject> ballWallEffectPool = new List<GameObject>();
    public static List<GameObject> coinPool = new List<GameObject>();

    public GameObject introCoinPrefab;

    /// <summary>
    /// Ten intro coins, parented under effectBox instead of blockBox.
    /// </summary>
    void CreateIntroCoin()
    {
        for (int i = 0; i < 10; i++)
        {
            GameObject introCoin = Instantiate(introCoinPrefab);
            introCoin.name = "IntroCoin_" + i.ToString();
            introCoin.SetActive(false);
            introCoin.transform.SetParent(effectBox);
            introCoinPool.Add(introCoin);
        }
    }
    public static List<GameObject> introCoinPool = new List<GameObject>();

    public Transform objectBox;
    public Transform ballBox;
    public Transform blockBox;
    public Transform effectBox;

    public ShooterManager _shooterManager;
    public BlockMaker _blockMaker;
    public UIManager _uiManager;
    public StageManager _stageManager;
    public ADSManager _adsManager;
    public TORVONO.FlurryManager _flurryManager;
    public AppsFlyerManager _appsFlyerManager;
    public StringManager _stringManager;
    public GooglePlayManager _googlePlayManager;

    /// <summary>
    /// Set only by LevelSet, as shootCount / 5.
    /// </summary>
    public int level;
    public bool startGame = false;

    private bool finish;
    public int revive;
    public int shootCount;

    /// <summary>
    /// Stops at the first active ball it finds. Only when no ball is active does it end the shot
    /// phase by running PlusBall and showing the shot counter again. Calling it while any ball is
    /// still in play has no effect.
    /// </summary>
    public void FinishCheck()
    {
        finish = true;
        for (int i = 0; i < ballPool.Count; i++)
        {
            if (ballPool[i].activeSelf)
            {
                finish = false;
                break;
            }
        }
        if (finish)
        {
            PlusBall();
            _shooterManager.ShootCountSet();
            _shooterManager.shootCountLabel[0].gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// Clears every per-turn toggle without refunding it: speed goes back to 1x, and the rotate,
    /// electric and rage states and their images are reset. Mode 0 calls MakeBlock straight away.
    /// Mode 1 goes through StageClearCheck, which calls MakeBlock only while blocks remain. Any
    /// other mode value skips both.
    /// </summary>
    public void NextTurn()
    {
        ballItemCount = 0;
        Time.timeScale = 1f;
        itemUseButtonBox.SetActive(true);
        x2Image.SetActive(false);
        rotateBlock = 0;
        rotateBlockOnOffImage.SetActive(false);
        electricBall = 1;
        rageShoot = 0;
        electricOnOffImage.SetActive(false);
        electricBallBack.SetActive(false);
        rageShootOnOff.SetActive(false);
        rageShootLine.SetActive(false);

        if (gameMode == 0)
        {
            _blockMaker.MakeBlock();
        }
        else if (gameMode == 1)
        {
            StageClearCheck();
        }

        EffectFalse();

    }

    /// <summary>
    /// Reset to zero at the start of every turn by NextTurn.
    /// </summary>
    public int ballItemCount;
    public GameObject itemUseButtonBox;

    /// <summary>
    /// Hides active wall effects and every line effect. NextTurn and Intro both call it, so no
    /// effect from the last volley stays on screen.
    /// </summary>
    public void EffectFalse()
    {

        for (int i = 0; i < ballWallEffectPool.Count; i++)
        {
            if (ballWallEffectPool[i].activeSelf)
            {
                ballWallEffectPool[i].SetActive(false);
            }
        }

        for (int i = 0; i < lineEffect.Length; i++)
        {
            lineEffect[i].SetActive(false);
        }
    }

    private int plusBallCount;

    /// <summary>
    /// StopCoroutine with a name stops every running IntroBallCoroutine, so an intro timer that is
    /// still pending cannot call PlusBall a second time. Each active plus-ball is triggered and
    /// counted. With none active the turn advances at once. Otherwise ballBackCollider is enabled
    /// and the turn stays open until PlusEndCheck finds every plus-ball inactive.
    /// </summary>
    private void PlusBall()
    {
        StopCoroutine("IntroBallCoroutine");
        plusBallCount = 0;
        for (int i = 0; i < plusBallPool.Count; i++)
        {
            if (plusBallPool[i].activeSelf)
            {
                plusBallCount++;
                plusBallControlPool[i].PlusBall();
            }
        }

        if (plusBallCount == 0)
        {
            NextTurn();
        }
        else
        {
            _shooterManager.ballBackCollider.enabled = true;

            BallPlusSoundPlay();
        }
    }

    private int plusBallEndCount;

    /// <summary>
    /// Breaks at the first active plus-ball, so plusBallEndCount is only ever 0 or 1 and simply
    /// answers whether any remain. Calls made while some are still active do nothing.
    /// </summary>
    public void PlusEndCheck()
    {
        plusBallEndCount = 0;

        for (int i = 0; i < plusBallPool.Count; i++)
        {
            if (plusBallPool[i].activeSelf)
            {
                plusBallEndCount++;
                break;
            }
        }

        if (plusBallEndCount == 0)
        {
            _shooterManager.ballBackCollider.enabled = false;
            NextTurn();
        }
    }

    /// <summary>
    /// The value 1 means off and 2 means on. ElectricSet and ElectricBallOn set it to 2, and
    /// NextTurn and Reset set it back to 1.
    /// </summary>
    public int electricBall = 1;

    /// <summary>
    /// Calls ElectricOn on every pooled ball, including inactive ones, so balls activated later
    /// already carry the state.
    /// </summary>
    public void ElectricBallOn()
    {
        electricBall = 2;
        for (int i = 0; i < ballControlPool.Count; i++)
        {
            ballControlPool[i].ElectricOn();
        }
    }

    /// <summary>
    /// Puts the scene back in its pre-game state. It stops shooting and block making, sets score to
    /// its stored zero and level, revive and shot count to 0, restores a total of 8 balls, and
    /// clears paid toggles without a refund. It also deactivates active blocks, x-blocks, empty
    /// blocks, balls, items, plus-balls, wall effects and coins.
    /// </summary>
    public void Reset()
    {
        Time.timeScale = 1f;
        shootCount = 0;
        _shooterManager.StopShoot();
        _shooterManager.shootCountInt = 0;
        _shooterManager.speedUpButton.SetActive(false);
        _shooterManager.speedUpImage.SetActive(false);
        _shooterManager.cancelOff.SetActive(false);
        _shooterManager.cancelOn.SetActive(false);
        itemUseButtonBox.SetActive(false);

        revive = 0;
        _blockMaker.StopMakeBlock();

        // The stored value 123 shows as 0. ScoreSet below refreshes the labels from it.
        score = 123;
        // Sets the gauge back to empty so that StarGaugeUp refills it from 0 in the next stage.
        starGaugeNum = 0f;
        starGauge.fillAmount = 0f;

        for (int i = 0; i < lineEffect.Length; i++)
        {
            lineEffect[i].SetActive(false);
        }
        for (int i = 0; i < 3; i++)
        {
            starGaugeStarOn[i].SetActive(false);
        }
        ShooterLine.SetActive(false);
        bounceOnOffImage.SetActive(false);

        ScoreSet();
        level = 0;
        rotateBlock = 0;
        rotateBlockOnOffImage.SetActive(false);
        electricBall = 1;
        electricOnOffImage.SetActive(false);
        electricBallBack.SetActive(false);
        rageShootOnOff.SetActive(false);
        rageShoot = 0;
        rageShootLine.SetActive(false);

        _shooterManager.shootCountTotal = 8;
        _shooterManager.ShootCountSet();

        for (int i = 0; i < xBlockPool.Count; i++)
        {
            if (xBlockPool[i].activeSelf)
            {
                xBlockPool[i].SetActive(false);
            }
        }

        for (int i = 0; i < blockPool.Count; i++)
        {
            if (blockPool[i].activeSelf)
            {
                blockPool[i].SetActive(false);
            }
        }

        for (int i = 0; i < emptyBlockPool.Count; i++)
        {
            if (emptyBlockPool[i].activeSelf)
            {
                emptyBlockPool[i].SetActive(false);
            }
        }

        for (int i = 0; i < ballPool.Count; i++)
        {
            if (ballPool[i].activeSelf)
            {
                ballPool[i].SetActive(false);
            }
        }

        for (int i = 0; i < itemPool.Count; i++)
        {
            if (itemPool[i].activeSelf)
            {
                itemPool[i].SetActive(false);
            }
        }

        for (int i = 0; i < plusBallPool.Count; i++)
        {
            if (plusBallPool[i].activeSelf)
            {
                plusBallPool[i].SetActive(false);
            }
        }

        for (int i = 0; i < ballWallEffectPool.Count; i++)
        {
            if (ballWallEffectPool[i].activeSelf)
            {
                ballWallEffectPool[i].SetActive(false);
            }
        }

        for (int i = 0; i < coinPool.Count; i++)
        {
            if (coinPool[i].activeSelf)
            {
                coinPool[i].SetActive(false);
            }
        }



        // The shooter, its transform, shootPos and the ballBack marker all move to the same point,
        // (0, -2.8). LoadGame keeps these four together in the same way, using the saved x.
        _shooterManager.shootAble = false;
        _shooterManager.shooter.gameObject.SetActive(false);
        _shooterManager.ballBack[0].transform.position = Vector2.up * -2.8f;
        _shooterManager.ballBack[0].SetActive(true);
        _shooterManager.ballBack[1].SetActive(false);
        _shooterManager.shootPos = Vector2.up * -2.8f;
        _shooterManager.transform.position = Vector2.up * -2.8f;
        _shooterManager.shooter.position = Vector2.up * -2.8f;

        introBallButton.SetActive(false);
        introBallButtonHighlight.SetActive(false);
    }

    /// <summary>
    /// Clears explodeCount before each ScoreUp. The first award therefore uses whatever scoreBonus
    /// was already set, and later awards use a bonus of 1. For example, with scoreBonus 0 and num 3
    /// the score gains 10 + 20 + 20 = 50, and scoreBonus ends at 1.
    /// </summary>
    public void ManyScoreUp(int num)
    {
        for (int i = 0; i < num; i++)
        {
            explodeCount = 0;
            ScoreUp();
        }
    }


    public GameObject[] introBallOnOffButton;
    /// <summary>
    /// Stored with 123 added, so the balance shown to the player is coin - 123.
    /// </summary>
    public int coin;
    public Text[] coinLabel;

    /// <summary>
    /// Adds num, which is negative for spending, then refreshes every coin label and saves the
    /// result. The intro-ball button pair switches on the shown balance: index 0 when it is at
    /// least 8, the price IntroBall charges, and index 1 otherwise. For example, coin 130 shows 7
    /// and so activates index 1.
    /// </summary>
    public void CoinUp(int num)
    {
        coin = coin + num;
        for (int i = 0; i < coinLabel.Length; i++)
        {
            coinLabel[i].text = (coin - 123).ToString();
        }
        if (coin - 123 >= 8)
        {
            introBallOnOffButton[0].SetActive(true);
            introBallOnOffButton[1].SetActive(false);
        }
        else
        {
            introBallOnOffButton[0].SetActive(false);
            introBallOnOffButton[1].SetActive(true);
        }
        ObscuredPrefs.SetInt("COIN", coin);
    }

    /// <summary>
    /// Turning the effect off and then on again restarts it even if it is still playing.
    /// lineOffEffect and the price labels are replayed the same way.
    /// </summary>
    public void CoinCollectEffectOn()
    {
        coinCollectEffect.SetActive(false);
        coinCollectEffect.SetActive(true);
    }

    /// <summary>
    /// The bonus is read before Explode raises it. With scoreBonus 3 a kill adds 10 + 30 = 40, and
    /// only then may Explode move the bonus up to 4.
    /// </summary>
    public void ScoreUp()
    {
        score = score + 10 + scoreBonus * 10;
        Explode();
        ScoreSet();
    }

    public Text[] scoreLabel;
    /// <summary>
    /// Stored with 123 added. ScoreSet, BestScoreSet and the star checks all subtract 123 first.
    /// </summary>
    public int score;
    public int scoreBonus;
    /// <summary>
    /// Counts consecutive kills. In this class only ManyScoreUp clears it.
    /// </summary>
    public int explodeCount;
    public float starGaugeNum;

    public Image starGauge;
    public RectTransform[] starGaugeStar;
    public GameObject[] starGaugeStarOn;

    private WaitForSeconds starGaugeUpDelay = new WaitForSeconds(0.016f);
    /// <summary>
    /// Raises the shared fill by 0.01 every 0.016 s until it reaches num, so going from 0 to 0.5
    /// takes 50 steps, about 0.8 s. It stops once the fill passes 1 and never lowers it. Each
    /// ScoreSet in mode 1 can start another copy, and copies running together add their steps to
    /// the same value.
    /// </summary>
    private IEnumerator StarGaugeUp(float num)
    {
        while (starGaugeNum < num)
        {
            starGaugeNum = starGaugeNum + 0.01f;
            starGauge.fillAmount = starGaugeNum;
            if (starGaugeNum > 1)
            {
                break;
            }
            yield return starGaugeUpDelay;
        }
    }

    /// <summary>
    /// Shows score minus 123 on every score label. In mode 1, with a positive shown score, it
    /// animates the gauge toward score / StarCount[2] and lights stars by strict comparison with
    /// StarCount. For example, a shown 150 against thresholds 50, 100 and 200 lights two stars, and
    /// exactly 100 would light only one.
    /// </summary>
    private void ScoreSet()
    {
        for (int i = 0; i < scoreLabel.Length; i++)
        {
            scoreLabel[i].text = (score - 123).ToString();
        }

        if (gameMode == 1 && score > 123)
        {
            StartCoroutine(StarGaugeUp((float)(score - 123) / _stageManager.StarCount[2]));
            if (score - 123 > _stageManager.StarCount[2])
            {
                starGaugeStarOn[0].SetActive(true);
                starGaugeStarOn[1].SetActive(true);
                starGaugeStarOn[2].SetActive(true);
            }
            else if (score - 123 > _stageManager.StarCount[1])
            {
                starGaugeStarOn[0].SetActive(true);
                starGaugeStarOn[1].SetActive(true);
                starGaugeStarOn[2].SetActive(false);
            }
            else if (score - 123 > _stageManager.StarCount[0])
            {
                starGaugeStarOn[0].SetActive(true);
                starGaugeStarOn[1].SetActive(false);
                starGaugeStarOn[2].SetActive(false);
            }
            else
            {
                starGaugeStarOn[0].SetActive(false);
                starGaugeStarOn[1].SetActive(false);
                starGaugeStarOn[2].SetActive(false);
            }
        }
    }

    /// <summary>
    /// scoreBonus follows explodeCount up to 21 and stays at 21 from the 22nd chained kill onward.
    /// The current bonus is then pushed to every pooled ball.
    /// </summary>
    public void Explode()
    {
        explodeCount++;
        if (explodeCount < 22)
        {
            scoreBonus = explodeCount;
        }
        BallLevelSet(scoreBonus);
    }

    /// <summary>
    /// Reaches inactive balls too, so a ball activated later already has the current level.
    /// </summary>
    public void BallLevelSet(int num)
    {
        for (int i = 0; i < ballControlPool.Count; i++)
        {
            ballControlPool[i].BallLevelSet(num);
        }
    }

    /// <summary>
    /// Hiding line effect num also replays lineOffEffect at the same index. lineOffEffect therefore
    /// needs at least as many entries as the indices callers pass.
    /// </summary>
    public void LineEffectOn(int num,bool OnOff)
    {
        lineEffect[num].SetActive(OnOff);
        if(OnOff == false)
        {
            lineOffEffect[num].SetActive(false);
            lineOffEffect[num].SetActive(true);
        }
    }

    /// <summary>
    /// Mode 0 spawns blocks each turn and is the only mode that saves and tracks a best score. Mode
    /// 1 rates the score with stars and checks for a stage clear.
    /// </summary>
    public int gameMode;
    public GameObject stageTopBox;
    public RectTransform topBox;
    public GameObject coinBox;

    /// <summary>
    /// Mode 0 shows the coin box and puts topBox at the origin. Mode 1 shows the stage header and
    /// raises topBox by 20. Any other value changes only gameMode. In every case the windows in
    /// gameHideWindow close 0.5 s later through WindowHide.
    /// </summary>
    public void GameModeSet(int num)
    {
        gameMode = num;
        if (num == 0)
        {
            stageTopBox.SetActive(false);
            coinBox.SetActive(true);
            topBox.localPosition = Vector2.zero;
        }
        else if (num == 1)
        {
            stageTopBox.SetActive(true);
            coinBox.SetActive(false);
            topBox.localPosition = Vector2.up * 20f;
        }

        StartCoroutine("WindowHide");
    }


    public int startGameCount;
    public int damageCount;

    /// <summary>
    /// Only a true argument counts a start and saves the count. A false argument just clears
    /// startGame.
    /// </summary>
    public void StartGame(bool start)
    {
        if (start)
        {
            startGameCount++;
            ObscuredPrefs.SetInt("START_GAME_COUNT", startGameCount);
            startGame = true;
            _uiManager.openWindow = 1;
        }
        else
        {
            startGame = false;
        }
    }

    /// <summary>
    /// Only sets the flag that EndlessModeStart checks and does not write any state itself. It is
    /// paired with SaveGame, which writes the layout.
    /// </summary>
    public void PauseSave()
    {
        if (gameMode == 0)
        {
            ObscuredPrefs.SetBool("ENDLESS_SAVE", true);
        }
    }

    /// <summary>
    /// Resumes only when the save flag is set and at least one block was stored. Otherwise it
    /// starts a fresh board with MakeBlock. This method never clears ENDLESS_SAVE.
    /// </summary>
    public void EndlessModeStart()
    {
        if (ObscuredPrefs.GetBool("ENDLESS_SAVE", false))
        {
            if (ObscuredPrefs.GetInt("SAVE_BLOCK_COUNT", 0) == 0)
            {
                _blockMaker.MakeBlock();
            }
            else
            {
                LoadGame();
            }
        }
        else
        {
            _blockMaker.MakeBlock();
        }
        itemUseButtonBox.SetActive(true);

        //플러리 체크
        _flurryManager.StartStageCheck(0);
        _appsFlyerManager.StartStageCheck(0);
    }

    /// <summary>
    /// Once a second, level becomes shootCount / 5 in integer division, so shots 0 to 4 give level
    /// 0 and shots 10 to 14 give level 2, even before a game starts. During play, damageCount goes
    /// up for each second shooting is disabled and is set to -4 whenever shooting is enabled. The
    /// highlight therefore appears on the seventh disabled second in a row after an enabled one (-4
    /// up to 3). Both intro-ball prompts hide whenever ballBack[0] is visible.
    /// </summary>
    private IEnumerator LevelSet()
    {
        while (true)
        {
            level = (shootCount / 5);

            if (startGame)
            {
                if (!_shooterManager.shootAble)
                {
                    damageCount++;
                }
                else
                {
                    damageCount = -4;
                }

                if (damageCount > 2)
                {
                    introBallButtonHighlight.SetActive(true);
                }
                if (_shooterManager.ballBack[0].activeSelf)
                {
                    introBallButton.SetActive(false);
                    introBallButtonHighlight.SetActive(false);
                }
            }
            yield return levelSetDelay;
        }
    }
    private WaitForSeconds levelSetDelay = new WaitForSeconds(1f);


    /// <summary>
    /// lineEffect and lineOffEffect are indexed in parallel by LineEffectOn.
    /// </summary>
    public GameObject[] lineEffect;
    public GameObject[] lineOffEffect;

    /// <summary>
    /// Keeps each active ball's direction and sets its length to the ball's speed. A zero velocity
    /// normalizes to zero and stays at rest.
    /// </summary>
    private void BallSpeedSet()
    {
        for (int i = 0; i < ballControlPool.Count; i++)
        {
            if (ballPool[i].activeSelf)
            {
                ballControlPool[i]._rigidbody.velocity = ballControlPool[i]._rigidbody.velocity.normalized * ballControlPool[i].speed;
            }
        }
    }

    /// <summary>
    /// Scratch fields that SaveGame reuses for each object. They carry nothing between calls.
    /// </summary>
    private int saveBolckPosCount;
    private int saveItemPosCount;
    private int saveXBlockPosCount;
    private float saveBolckPosNum;
    private float saveItemPosNum;
    private float saveXBlockPosNum;
    private Vector2 saveBolckPos;
    private Vector2 saveItemPos;
    private Vector2 saveXBlockPos;

    /// <summary>
    /// Runs only in mode 0. Each active block is saved, along with each active item and x-block
    /// above y -2. Each one is written as a grid index and its number under keys 0 to count-1, and
    /// the counts follow. Keys left from a longer earlier save remain but are never read, because
    /// LoadGame loops only up to the stored count.
    /// </summary>
    public void SaveGame()
    {
        if (gameMode == 0)
        {
            ObscuredPrefs.SetInt("REVIVE", revive);
            //block
            saveBolckPosCount = 0;
            for (int i = 0; i < blockPool.Count; i++)
            {
                if (blockPool[i].activeSelf)
                {
                    saveBolckPos = blockPool[i].transform.position;
                    // Turns a world position into a cell index on rows of 8, spaced 0.66 apart,
                    // with cell 0 at (-2.31, 3.33): column plus row times 8. For example, (-0.99,
                    // 2.01) gives 2 + 2 × 8 = 18. Rounding absorbs float drift, and LoadGame maps
                    // the index back through loadBlockPos.
                    saveBolckPosNum = ((saveBolckPos.x + 2.31f) / 0.66f) + ((saveBolckPos.y - 3.33f) / -0.66f) * 8;
                    ObscuredPrefs.SetInt("SAVE_BLOCK_POS_" + saveBolckPosCount.ToString(), (int)System.Math.Round(saveBolckPosNum));
                    ObscuredPrefs.SetInt("SAVE_BLOCK_NUM_" + saveBolckPosCount.ToString(), blockControlPool[i].blockCount);

                    saveBolckPosCount++;
                }
            }

            //item
            saveItemPosCount = 0;
            for (int i = 0; i < itemPool.Count; i++)
            {
                if (itemPool[i].activeSelf)
                {
                    // Items and x-blocks at or below y -2 are left out of the save.
                    if(itemPool[i].transform.position.y > -2)
                    {
                        saveItemPos = itemPool[i].transform.position;
                        saveItemPosNum = ((saveItemPos.x + 2.31f) / 0.66f) + ((saveItemPos.y - 3.33f) / -0.66f) * 8;
                        ObscuredPrefs.SetInt("SAVE_ITEM_POS_" + saveItemPosCount.ToString(), (int)System.Math.Round(saveItemPosNum));
                        ObscuredPrefs.SetInt("SAVE_ITEM_NUM_" + saveItemPosCount.ToString(), itemControlPool[i].itemNum);

                        saveItemPosCount++;
                    }
                }
            }

            saveXBlockPosCount = 0;
            for (int i = 0; i < xBlockPool.Count; i++)
            {
                if (xBlockPool[i].activeSelf)
                {
                    if(xBlockPool[i].transform.position.y > -2)
                    {
                        saveXBlockPos = xBlockPool[i].transform.position;
                        saveXBlockPosNum = ((saveXBlockPos.x + 2.31f) / 0.66f) + ((saveXBlockPos.y - 3.33f) / -0.66f) * 8;
                        ObscuredPrefs.SetInt("SAVE_XBLOCK_POS_" + saveXBlockPosCount.ToString(), (int)System.Math.Round(saveXBlockPosNum));
                        ObscuredPrefs.SetInt("SAVE_XBLOCK_NUM_" + saveXBlockPosCount.ToString(), xBlockControlPool[i].xBlockNum);

                        saveXBlockPosCount++;
                    }
                }
            }

            ObscuredPrefs.SetInt("SAVE_BLOCK_COUNT", saveBolckPosCount);
            ObscuredPrefs.SetInt("SAVE_ITEM_COUNT", saveItemPosCount);
            ObscuredPrefs.SetInt("SAVE_XBLOCK_COUNT", saveXBlockPosCount);

            ObscuredPrefs.SetInt("SHOOT_COUNT", _shooterManager.shootCountInt);
            ObscuredPrefs.SetInt("SAVE_BALL_COUNT", _shooterManager.shootCountTotal);
            ObscuredPrefs.SetFloat("SAVE_BALL_POS", _shooterManager.ballBack[0].transform.position.x);

            ObscuredPrefs.SetInt("SAVE_SCORE", score);
        }
    }

    public Transform[] loadBlockPos;
    private int loadPosNum;
    /// <summary>
    /// Restores what SaveGame wrote and re-enables shooting. Each saved entry takes the first
    /// inactive pooled object. An entry whose index is outside loadBlockPos is skipped without
    /// using that object, and an entry is dropped when its pool has no inactive object left.
    /// </summary>
    public void LoadGame()
    {
        // Only BounceOn sets this flag and nothing in this class clears it, so a bought bounce
        // line comes back on every load.
        if (ObscuredPrefs.GetBool("BOUNCE_ON", false))
        {
            ShooterLine.SetActive(true);
            bounceOnOffImage.SetActive(true);
        }

        _shooterManager.shootCountInt = ObscuredPrefs.GetInt("SHOOT_COUNT", 0);
        shootCount = _shooterManager.shootCountInt;
        // The saved x is combined with the fixed y of -2.8, and that point is copied to shootPos,
        // the manager and the shooter.
        _shooterManager.ballBack[0].transform.position = new Vector3(ObscuredPrefs.GetFloat("SAVE_BALL_POS"), -2.8f, 0);
        _shooterManager.shootPos = _shooterManager.ballBack[0].transform.position;
        _shooterManager.transform.position = _shooterManager.ballBack[0].transform.position;
        _shooterManager.shooter.position = _shooterManager.ballBack[0].transform.position;
        _shooterManager.shootCountTotal = ObscuredPrefs.GetInt("SAVE_BALL_COUNT", 10);
        _shooterManager.ShootCountSet();
        // A missing score defaults to 123, which shows as 0.
        score = ObscuredPrefs.GetInt("SAVE_SCORE", 123);

        revive = ObscuredPrefs.GetInt("REVIVE", 0);

        ScoreSet();
        itemUseButtonBox.SetActive(true);

        layOut.SetActive(true);
        top.SetActive(true);
        startGame = true;

        _shooterManager.ballBack[0].SetActive(true);
        _shooterManager.ballBack[1].SetActive(false);
        _uiManager.openWindow = 1;

        _shooterManager.ShootAbleSet(true);

        //block
        for (int i = 0; i < ObscuredPrefs.GetInt("SAVE_BLOCK_COUNT", 0); i++)
        {
            for (int j = 0; j < blockPool.Count; j++)
            {
                if (!blockPool[j].activeSelf)
                {
                    loadPosNum = ObscuredPrefs.GetInt("SAVE_BLOCK_POS_" + i.ToString(), 0);
                    if (loadPosNum < loadBlockPos.Length)
                    {
                        blockPool[j].transform.position = loadBlockPos[loadPosNum].position;
                        blockPool[j].SetActive(true);
                        blockControlPool[j].blockCount = ObscuredPrefs.GetInt("SAVE_BLOCK_NUM_" + i.ToString(), 0);
                        blockControlPool[j].CountSet();
                    }
                    break;
                }
            }
        }

        //item
        for (int i = 0; i < ObscuredPrefs.GetInt("SAVE_ITEM_COUNT", 0); i++)
        {
            for (int j = 0; j < itemPool.Count; j++)
            {
                if (!itemPool[j].activeSelf)
                {
                    loadPosNum = ObscuredPrefs.GetInt("SAVE_ITEM_POS_" + i.ToString(), 0);
                    if (loadPosNum < loadBlockPos.Length)
                    {
                        itemPool[j].transform.position = loadBlockPos[loadPosNum].position;
                        itemPool[j].SetActive(true);
                        itemControlPool[j].itemNum = ObscuredPrefs.GetInt("SAVE_ITEM_NUM_" + i.ToString(), 0);
                        itemControlPool[j].ItemSet();
                        itemControlPool[j].LaserColliderOn();
                    }
                    break;
                }
            }
        }

        for (int i = 0; i < ObscuredPrefs.GetInt("SAVE_XBLOCK_COUNT", 0); i++)
        {
            for (int j = 0; j < xBlockPool.Count; j++)
            {
                if (!xBlockPool[j].activeSelf)
                {
                    loadPosNum = ObscuredPrefs.GetInt("SAVE_XBLOCK_POS_" + i.ToString(), 0);
                    if (loadPosNum < loadBlockPos.Length)
                    {
                        xBlockPool[j].transform.position = loadBlockPos[loadPosNum].position;
                        xBlockPool[j].SetActive(true);
                        xBlockControlPool[j].xBlockNum = ObscuredPrefs.GetInt("SAVE_XBLOCK_NUM_" + i.ToString(), 0);
                        xBlockControlPool[j].XBlockSet();
                    }
                    break;
                }
            }
        }
    }


    public GameObject layOut;
    public GameObject top;

    public GameObject x2Image;

    /// <summary>
    /// Turning speed-up off restores time scale 0 if the pause window is open, so the game stays
    /// frozen under the pause screen, and 1 otherwise.
    /// </summary>
    public void Fast(bool OnOff)
    {
        if (OnOff)
        {
            x2Image.SetActive(true);
            Time.timeScale = 2f;
        }
        else
        {
            x2Image.SetActive(false);
            if (pauseWindow.activeSelf)
            {
                Time.timeScale = 0f;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }

    /// <summary>
    /// Acts only on active x-blocks whose xBlockNum is 1. The sound plays even when there are none.
    /// </summary>
    private void TriangleBlockRotate()
    {
        RotateSoundPlay();
        for (int i = 0; i < xBlockPool.Count; i++)
        {
            if (xBlockPool[i].activeSelf && xBlockControlPool[i].xBlockNum == 1)
            {
                xBlockControlPool[i].TriangleBlockRotate();
            }
        }
    }

    private void TriangleBlockRotateBack()
    {
        RotateSoundPlay();
        for (int i = 0; i < xBlockPool.Count; i++)
        {
            if (xBlockPool[i].activeSelf && xBlockControlPool[i].xBlockNum == 1)
            {
                xBlockControlPool[i].TriangleBlockRotateBack();
            }
        }
    }

    public GameObject pauseWindow;
    public int rotateBlock;
    public GameObject rotateBlockOnOffImage;
    public GameObject[] priceUpDownLabel;

    /// <summary>
    /// rotateAble and rotateDelay debounce the rotate toggle for 0.6 s.
    /// </summary>
    private bool rotateAble = true;
    private WaitForSeconds rotateDelay = new WaitForSeconds(0.6f);

    /// <summary>
    /// Any press accepted outside the 0.6 s debounce starts a new one, even when it only opens the
    /// shop. Turning on costs 20 shown coins and rotates type-1 x-blocks. Turning off rotates them
    /// back and refunds 20. priceUpDownLabel 0 is replayed on a purchase and 1 on a refund.
    /// </summary>
    public void RotateBlockSet()
    {
        if (rotateAble)
        {
            StartCoroutine("RotateDelayCoroutine");
            if (rotateBlock == 0)
            {
                if (coin - 123 >= 20)
                {
                    rotateBlock = 1;
                    rotateBlockOnOffImage.SetActive(true);
                    TriangleBlockRotate();
                    priceUpDownLabel[1].SetActive(false);
                    priceUpDownLabel[0].SetActive(false);
                    priceUpDownLabel[0].SetActive(true);
                    CoinUp(-20);
                }
                else
                {
                    _uiManager.IngameShopOpen();
                }
            }
            else
            {
                rotateBlock = 0;
                rotateBlockOnOffImage.SetActive(false);
                TriangleBlockRotateBack();
                priceUpDownLabel[0].SetActive(false);
                priceUpDownLabel[1].SetActive(false);
                priceUpDownLabel[1].SetActive(true);
                CoinUp(20);
            }
        }
    }

    private IEnumerator RotateDelayCoroutine()
    {
        rotateAble = false;
        yield return rotateDelay;
        rotateAble = true;
    }

    public int electric;
    public GameObject electricOnOffImage;
    public GameObject electricBallBack;

    /// <summary>
    /// Turning on costs 100 shown coins, opens the shop when the balance is short, and replays
    /// priceUpDownLabel 2. Turning off refunds 100 and replays label 3. There is no debounce. This
    /// toggles only the flag and images; ElectricBallOn is the method that calls ElectricOn on the
    /// balls.
    /// </summary>
    public void ElectricSet()
    {
        if (electricBall == 1)
        {
            if (coin - 123 >= 100)
            {
                electricBall = 2;
                electricOnOffImage.SetActive(true);
                electricBallBack.SetActive(true);
                ItemSoundPlay(3);
                priceUpDownLabel[3].SetActive(false);
                priceUpDownLabel[2].SetActive(false);
                priceUpDownLabel[2].SetActive(true);
                CoinUp(-100);
            }
            else
            {
                _uiManager.IngameShopOpen();
            }
        }
        else
        {
            electricBall = 1;
            electricOnOffImage.SetActive(false);
            electricBallBack.SetActive(false);
            priceUpDownLabel[2].SetActive(false);
            priceUpDownLabel[3].SetActive(false);
            priceUpDownLabel[3].SetActive(true);
            CoinUp(100);
        }
    }

    public int rageShoot;
    public GameObject rageShootLine;
    public GameObject rageShootOnOff;
    /// <summary>
    /// The same toggle pattern at 400 coins, using priceUpDownLabel 4 for a purchase and 5 for a
    /// refund.
    /// </summary>
    public void RageShootSet()
    {
        if (rageShoot == 0)
        {
            if (coin - 123 >= 400)
            {
                RageSoundPlay();
                rageShoot = 1;
                rageShootLine.SetActive(true);
                rageShootOnOff.SetActive(true);
                priceUpDownLabel[5].SetActive(false);
                priceUpDownLabel[4].SetActive(false);
                priceUpDownLabel[4].SetActive(true);
                CoinUp(-400);
            }
            else
            {
                _uiManager.IngameShopOpen();
            }
        }
        else
        {
            rageShoot = 0;
            rageShootLine.SetActive(false);
            rageShootOnOff.SetActive(false);
            priceUpDownLabel[4].SetActive(false);
            priceUpDownLabel[5].SetActive(false);
            priceUpDownLabel[5].SetActive(true);
            CoinUp(400);
        }

    }

    public GameObject ShooterLine;
    public GameObject bounceOnOffImage;
    /// <summary>
    /// A one-way purchase of 100 coins with no refund branch. The flag is saved so that LoadGame
    /// can restore the line.
    /// </summary>
    public void BounceOn()
    {
        if (coin - 123 >= 100)
        {
            ShooterLine.SetActive(true);
            bounceOnOffImage.SetActive(true);
            priceUpDownLabel[6].SetActive(false);
            priceUpDownLabel[6].SetActive(true);
            CoinUp(-100);
            ObscuredPrefs.SetBool("BOUNCE_ON", true);
        }
        else
        {
            _uiManager.IngameShopOpen();
        }
    }

    /// <summary>
    /// Refunds each toggle whose on-image is showing: 100 for electric, 20 for rotate, 400 for
    /// rage. It leaves the flags and images as they are. NextTurn and Reset hide them.
    /// </summary>
    public void CoinBack()
    {
        if (electricOnOffImage.activeSelf)
        {
            CoinUp(100);
        }
        if (rotateBlockOnOffImage.activeSelf)
        {
            CoinUp(20);
        }
        if (rageShootOnOff.activeSelf)
        {
            CoinUp(400);
        }
    }

    private WaitForSeconds buyCoinDelay = new WaitForSeconds(0.06f);

    /// <summary>
    /// Credits the amount over about 0.6 s. Outside the free-content panel it presses shop back
    /// button 2 if the game-over window is showing and button 1 otherwise, then plays the main
    /// collect effect. Inside that panel it replays the shop's own effect instead.
    /// </summary>
    public void BuyCoin(int coin)
    {
        StartCoroutine(BuyCoinCoroutine(coin));
        if (_uiManager.freeContent.activeSelf == false)
        {
            if (_uiManager.gameOverWindowGaui.gameObject.activeSelf)
            {
                _uiManager.shopBackButton[2].onClick.Invoke();
            }
            else
            {
                _uiManager.shopBackButton[1].onClick.Invoke();
            }
            CoinCollectEffectOn();
        }
        else
        {
            coinCollectEffect_Shop.SetActive(false);
            coinCollectEffect_Shop.SetActive(true);
        }
    }

    /// <summary>
    /// Makes ten CoinUp calls of coin / 10, 0.06 s apart. Integer division drops the remainder, so
    /// buying 125 credits 12 × 10 = 120.
    /// </summary>
    private IEnumerator BuyCoinCoroutine(int coin)
    {
        CoinSoundPlay();
        for (int i = 0; i < 10; i++)
        {
            CoinUp(coin / 10);
            yield return buyCoinDelay;
        }
    }

    public GameObject coinCollectEffect;
    public GameObject coinCollectEffect_Shop;

    public GameObject introBallButton;
    public GameObject introBallButtonHighlight;

    /// <summary>
    /// Charges 8 coins, the same threshold CoinUp uses to swap the intro-ball buttons. It then
    /// shows the price popup and runs Intro.
    /// </summary>
    public void IntroBall()
    {
        introBallPrice.SetActive(true);
        CoinUp(-8);
        Intro();
    }


    public GameObject introBallPrice;
    /// <summary>
    /// Calls IntroBall on every active ball and clears the intro counters on active blocks and
    /// items. After 2.2 s, IntroBallCoroutine removes all the balls and ends the turn. If
    /// FinishCheck reaches PlusBall first, PlusBall stops that pending coroutine.
    /// </summary>
    public void Intro()
    {
        _shooterManager.StopShoot();
        _shooterManager.ballBack[0].SetActive(true);
        _shooterManager.ballBack[1].SetActive(false);

        for (int i = 0; i < ballControlPool.Count; i++)
        {
            if (ballPool[i].activeSelf)
            {
                ballControlPool[i].IntroBall();
            }
        }

        for (int i = 0; i < blockControlPool.Count; i++)
        {
            if (blockPool[i].activeSelf)
            {
                blockControlPool[i].introBall = 0;
                blockControlPool[i].introLaser = 0;
            }
        }

        for (int i = 0; i < itemControlPool.Count; i++)
        {
            if (itemPool[i].activeSelf)
            {
                itemControlPool[i].introBall = 0;
            }
        }

        EffectFalse();

        StartCoroutine("IntroBallCoroutine");
    }

    private WaitForSeconds introBallDelay = new WaitForSeconds(2.2f);
    /// <summary>
    /// Deactivating the balls directly skips FinishCheck, so PlusBall is called here to carry the
    /// turn forward.
    /// </summary>
    private IEnumerator IntroBallCoroutine()
    {
        yield return introBallDelay;
        for (int i = 0; i < ballControlPool.Count; i++)
        {
            if (ballPool[i].activeSelf)
            {
                ballPool[i].SetActive(false);
            }
        }
        PlusBall();
    }
    public int bestScore;
    public Text bestScoreLabel;

    /// <summary>
    /// Runs in mode 0 only. The best score is stored with 123 added, so the default 123 shows as 0,
    /// and the higher score is saved before the label is built.
    /// </summary>
    public void BestScoreSet()
    {
        if (gameMode == 0)
        {
            bestScore = ObscuredPrefs.GetInt("BEST_SCORE", 123);
            if (score > bestScore)
            {
                bestScore = score;
                ObscuredPrefs.SetInt("BEST_SCORE", bestScore);
            }
            bestScoreLabel.text = _stringManager.best + " " + (bestScore - 123).ToString();
        }
    }

    private int blockCount;

    /// <summary>
    /// The loop breaks at the first active block, so blockCount only says whether any remain. If
    /// any do, the next blocks are made. If none do, the stage is cleared.
    /// </summary>
    public void StageClearCheck()
    {
        blockCount = 0;
        for (int i = 0; i < blockPool.Count; i++)
        {
            if (blockPool[i].activeSelf)
            {
                blockCount++;
                break;
            }
        }
        if (blockCount == 0)
        {
            StartCoroutine("StageClearCoroutine");
        }
        else
        {
            _blockMaker.MakeBlock();
        }
    }

    public GameObject[] gameOverRewardStarbox;
    public Text[] rewardStarCountLabel;
    public GameObject[] rewardStarButton;
    public GameObject[] rewardStarWaitButton;
    /// <summary>
    /// Two countdowns in seconds, one per reward button, saved under REWARD_STAR_COUNT_0 and
    /// REWARD_STAR_COUNT_1.
    /// </summary>
    private int[] rewardStarCount = new int[2];
    private int[] countMinute = new int[2];
    private int[] countsecond = new int[2];
    private DateTime currentDate;
    private DateTime oldDate;
    /// <summary>
    /// Starts countdown num, which must be 0 or 1, at 600 seconds (10:00) and saves it at once, so
    /// a restart during the wait keeps the value.
    /// </summary>
    public void RewardStar(int num)
    {
        rewardStarCount[num] = 600;
        ObscuredPrefs.SetInt("REWARD_STAR_COUNT_" + num.ToString(), rewardStarCount[num]);
    }
    private WaitForSeconds saveTimeDelay = new WaitForSeconds(0.8f);
    private WaitForSeconds countTimeDelay = new WaitForSeconds(0.5f);
    /// <summary>
    /// Alternates between the two reward timers, one tick per 0.5 s wait, so each counter drops
    /// once a second. Each tick decrements one counter, refreshes its buttons and label, and
    /// persists the value.
    /// </summary>
    private IEnumerator TimeCount()
    {
        while (true)
        {
            for (int i = 0; i < 2; i++)
            {
                yield return countTimeDelay;
                rewardStarCount[i]--;
                // The decrement comes before the check. A counter at 1 reaches 0 and still shows
                // the wait button, and only on the next tick does it drop to -1, clamp back to 0
                // and show the reward button.
                if (rewardStarCount[i] < 0)
                {
                    rewardStarCount[i] = 0;
                    rewardStarButton[i].SetActive(true);
                    rewardStarWaitButton[i].SetActive(false);
                }
                else
                {
                    rewardStarButton[i].SetActive(false);
                    rewardStarWaitButton[i].SetActive(true);
                }
                // For example, 125 seconds gives the label 2:05. Minutes wrap at 60, which the
                // 600-second maximum never reaches.
                countsecond[i] = (rewardStarCount[i] % 60);
                countMinute[i] = ((rewardStarCount[i] / 60) % 60);
                rewardStarCountLabel[i].text = countMinute[i].ToString() + ":" + countsecond[i].ToString("D2");
                ObscuredPrefs.SetInt("REWARD_STAR_COUNT_" + i.ToString(), rewardStarCount[i]);
            }
        }
    }

    /// <summary>
    /// Saves the current local time every 0.8 s as text from DateTime.ToBinary. CheckCountTime
    /// reads it back to find how long the app was away.
    /// </summary>
    private IEnumerator SaveNowTime()
    {
        while (true)
        {
            yield return saveTimeDelay;

            ObscuredPrefs.SetString("sysString", DateTime.Now.ToBinary().ToString());
        }
    }

    /// <summary>
    /// Subtracts the time since the last SaveNowTime write from both countdowns and saves the
    /// results. If the clock moved backwards, every component of the difference is zero or
    /// negative, no branch matches, and the counters stay as they were.
    /// </summary>
    private void CheckCountTime()
    {
        currentDate = DateTime.Now;


        oldDate = DateTime.FromBinary(Convert.ToInt64(ObscuredPrefs.GetString("sysString", "-8587216042098720441")));

        TimeSpan difference = currentDate.Subtract(oldDate);
        for (int i = 0; i < 2; i++)
        {
            rewardStarCount[i] = ObscuredPrefs.GetInt("REWARD_STAR_COUNT_" + i.ToString(), 0);
            // A positive Days or Hours component clears the countdown outright, since it never
            // exceeds 600 seconds. Otherwise the seconds away are subtracted, clamped at 0.
            if (difference.Days > 0 || difference.Hours > 0)
            {
                rewardStarCount[i] = 0;
            }
            else if (difference.Minutes > 0)
            {
                // For example, 4 min 10 s away takes 600 down to 600 - 250 = 350.
                rewardStarCount[i] = Math.Max(0, rewardStarCount[i] - (int)difference.TotalSeconds);
            }
            else if (difference.Seconds > 0)
            {
                rewardStarCount[i] = rewardStarCount[i] - difference.Seconds;

                if (rewardStarCount[i] < 0)
                {
                    rewardStarCount[i] = 0;
                }
            }
            ObscuredPrefs.SetInt("REWARD_STAR_COUNT_" + i.ToString(), rewardStarCount[i]);
        }
    }

    /// <summary>
    /// Unity calls this on both pause and resume, and both run the catch-up. On resume, the gap
    /// since the last timestamp write is the time spent away.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        CheckCountTime();
    }

    public Button reviveButton;

    /// <summary>
    /// Costs 50 shown coins. The revive button's click handlers run before the charge. A short
    /// balance opens the shop instead.
    /// </summary>
    public void ReviveWithCoin()
    {
        if (coin - 123 >= 50)
        {
            reviveButton.onClick.Invoke();
            CoinUp(-50);
        }
        else
        {
            _uiManager.IngameShopOpen();
        }
    }

    public Color[] trailMaterialColor;

    public GameObject[] starOn;
    public GameObject[] poof;

    private WaitForSeconds stageClearDelay0 = new WaitForSeconds(0.32f);
    private WaitForSeconds stageClearDelay1 = new WaitForSeconds(1f);
    private WaitForSeconds stageClearDelay2 = new WaitForSeconds(0.5f);

    public GameObject[] clearCoin;

    /// <summary>
    /// Rates the stage with the same strict thresholds as ScoreSet and keeps the higher of the old
    /// and new star counts for this stage. It then reveals the result. Time scale is set to 1 first
    /// so the WaitForSeconds steps run at normal speed whatever the speed-up state. Only stars
    /// above the earlier best pay 10 coins each, so replaying a stage for the same stars earns
    /// nothing.
    /// </summary>
    private IEnumerator StageClearCoroutine()
    {
        _googlePlayManager.ChallengeAchievementSet(_stageManager.stageNum);
        Time.timeScale = 1f;
        _shooterManager.StopShoot();
        _uiManager.openWindow = -1;

        if (score - 123 > _stageManager.StarCount[2])
        {
            starCount = 3;
        }
        else if (score - 123 > _stageManager.StarCount[1])
        {
            starCount = 2;
        }
        else if (score - 123 > _stageManager.StarCount[0])
        {
            starCount = 1;
        }
        else
        {
            starCount = 0;
        }
        beforeStarCount = ObscuredPrefs.GetInt("STAGE_STAR_" + _stageManager.stageNum.ToString(), 0);
        if (beforeStarCount < starCount)
        {
            ObscuredPrefs.SetInt("STAGE_STAR_" + _stageManager.stageNum.ToString(), starCount);
        }
        startGame = false;
        // CLEAR_STAGE is kept with the 123 offset, e.g. clearing stage 5 stores 129. It only
        // advances, and only up to 473, which unlocks all 350 stages. The bonus gift is therefore
        // given only when a stage first advances it.
        if (ObscuredPrefs.GetInt("CLEAR_STAGE", 124) < _stageManager.stageNum + 1 + 123 && _stageManager.stageNum + 1 + 123 <= 473)
        {
            ObscuredPrefs.SetInt("CLEAR_STAGE", _stageManager.stageNum + 1 + 123);
            if (_stageManager.stageNum == 8 || _stageManager.stageNum == 18)
            {
                BonusGift(_stageManager.stageNum);
            }
        }
        _stageManager.StageButtonSet();
        _uiManager.blackImage[0].SetActive(true);
        // clearCoin is indexed together with starOn, so it needs at least as many entries.
        for (int i = 0; i < starOn.Length; i++)
        {
            starOn[i].SetActive(false);
            clearCoin[i].SetActive(false);
        }
        // Stars earned on earlier runs appear at once. Only new stars are revealed one by one,
        // each with a sound, a coin sprite and a 0.32 s pause.
        for (int i = 0; i < beforeStarCount; i++)
        {
            starOn[i].SetActive(true);
        }
        yield return stageClearDelay0;

        clearTop.gameObject.SetActive(true);
        clearTop.MoveIn();

        yield return stageClearDelay1;

        for (int i = beforeStarCount; i < starCount; i++)
        {
            starOn[i].SetActive(true);
            StarSoundPlay();
            clearCoin[i].SetActive(true);
            CoinUp(10);
            yield return stageClearDelay0;
        }
        clearBottom.gameObject.SetActive(true);
        clearBottom.MoveIn();

        _uiManager.openWindow = 7;

    }

    public GAui clearTop;
    public GAui clearBottom;

    private int starCount;
    private int beforeStarCount;

    public GameObject bonusWindow;
    public Text giftCoin;

    /// <summary>
    /// Gives 100 coins for stage 8 and 200 for stage 18. The caller passes only those two values,
    /// so the window always opens with a label that matches the amount.
    /// </summary>
    private void BonusGift(int num)
    {
        if (num == 8)
        {
            giftCoin.text = "100";
            CoinUp(100);
        }
        else if (num == 18)
        {
            giftCoin.text = "200";
            CoinUp(200);
        }

        bonusWindow.SetActive(true);
    }

    public GameObject[] gameHideWindow;
    private WaitForSeconds windowHideDelay = new WaitForSeconds(0.5f);
    /// <summary>
    /// Waits 0.5 s, then closes every window listed in gameHideWindow.
    /// </summary>
    private IEnumerator WindowHide()
    {
        yield return windowHideDelay;
        for (int i = 0; i < gameHideWindow.Length; i++)
        {
            gameHideWindow[i].SetActive(false);
        }
    }

    public AudioClip[] doReMiSound;
    public AudioClip rotateSound;
    public AudioClip ballPlusSound;
    public AudioClip blockDownSound;
    public AudioClip explodeSound;
    public AudioClip[] itemSound;
    public AudioClip landSound;
    public AudioClip introSound;
    public AudioClip gameOverSound;
    public AudioClip reviveSound;
    public AudioClip clickSound;
    public AudioClip warningSound;
    public AudioClip starSound;
    public AudioClip windowSound;
    public AudioClip closeSound;
    public AudioClip poofSound;
    public AudioClip coinSound;
    public AudioClip rageSound;

    public AudioSource _audioSource;
    public AudioSource BlockAudioSource;

    /// <summary>
    /// Uses its own source, so the Stop before each note cuts only the previous note and not the
    /// sounds playing on _audioSource.
    /// </summary>
    public void DoReMiSoundPlay(int num)
    {
        BlockAudioSource.Stop();
        BlockAudioSource.PlayOneShot(doReMiSound[num]);

    }

    public void RotateSoundPlay()
    {
        _audioSource.PlayOneShot(rotateSound);
    }

    public void BallPlusSoundPlay()
    {
        _audioSource.PlayOneShot(ballPlusSound);
    }

    public void BlockDownSoundPlay()
    {
        _audioSource.PlayOneShot(blockDownSound);
    }

    public void ExplodeSoundPlay()
    {
        _audioSource.PlayOneShot(explodeSound);
    }

    /// <summary>
    /// ElectricSet plays index 3, so itemSound needs at least four clips.
    /// </summary>
    public void ItemSoundPlay(int num)
    {
        _audioSource.PlayOneShot(itemSound[num]);
    }

    public void LandSoundPlay()
    {
        _audioSource.PlayOneShot(landSound);
    }

    public void IntroSoundPlay()
    {
        _audioSource.PlayOneShot(introSound);
    }

    public void GameOverSoundPlay()
    {
        _audioSource.PlayOneShot(gameOverSound);
    }

    public void ReviveSoundPlay()
    {
        _audioSource.PlayOneShot(reviveSound);
    }

    public void ClickSoundPlay()
    {
        _audioSource.PlayOneShot(clickSound);
    }

    public void WarningSoundPlay()
    {
        _audioSource.PlayOneShot(warningSound);
    }

    public void StarSoundPlay()
    {
        _audioSource.PlayOneShot(starSound);
    }

    public void WindowSoundPlay()
    {
        _audioSource.PlayOneShot(windowSound);
    }

    public void CloseSoundPlay()
    {
        _audioSource.PlayOneShot(closeSound);
    }

    public void PoofSoundPlay()
    {
        _audioSource.PlayOneShot(poofSound);
    }

    public void CoinSoundPlay()
    {
        _audioSource.PlayOneShot(coinSound);
    }

    public void RageSoundPlay()
    {
        _audioSource.PlayOneShot(rageSound);
    }

    public InputField ballSpeedInput;
    /// <summary>
    /// Parses the input as a float and writes it to speed on every pooled ball, looking up
    /// BallControl with GetComponent instead of using ballControlPool.
    /// </summary>
    public void BallSpeedSetTest()
    {
        for (int i = 0; i < ballPool.Count; i++)
        {
            ballPool[i].GetComponent<BallControl>().speed = float.Parse(ballSpeedInput.text);
        }
    }
    public InputField ballRateInput;
    /// <summary>
    /// The input is read in hundredths of a second, so 5 gives a 0.05 s delay between shots.
    /// </summary>
    public void BallRateSetTest()
    {
        _shooterManager.shootDelay = new WaitForSeconds(float.Parse(ballRateInput.text) * 0.01f);
    }
}
