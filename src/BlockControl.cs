/*
 * Runs one numbered block. In mode 0, OnEnable rolls its count and color. The count then falls
 * while balls and lasers stay inside its trigger, updating the label and fill gauge and briefly
 * showing a lit state. When the count drops below 1 the block explodes into pooled effects.
 * introBall and introLaser track what is currently inside; IntroBallCheck restarts
 * BlockOnCoroutine, which applies NeonOnNum once per shooter delay while anything remains. Explode
 * takes effects and a score label from GameManager's static pools, then deactivates the block for
 * reuse.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BlockControl : MonoBehaviour {
    public GameObject blockOn;
    public Sprite[] neonOffSprite;

    public SpriteRenderer _spriteRenderer;

    public Image gauge;
    public Text countLabel;

    private GameManager _gameManager;
    private ShooterManager _shooterManager;

    public SpriteRenderer glowSpriteRenderer;

    Vector2 waterLinePos = new Vector2(0, 0.2825f);

    public BoxCollider2D _boxCollider;

    public Color[] blockColor;
    public Color[] blockOffColor;
    public Color[] blockNeonColor;
    /// <summary>
    /// Index into the color arrays and neonOffSprite; OnEnable in mode 0 rolls 0 to 4, so each of
    /// those arrays needs at least five entries.
    /// </summary>
    public int blockNum;
    public int blockCount;
    /// <summary>
    /// Set by CountSet to the count at spawn; the gauge shows blockCount divided by this.
    /// </summary>
    public int maxCount;
    public float blockGauge;

    /// <summary>
    /// Balls and lasers currently overlapping the block; each decrement is guarded, so neither goes
    /// below zero.
    /// </summary>
    public int introBall;
    public int introLaser;

    WaitForSeconds neonOnDelay = new WaitForSeconds(0.2f);

    public GameObject spark;

    void Awake()
    {
        _gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        _shooterManager = _gameManager._shooterManager;
    }

    void OnEnable()
    {

        spark.SetActive(false);
        countLabel.color = Color.white;

        // Blocks at or above y 3.5 stay non-colliding; BlockMaker's BlockColliderOn applies the
        // same rule after each row move.
        if (transform.position.y < 3.5f)
        {
            _boxCollider.enabled = true;
        }
        else
        {
            _boxCollider.enabled = false;
        }
        introBall = 0;
        introLaser = 0;

        // Only mode 0 rolls count and color here; in other modes the values already on the
        // component are kept.
        if(_gameManager.gameMode == 0)
        {
            // Two rolls in five double the count once shootCount reaches 3: at shootCount 4 the
            // base is 16 + 12 = 28, doubled 56; below 3 the base is used either way.
            int randomInt = Random.Range(0, 5);
            if (randomInt == 0 || randomInt == 1)
            {
                blockCount = (16 + _gameManager.shootCount * 3) * 2;
                if (_gameManager.shootCount < 3)
                {
                    blockCount = 16 + _gameManager.shootCount * 3;
                }
            }
            else
            {
                blockCount = 16 + _gameManager.shootCount * 3;
            }
            blockNum = Random.Range(0, 5);
        }

        // Must follow the count roll, since CountSet copies blockCount into maxCount.
        CountSet();
        blockGauge = 1;
        gauge.fillAmount = 1;
        blockOn.SetActive(false);
        ColorSet();
    }
    public void ColorSet()
    {
        gauge.color = blockOffColor[blockNum];
        _spriteRenderer.sprite = neonOffSprite[blockNum];
        glowSpriteRenderer.color = blockNeonColor[blockNum];
    }

    public void CountSet()
    {
        countLabel.text = blockCount.ToString();
        maxCount = blockCount;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.tag == "BlockOnBall")
        {
            // 블럭 끼임 체크를 위한 변수
            introBall++;
            IntroBallCheck();

        }
        else if(coll.tag == "BlockOffBall")
        {
            if(introBall > 0)
            {
                // 블럭 끼임 체크를 위한 변수
                introBall--;
                IntroBallCheck();
            }
        }
        else if (coll.tag == "LayOut_Down")
        {
            // Clearing startGame first means only the first block to reach the bottom trigger
            // calls GameOver.
            if (_gameManager.startGame)
            {
                _gameManager.startGame = false;
                _gameManager._uiManager.GameOver();
            }
        }
        else if (coll.tag == "Explode")
        {
            Explode();
        }
    }

    // 블럭 카운트 끼임 보정 체크 함수
    void IntroBallCheck()
    {

        if (introBall > 0 || introLaser > 0)
        {
            // Restarting makes the coroutine apply a hit at once instead of waiting out the
            // current delay.
            StopCoroutine("BlockOnCoroutine");
            StartCoroutine("BlockOnCoroutine");
        }
    }

    IEnumerator BlockOnCoroutine()
    {
        while(introBall > 0 || introLaser > 0)
        {
            NeonOnNum(introBall, introLaser);
            yield return _shooterManager.shootDelay;
        }
        
        // Reached once nothing is inside, so both counts are zero and this applies one final hit
        // of electricBall points.
        NeonOnNum(introBall + 1, introLaser);
    }

    public void LaserHit(bool hit)
    {

        if(hit == true)
        {
            introLaser++;
            // 블럭 끼임 체크를 위한 변수
        }
        else
        {
            if(introLaser > 0)
            {
                introLaser--;
            }
            // 블럭 끼임 체크를 위한 변수
        }

        IntroBallCheck();
    }

    public void NeonOnNum(int ballNum, int laserNum)
    {
        _gameManager.damageCount = 0;
        

        // Each ball inside costs electricBall points and each laser one: two balls with
        // electricBall 1 plus one laser remove 3.
        blockCount = blockCount - (ballNum * _gameManager.electricBall) - laserNum;
        countLabel.text = blockCount.ToString();
        // The float cast keeps the ratio fractional, e.g. 14 of 28 gives 0.5.
        blockGauge = (float)blockCount / maxCount;
        gauge.fillAmount = blockGauge;
        _gameManager.DoReMiSoundPlay(_gameManager.scoreBonus);
      
        if (blockCount < 1)
        {
            Explode();
        }
        else
        {
            // Restarting on each hit keeps the lit state on for 0.2 s after the latest hit.
            StopCoroutine("NeonOnCoroutine");
            StartCoroutine("NeonOnCoroutine");
        }
    }

    public void NeonOn()
    {
        // Single-point variant of NeonOnNum that leaves damageCount untouched.
        blockCount--;
        countLabel.text = blockCount.ToString();
        blockGauge = (float)blockCount / maxCount;
        gauge.fillAmount = blockGauge;
        _gameManager.DoReMiSoundPlay(_gameManager.scoreBonus);
        if (blockCount < 1)
        {
            Explode();
        }
        else
        {
            StopCoroutine("NeonOnCoroutine");
            StartCoroutine("NeonOnCoroutine");
        }
    }

    IEnumerator NeonOnCoroutine()
    {
        blockOn.SetActive(true);
        gauge.color = blockColor[blockNum];
        // Black label and spark only while a ball is inside and electricBall is 2.
        if (_gameManager.electricBall == 2 && introBall > 0)
        {
            countLabel.color = Color.black;
            spark.SetActive(true);
        }
        else
        {
            countLabel.color = Color.white;
            spark.SetActive(false);
        }
        yield return neonOnDelay;
        gauge.color = blockOffColor[blockNum];
        blockOn.SetActive(false);
    }

    void Explode()
    {        
        _gameManager.ExplodeSoundPlay();
        // Each pool loop takes the first inactive object and stops; if all are active, that effect
        // is skipped.
        for (int i = 0; i < GameManager.blockEffectPool[blockNum].Count; i++)
        {
            if (!GameManager.blockEffectPool[blockNum][i].activeSelf)
            {
                GameManager.blockEffectPool[blockNum][i].transform.position = transform.position;
                GameManager.blockEffectPool[blockNum][i].SetActive(true);
                break;
            }
        }

        for (int i = 0; i < GameManager.emptyBlockPool.Count; i++)
        {
            if (!GameManager.emptyBlockPool[i].activeSelf)
            {
                GameManager.emptyBlockPool[i].transform.position = transform.position;
                GameManager.emptyBlockPool[i].SetActive(true);
                break;
            }
        }

        for (int i = 0; i < GameManager.bonusScoreEffectPool.Count; i++)
        {
            if (!GameManager.bonusScoreEffectPool[i].activeSelf)
            {
                GameManager.bonusScoreEffectPool[i].transform.position = transform.position;
                // The label pool is indexed in step with bonusScoreEffectPool; scoreBonus 2 shows
                // +30.
                GameManager.bonusScoreEffectLabelPool[i].text = "+" + (10 + (_gameManager.scoreBonus * 10)).ToString();
                GameManager.bonusScoreEffectPool[i].SetActive(true);
                break;
            }
        }

        _gameManager.ScoreUp();
        StopCoroutine("BlockOnCoroutine");

        // Deactivating the GameObject also stops coroutines still running here, such as
        // NeonOnCoroutine.
        gameObject.SetActive(false);
    }
}
