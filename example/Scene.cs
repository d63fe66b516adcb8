// The host's part of the game's one scene: it builds the objects that the scene would hold (one per
// manager script, the prefab templates, the layout, and a blank placeholder for every other field
// that the scripts leave to the scene), wires the buttons that the scripts invoke, and then wakes
// them all, as loading the scene does.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Load creates and builds the scene. Its fields give the host one reference to each manager
/// script.
/// </summary>
public class Scene
{
    public GameManager gameManager;
    public UIManager uiManager;
    public ShooterManager shooterManager;
    public BlockMaker blockMaker;
    public StageManager stageManager;
    public ADSManager adsManager;
    public TORVONO.FlurryManager flurryManager;
    public AppsFlyerManager appsFlyerManager;
    public StringManager stringManager;
    public GooglePlayManager googlePlayManager;
    public UniShare uniShare;

    /// <summary>
    /// The array lengths the scene gives; every other array has 2 entries.
    /// </summary>
    private static readonly Dictionary<string, int> lengths = new Dictionary<string, int>
    {
        { "GameManager.doReMiSound", 22 }, { "GameManager.itemSound", 5 }, { "GameManager.priceUpDownLabel", 7 },
        { "GameManager.starGaugeStar", 3 }, { "GameManager.starGaugeStarOn", 3 }, { "GameManager.starOn", 3 },
        { "GameManager.clearCoin", 3 }, { "ShooterManager.shootGide", 3 }, { "ShooterManager.line", 3 },
        { "ShooterManager.lineEffect", 3 }, { "StageManager.stageNumLabel", 350 }, { "StageManager.stageNumLabelOutLine", 350 },
        { "StageManager.stageLock", 350 }, { "StageManager.stageLabel", 350 }, { "StageManager.stageStartButton", 350 },
        { "StageManager.stageStarImage", 1050 }, { "StageManager.stageStarImageTransform", 1050 }, { "StageManager.stageBox", 14 },
        { "StageManager.stageMoveBoxToggle", 14 }, { "StageManager.previewBlock", 8 }, { "StageManager.previewSprite", 5 },
        { "StageManager.stageTutorialContents", 5 }, { "StageManager.StarCount", 3 }, { "StageManager.stageLevelLabel", 3 },
        { "StringManager.neonString", 39 }, { "StringManager.priceLabel", 6 }, { "StringManager.font", 4 },
        { "StringManager.languageLabel", 4 }, { "StringManager.languageLabelBox", 4 }, { "StringManager.facebookButton", 4 },
        { "UIManager.shopBackButton", 3 }, { "UIManager.soundOnOff", 4 }, { "BlockControl.neonOffSprite", 5 },
        { "BlockControl.blockColor", 5 }, { "BlockControl.blockOffColor", 5 }, { "BlockControl.blockNeonColor", 5 },
        { "ItemControl.itemSprite", 5 }, { "ItemControl.glowColor", 5 }
    };

    /// <summary>
    /// Only the manager objects and Layout are roots. Prefab templates are left out, so Load never
    /// activates them.
    /// </summary>
    private List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Every script added through Script&lt;T&gt;, in the order added. Build fills each one in its
    /// Fill loop.
    /// </summary>
    private List<MonoBehaviour> scripts = new List<MonoBehaviour>();
    /// <summary>
    /// Keyed by exact type. Blank looks fields up here so that any field typed as a manager gets
    /// the one instance instead of a placeholder.
    /// </summary>
    private Dictionary<Type, MonoBehaviour> managers = new Dictionary<Type, MonoBehaviour>();

    /// <summary>
    /// Builds the scene under inactive roots, then activates them, so that every Awake and OnEnable
    /// runs before any Start.
    /// </summary>
    public static Scene Load()
    {
        Scene scene = new Scene();
        scene.Build();
        // Roots are activated in the order they were added: the eleven managers in Build's order,
        // then Layout.
        for (int i = 0; i < scene.roots.Count; i++)
        {
            scene.roots[i].SetActive(true);
        }
        return scene;
    }

    private void Build()
    {
        // The managers come first so that the managers table is complete before any Fill or Blank
        // call that needs to find them.
        gameManager = Manager<GameManager>("GameManager");
        gameManager.gameObject.tag = "GameManager";
        uiManager = Manager<UIManager>("UIManager");
        shooterManager = Manager<ShooterManager>("ShooterManager");
        blockMaker = Manager<BlockMaker>("BlockMaker");
        stageManager = Manager<StageManager>("StageManager");
        adsManager = Manager<ADSManager>("ADSManager");
        flurryManager = Manager<TORVONO.FlurryManager>("FlurryManager");
        appsFlyerManager = Manager<AppsFlyerManager>("AppsFlyerManager");
        stringManager = Manager<StringManager>("StringManager");
        googlePlayManager = Manager<GooglePlayManager>("GooglePlayManager");
        uniShare = Manager<UniShare>("UniShare");

        // Layout and prefabs are built before Fill runs, so the fields they assign are already set
        // and Fill leaves them alone.
        BuildLayout();
        BuildPrefabs();

        // The values the scene sets: score and coins are kept 123 over what they show.
        gameManager.score = 123;
        shooterManager.shootCountTotal = 8;
        flurryManager.androidID = "FLURRY_ANDROID_KEY";
        flurryManager.iosID = "FLURRY_IOS_KEY";
        googlePlayManager.leaderboardID = "LEADERBOARD_ID";
        // IDs pair with thresholds by index. A score of 500 unlocks entries 0 and 1, since 500
        // reaches both 100 and 500 but not 1000.
        googlePlayManager.endlessAchievementID = new string[] { "ACHIEVEMENT_ENDLESS_100", "ACHIEVEMENT_ENDLESS_500", "ACHIEVEMENT_ENDLESS_1000" };
        googlePlayManager.endlessAchievementScore = new int[] { 100, 500, 1000 };
        googlePlayManager.challengeAchievementID = new string[] { "ACHIEVEMENT_STAGE_10", "ACHIEVEMENT_STAGE_50", "ACHIEVEMENT_STAGE_100" };
        googlePlayManager.challengeAchievementStage = new int[] { 10, 50, 100 };
        // Six prices per region, the same count as the six StringManager.priceLabel entries in the
        // lengths table.
        stringManager.usPrice = new string[] { "$0.99", "$4.99", "$9.99", "$19.99", "$49.99", "$99.99" };
        stringManager.cnPrice = new string[] { "¥6", "¥30", "¥68", "¥128", "¥328", "¥648" };

        // One object where two scripts name one thing.
        Button reviveButton = (Button)Blank(typeof(Button), "reviveButton", uiManager.transform);
        gameManager.reviveButton = reviveButton;
        uiManager.reviveButton = reviveButton.gameObject;
        uiManager.pauseButton = (Button)Blank(typeof(Button), "pauseButton", uiManager.transform);
        stageManager.pauseButton = uiManager.pauseButton.gameObject;
        shooterManager.firstTouchTutorial = (GameObject)Blank(typeof(GameObject), "firstTouchTutorial", shooterManager.transform);
        stageManager.firstTouchTutorial = shooterManager.firstTouchTutorial;

        // At this point the list holds the managers and every prefab script, so placeholders for
        // prefab fields are created under the prefab objects.
        for (int i = 0; i < scripts.Count; i++)
        {
            Fill(scripts[i]);
        }

        // Scripts placed on the objects they act on.
        DelayOn delayOn = Script<DelayOn>(uiManager.gameOverWindowGaui.gameObject);
        delayOn.delayTime = 1f;
        Fill(delayOn);
        TutorialBlock tutorialBlock = Script<TutorialBlock>(Add("TutorialBlock", uiManager.firstTutorialGaui.transform, 0f, 0f, true));
        tutorialBlock.startCount = 10;
        Fill(tutorialBlock);

        // Wired last, because most of these buttons and windows are placeholders that Fill has
        // only just created.
        WireButtons();
    }

    private void BuildLayout()
    {
        // The root starts inactive, so the walls and markers under it wake only when Load
        // activates it.
        GameObject layout = Add("Layout", null, 0f, 0f, false);
        roots.Add(layout);
        // Together the four walls frame the play area: x from -2.64 to 2.64 and y from -3 to 3.66.
        Add("LayOut_Down", layout.transform, 0f, -3f, true, "LayOut_Down", 12).AddComponent<BoxCollider2D>();
        Add("LayOut_Up", layout.transform, 0f, 3.66f, true, "LayOut_Up", 12).AddComponent<BoxCollider2D>();
        Add("LayOut_Left", layout.transform, -2.64f, 0f, true, "Untagged", 12).AddComponent<BoxCollider2D>();
        Add("LayOut_Right", layout.transform, 2.64f, 0f, true, "Untagged", 12).AddComponent<BoxCollider2D>();
        Add("CoinCollecter", layout.transform, -1.9f, 4.3f, true, "CoinCollecter", 0).AddComponent<BoxCollider2D>().isTrigger = true;

        // The base line: shooter, ShooterManager and the return marker at (0, -2.8).
        shooterManager.transform.position = new Vector2(0f, -2.8f);
        shooterManager.shooter = Add("shooter", layout.transform, 0f, -2.8f, false).transform;
        shooterManager.ballBack = new GameObject[] { Add("ballBack0", layout.transform, 0f, -2.8f, true), Add("ballBack1", layout.transform, 0f, -2.8f, false) };
        // The collider is disabled, so Program.Contact refuses contacts with BallBack until a
        // script turns it on.
        shooterManager.ballBackCollider = Add("BallBack", shooterManager.ballBack[0].transform, 0f, -2.8f, true, "BallBack", 0).AddComponent<CircleCollider2D>();
        shooterManager.ballBackCollider.enabled = false;
        shooterManager.rageShootDirection = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            shooterManager.rageShootDirection[i] = Add("rageShootDirection" + i, shooterManager.transform, 0f, -2.8f, false).transform;
            // The angles are -15°, 0° and +15° for i = 0, 1 and 2, a fan centred on straight
            // ahead.
            shooterManager.rageShootDirection[i].localEulerAngles = Vector3.forward * (15f * i - 15f);
        }

        // The grid: 8 cells 0.66 apart; endless rows are made at y 3.99, one row above the top row (3.33)
        // where a stage starts, and a saved board has the 10 rows from 3.33 down to the floor.
        gameManager.objectBox = Add("objectBox", gameManager.transform, 0f, 0f, true).transform;
        gameManager.ballBox = Add("ballBox", gameManager.objectBox, 0f, 0f, true).transform;
        gameManager.blockBox = Add("blockBox", gameManager.objectBox, 0f, 0f, true).transform;
        gameManager.effectBox = Add("effectBox", gameManager.objectBox, 0f, 0f, true).transform;
        blockMaker.objectBox = gameManager.objectBox;
        blockMaker.blockBox = gameManager.blockBox;
        blockMaker.blockBoxMove = Add("blockBoxMove", gameManager.transform, 0f, 0f, false).transform;
        // The mover starts inactive, and its RowDropAnimation only updates while a script has it
        // active.
        blockMaker.blockBoxMove.gameObject.AddComponent<RowDropAnimation>();
        blockMaker.makePos = new Transform[8];
        stageManager.blockMakePos = new Transform[8];
        gameManager.loadBlockPos = new Transform[80];
        for (int c = 0; c < 8; c++)
        {
            // The cell x positions are -2.31 + 0.66 * c, running from -2.31 at c = 0 to 2.31 at c
            // = 7.
            blockMaker.makePos[c] = Add("makePos" + c, blockMaker.transform, -2.31f + 0.66f * c, 3.99f, false).transform;
            stageManager.blockMakePos[c] = Add("blockMakePos" + c, stageManager.transform, -2.31f + 0.66f * c, 3.33f, false).transform;
            for (int r = 0; r < 10; r++)
            {
                // Index c + 8r. For example, c = 3 and r = 2 is index 19 at (-0.33, 2.01). The
                // lowest row, r = 9, sits at -2.61, just above the floor at -3.
                gameManager.loadBlockPos[c + 8 * r] = Add("loadBlockPos" + (c + 8 * r), gameManager.transform, -2.31f + 0.66f * c, 3.33f - 0.66f * r, false).transform;
            }
        }
    }

    /// <summary>
    /// The prefab templates, kept inactive, with the tags, layers, components and children that
    /// their scripts look up.
    /// </summary>
    private void BuildPrefabs()
    {
        // Each template is an inactive root outside roots, so it stays asleep for the whole run.
        GameObject ball = Add("Ball", null, 0f, 0f, false, "Ball", 0);
        BallControl ballControl = Script<BallControl>(ball);
        ballControl._rigidbody = ball.AddComponent<Rigidbody2D>();
        ballControl._circleCollider = ball.AddComponent<CircleCollider2D>();
        ballControl.speed = 10f;
        // Both child triggers start inactive under the ball and carry their own tags, so contacts
        // can tell them apart.
        ballControl.blockOnBall = Trigger(Add("blockOnBall", ball.transform, 0f, 0f, false, "BlockOnBall", 0));
        ballControl.blockOffBall = Trigger(Add("blockOffBall", ball.transform, 0f, 0f, false, "BlockOffBall", 0));
        gameManager.ballPrefab = ball;

        GameObject block = Add("Block", null, 0f, 0f, false, "Block", 14);
        // The block is on layer 14, the same layer as the X block shapes below.
        Script<BlockControl>(block)._boxCollider = block.AddComponent<BoxCollider2D>();
        gameManager.blockPrefab = block;
        gameManager.emptyBlockPrefab = Add("EmptyBlock", null, 0f, 0f, false);

        GameObject xBlock = Add("XBlock", null, 0f, 0f, false);
        XBlockControl xBlockControl = Script<XBlockControl>(xBlock);
        xBlockControl._animator = xBlock.AddComponent<Animator>();
        xBlockControl.xBlockShape = new GameObject[2];
        xBlockControl._spriteRenderer = new SpriteRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            xBlockControl.xBlockShape[i] = Add("xBlockShape" + i, xBlock.transform, 0f, 0f, false, "Untagged", 14);
            xBlockControl._spriteRenderer[i] = xBlockControl.xBlockShape[i].AddComponent<SpriteRenderer>();
            xBlockControl.xBlockShape[i].AddComponent<BoxCollider2D>();
            // Each shape links back to its XBlockControl, so a hit on either shape reaches the
            // same controller.
            Script<XBlockCollision>(xBlockControl.xBlockShape[i])._xBlockControl = xBlockControl;
        }
        gameManager.xBlockPrefab = xBlock;

        GameObject plusBall = Add("PlusBall", null, 0f, 0f, false);
        Script<PlusBallControl>(plusBall)._rigidbody = plusBall.AddComponent<Rigidbody2D>();
        Trigger(plusBall);
        gameManager.plusBallPrifab = plusBall;

        GameObject item = Add("Item", null, 0f, 0f, false);
        ItemControl itemControl = Script<ItemControl>(item);
        itemControl._animator = item.AddComponent<Animator>();
        Trigger(item);
        itemControl.laserCollider = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            itemControl.laserCollider[i] = Add("laserCollider" + i, item.transform, 0f, 0f, false);
            itemControl.laserCollider[i].AddComponent<BoxCollider2D>().isTrigger = true;
            // Each laser collider links back to its ItemControl in the same way.
            Script<LaserControl>(itemControl.laserCollider[i])._itemControl = itemControl;
        }
        gameManager.itemPrifab = item;

        gameManager.blockEffectPrefab = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            gameManager.blockEffectPrefab[i] = Effect("BlockEffect" + i, "Untagged");
        }
        // The bomb effect is the only effect tagged Explode and the only one given a trigger
        // collider. Its light child is active but only runs once the effect itself is.
        gameManager.bombEffectPrefab = Trigger(Effect("BombEffect", "Explode"));
        GameObject light = Add("light", gameManager.bombEffectPrefab.transform, 0f, 0f, true);
        light.AddComponent<Light>();
        Script<lightScript>(light);
        gameManager.bonusScoreEffectPrefab = Effect("BonusScoreEffect", "Untagged");
        Add("label", gameManager.bonusScoreEffectPrefab.transform, 0f, 0f, true).AddComponent<Text>();

        gameManager.ballWallEffectPrefab = Trigger(Add("BallWallEffect", null, 0f, 0f, false));
        Script<BallWallEffectControl>(gameManager.ballWallEffectPrefab);
        // Coin gets a tag and a trigger but no script. IntroCoin gets CoinControl and a
        // Rigidbody2D.
        gameManager.coinPrefab = Trigger(Add("Coin", null, 0f, 0f, false, "Coin", 0));
        gameManager.introCoinPrefab = Trigger(Add("IntroCoin", null, 0f, 0f, false));
        Script<CoinControl>(gameManager.introCoinPrefab)._rigidbody = gameManager.introCoinPrefab.AddComponent<Rigidbody2D>();
    }

    /// <summary>
    /// The listeners the scene gives the buttons that the scripts invoke: each hides its window and
    /// tells UIManager which window is on top again.
    /// </summary>
    private void WireButtons()
    {
        // The steps run in this order: hide the game-over window and the first black image,
        // revive, then tell UIManager that window 1 is on top.
        gameManager.reviveButton.onClick.AddListener(() =>
        {
            uiManager.gameOverWindowGaui.MoveOut();
            uiManager.blackImage[0].SetActive(false);
            blockMaker.Revive();
            uiManager.OpenWindowSet(1);
        });
        stageManager.stageModeStartButton.onClick.AddListener(() => gameManager.GameModeSet(1));
        uiManager.pauseButton.onClick.AddListener(() =>
        {
            gameManager.pauseWindow.SetActive(true);
            uiManager.Pause();
            gameManager.PauseSave();
            uiManager.OpenWindowSet(2);
        });
        uiManager.pauseWindowCloseButton.onClick.AddListener(() =>
        {
            gameManager.pauseWindow.SetActive(false);
            uiManager.TimeScaleReset();
            uiManager.OpenWindowSet(1);
        });
        Back(uiManager.gameOverHomeButton, uiManager.gameOverWindowGaui.gameObject, 0);
        Back(uiManager.quitBackButton, uiManager.quitWindow, 0);
        Back(uiManager.stageWindowBackButton, stageManager.stageWindow.gameObject, 0);
        Back(uiManager.optionBackButton, null, 0);
        Back(uiManager.clearHomeButton, gameManager.clearTop.gameObject, 0);
        // A second listener on the same button, added after Back's, so clearTop is hidden and
        // window 0 is set before clearBottom moves out.
        uiManager.clearHomeButton.onClick.AddListener(() => gameManager.clearBottom.MoveOut());
        Back(uiManager.shopBackButton[0], uiManager.shopWindow.gameObject, 0);
        Back(uiManager.shopBackButton[1], uiManager.shopWindow.gameObject, 1);
        Back(uiManager.shopBackButton[2], uiManager.shopWindow.gameObject, 3);
        // Only shop back buttons 1 and 2 also hide blackImage[1]. Button 0 leaves it as it is.
        for (int i = 1; i < 3; i++)
        {
            uiManager.shopBackButton[i].onClick.AddListener(() => uiManager.blackImage[1].SetActive(false));
        }
        Back(uiManager.tutorialBackButton, uiManager.firstTutorialGaui.gameObject, 0);
        uiManager.rateBackButton.onClick.AddListener(() =>
        {
            uiManager.rateWindow.MoveOut();
            uiManager.RateWindowBack();
        });
        uiManager.dailyRewardBackButton.onClick.AddListener(() =>
        {
            uiManager.dailyRewardWindow.MoveOut();
            uiManager.DailyRewardWindowBack();
        });
        // With no window to hide, this only tells UIManager that window 6 is on top again.
        Back(uiManager.languageBackButton, null, 6);
        Back(uiManager.stageTutorialBackButton, stageManager.stageTutorialWindow, 1);
    }

    private void Back(Button button, GameObject window, int windowUnder)
    {
        // The lambda captures window and windowUnder, so each button keeps the values given in its
        // own Back call.
        button.onClick.AddListener(() =>
        {
            if (window != null)
            {
                window.SetActive(false);
            }
            uiManager.OpenWindowSet(windowUnder);
        });
    }

    private T Manager<T>(string name) where T : MonoBehaviour
    {
        // Each manager sits on its own inactive root, named for the script, and waits for Load.
        T manager = Script<T>(Add(name, null, 0f, 0f, false));
        roots.Add(manager.gameObject);
        // A second manager of the same type would replace the first in this table.
        managers[typeof(T)] = manager;
        return manager;
    }

    private T Script<T>(GameObject owner) where T : MonoBehaviour
    {
        // Every script added here joins scripts. The two added after the Fill loop are therefore
        // filled explicitly.
        T script = owner.AddComponent<T>();
        scripts.Add(script);
        return script;
    }

    private static GameObject Add(string name, Transform parent, float x, float y, bool active, string tag = "Untagged", int layer = 0)
    {
        GameObject added = new GameObject(name);
        added.tag = tag;
        added.layer = layer;
        // The active flag is set before parenting, so a new object under an active parent does not
        // wake early.
        added.SetActive(active);
        added.transform.SetParent(parent);
        // Set after parenting and through transform.position, so x and y are world coordinates
        // whatever the parent is.
        added.transform.position = new Vector2(x, y);
        return added;
    }

    private static GameObject Trigger(GameObject owner)
    {
        // Returns the same object so that a call can wrap Add and be assigned directly.
        owner.AddComponent<CircleCollider2D>().isTrigger = true;
        return owner;
    }

    private GameObject Effect(string name, string tag)
    {
        GameObject effect = Add(name, null, 0f, 0f, false, tag, 0);
        // Every effect template carries an EffectManager with 0.5 left in _leftTime.
        Script<EffectManager>(effect)._leftTime = 0.5f;
        return effect;
    }

    /// <summary>
    /// Gives every still-empty public field of the script the manager of its type or a blank
    /// placeholder; an array gets its length from the table, then a placeholder per empty entry.
    /// </summary>
    private void Fill(MonoBehaviour script)
    {
        // Only public instance fields are filled. Non-public fields keep whatever they held.
        FieldInfo[] fields = script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
        for (int i = 0; i < fields.Length; i++)
        {
            Type type = fields[i].FieldType;
            if (type.IsArray)
            {
                Array array = (Array)fields[i].GetValue(script);
                if (array == null)
                {
                    int length;
                    // The key is "TypeName.field". For example, StageManager.stageStarImage gets
                    // 1050 entries, and a field not in the table gets 2. An array that is already
                    // set, such as rageShootDirection, keeps its length.
                    array = Array.CreateInstance(type.GetElementType(), lengths.TryGetValue(script.GetType().Name + "." + fields[i].Name, out length) ? length : 2);
                    fields[i].SetValue(script, array);
                }
                for (int j = 0; j < array.Length; j++)
                {
                    // Entries of value-type arrays such as int[] are boxed and never null, so they
                    // keep their zeros.
                    if (array.GetValue(j) == null)
                    {
                        // Placeholders are named after the field plus the index, for example
                        // stageStarImage0 up to stageStarImage1049, all under the script's object.
                        array.SetValue(Blank(type.GetElementType(), fields[i].Name + j, script.transform), j);
                    }
                }
            }
            else if (fields[i].GetValue(script) == null)
            {
                fields[i].SetValue(script, Blank(type, fields[i].Name, script.transform));
            }
        }
    }

    /// <summary>
    /// The manager of that type, or a new inactive object named after the field under its owner
    /// carrying the field's component, or a blank asset; null for anything else.
    /// </summary>
    private object Blank(Type type, string name, Transform owner)
    {
        MonoBehaviour manager;
        if (managers.TryGetValue(type, out manager))
        {
            return manager;
        }
        // Each placeholder object is inactive and sits under the owner, so it does not wake with
        // the scene.
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            GameObject blank = Add(name, owner, 0f, 0f, false);
            if (type == typeof(GameObject))
            {
                return blank;
            }
            // Transform is taken from the new object rather than added, because every GameObject
            // already has one.
            return type == typeof(Transform) ? blank.transform : blank.AddComponent(type);
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            // Other engine objects are made with their parameterless constructor and named after
            // the field.
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        // Strings and plain classes get null, so a string field with no scene value stays null.
        return null;
    }
}

/// <summary>
/// The host's part of the scene's row-drop animation on BlockMaker.blockBoxMove: while the mover is
/// active it slides down one row (0.66) within the 0.6 s that MakeBlockCoroutine waits.
/// </summary>
public class RowDropAnimation : MonoBehaviour
{
    void Update()
    {
        float y = transform.localPosition.y - 1.2f * Time.deltaTime;
        // At 1.2 per second, the mover goes from 0 to the -0.66 clamp in 0.55 s, inside the 0.6 s
        // wait. Building the position from Vector2.up also holds x at 0.
        transform.localPosition = Vector2.up * (y < -0.66f ? -0.66f : y);
    }
}
