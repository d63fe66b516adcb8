/*
 * Runs one pickup item: a plus ball, vertical laser, horizontal laser, electric ball or bomb,
 * chosen by itemNum. OnEnable resets the pooled item, rolls its type in game mode 0 and shows the
 * matching sprite and glow. When a ball enters, ItemActive applies the effect. For lasers,
 * LaserColliderOn turns on a collider whose LaserControl fills blockControlPool with touched
 * blocks. The laser keeps firing on a coroutine while introBall shows that balls are still inside.
 * Out plays the exit animation and deactivates the item after 0.7 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemControl : MonoBehaviour
{
    /// <summary>
    /// Index into itemSprite and glowColor, so both arrays need at least five entries for values 0
    /// to 4.
    /// </summary>
    public int itemNum;
    public Sprite[] itemSprite;
    public SpriteRenderer _spriteRenderer;
    public Animator _animator;
    public SpriteRenderer glowSpriteRenderer;
    public Color[] glowColor;
    private GameManager _gameManager;
    private ShooterManager _shooterManager;
    public GameObject verticalLaser;
    public GameObject horizontalLaser;
    /// <summary>
    /// Index 0 is used by vertical lasers and index 1 by horizontal ones.
    /// </summary>
    public GameObject[] laserCollider;
    private WaitForSeconds outDelay = new WaitForSeconds(0.7f);
    private int randomInt;
    /// <summary>
    /// Blocks under the laser, filled by LaserControl and cleared on each activation.
    /// </summary>
    public List<BlockControl> blockControlPool = new List<BlockControl>();
    /// <summary>
    /// Count of BlockOnBall entries not yet matched by a BlockOffBall exit, never taken below zero.
    /// </summary>
    public int introBall;

    private void Awake()
    {
        _gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        _shooterManager = _gameManager._shooterManager;
    }

    private void OnEnable()
    {
        if (_gameManager.gameMode == 0)
        {
            // Values 0 and 1 give a plus ball, a 2 in 5 chance. When this raises ballItemCount
            // above 3, for example to 4, the item is rerolled to a type from 1 to 4.
            randomInt = Random.Range(0, 5);
            if (randomInt == 0 || randomInt == 1)
            {
                itemNum = 0;
                _gameManager.ballItemCount += 1;
                if (_gameManager.ballItemCount > 3)
                {
                    itemNum = Random.Range(1, 5);
                }
            }
            else
            {
                itemNum = Random.Range(1, 5);
            }
        }
        
        // Reset per activation because pooled items are reused and would otherwise carry old
        // counts, blocks and laser colliders.
        introBall = 0;
        blockControlPool.Clear();
        laserCollider[0].SetActive(false);
        laserCollider[1].SetActive(false);
        ItemSet();
    }

    public void ItemSet()
    {
        // Throws if itemNum is outside either array.
        _spriteRenderer.sprite = itemSprite[itemNum];
        glowSpriteRenderer.color = glowColor[itemNum];
    }

    public void LaserColliderOn()
    {
        if (itemNum == 1)
        {
            laserCollider[0].SetActive(true);
        } 
        else if (itemNum == 2)
        {
            laserCollider[1].SetActive(true);
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Only lasers track balls, but every item type reaches ItemActive on entry.
        if (coll.tag == "BlockOnBall")
        {
            if (itemNum == 1 || itemNum == 2)
            {
                introBall += 1;
                for (int a = 0; a < blockControlPool.Count; a++)
                {
                    if (blockControlPool[a].gameObject.activeSelf == true)
                    {
                        blockControlPool[a].LaserHit(true);
                    }      
                }
            }
            ItemActive(itemNum);
        }
        else if (coll.tag == "BlockOffBall")
        {
            if(itemNum == 1 || itemNum == 2)
            {
                if(introBall > 0)
                {
                    introBall -= 1;
                }
                
                for (int a = 0; a < blockControlPool.Count; a++)
                {
                    if (blockControlPool[a].gameObject.activeSelf == true)
                    {
                        blockControlPool[a].LaserHit(false);
                    }
                }
            }
        }
    }

    private void ItemActive(int num)
    {
        if (num == 0) // 플러스볼
        {
            _gameManager.ItemSoundPlay(num);
            // Spawns up to three plus balls, one for each launch direction a. Deactivating this
            // item does not stop the loop. If no pooled ball is free, the item stays active.
            for (int a = 0; a < 3; a++)
            {
                for (int i = 0; i < GameManager.plusBallPool.Count; i++)
                {
                    if (!GameManager.plusBallPool[i].activeSelf)
                    {
                        GameManager.plusBallPool[i].transform.position = this.transform.position;
                        GameManager.plusBallPool[i].SetActive(true);
                        GameManager.plusBallControlPool[i].AddForce(a);
                        gameObject.SetActive(false);
                        break;
                    }
                }
            }
        }
        else if (num == 1) // 수직레이저
        {
            if (introBall > 0)
            {
                // Stopping before starting leaves only one firing loop per item when another ball
                // enters.
                StopCoroutine("BlockOnCoroutineVer");
                StartCoroutine("BlockOnCoroutineVer");
            }
        }
        else if (num == 2) // 수평레이저
        {
            if (introBall > 0)
            {
                StopCoroutine("BlockOnCoroutineHor");
                StartCoroutine("BlockOnCoroutineHor");
            }
        }
        else if (num == 3) // 일렉트릭볼
        {
            _gameManager.ItemSoundPlay(num);
            _gameManager.ElectricBallOn();
            gameObject.SetActive(false);
        }
        else if (num == 4) // 폭탄볼
        {
            _gameManager.ItemSoundPlay(num);
            // If no bomb effect is free, the item stays active.
            for (int i = 0; i < GameManager.bombEffectPool.Count; i++)
            {
                if (!GameManager.bombEffectPool[i].activeSelf)
                {
                    GameManager.bombEffectPool[i].transform.position = this.transform.position;
                    GameManager.bombEffectPool[i].SetActive(true);
                    gameObject.SetActive(false);
                    break;
                }
            }
        }
    }

    private IEnumerator BlockOnCoroutineVer()
    {
        // Fires once per shootDelay until the last ball leaves, then once more.
        while(introBall > 0)
        {
            VerticalOn();
            yield return _shooterManager.shootDelay;
        }
        VerticalOn();
    }

    private IEnumerator BlockOnCoroutineHor()
    {
        while (introBall > 0)
        {
            HorizontalOn();
            yield return _shooterManager.shootDelay;
        }
        HorizontalOn();
    }

    private void VerticalOn()
    {
        _gameManager.ItemSoundPlay(1);
        // Turning the laser off first makes it re-enable even when it is already active.
        verticalLaser.SetActive(false);
        verticalLaser.SetActive(true);
    }

    private void HorizontalOn()
    {
        _gameManager.ItemSoundPlay(2);
        horizontalLaser.SetActive(false);
        horizontalLaser.SetActive(true);
    }

    public void Out()
    {
        // outDelay gives the animation time to play before the object is hidden.
        _animator.SetTrigger("Out");
        StartCoroutine("OutCoroutine");
    }

    private IEnumerator OutCoroutine()
    {
        yield return outDelay;
        this.gameObject.SetActive(false);
    }
}
