/*
 * Controls a rotatable block that has two shape variants. Each time it is enabled it picks a
 * random shape and quarter-turn and shows that shape unlit; a ball hit lights it for 0.1 seconds.
 * Rotate turns it by -90 degrees on z in 9-degree steps, but only while the shooter allows
 * shooting. TriangleBlockRotate turns it toward 0 or 90 degrees and counts its steps in
 * rotationCount, and TriangleBlockRotateBack replays that count in reverse, so the two calls pair
 * up. Out plays an exit animation and then disables the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class XBlockControl : MonoBehaviour
{

    public GameObject[] xBlockShape;  //XBlock 자식 1~2번 배열
    public SpriteRenderer[] _spriteRenderer;  //XBlock 자식 1~2번 이미지 배열
    public Sprite[] xBlockOnSprite;  // XBlock 이미지들
    public Sprite[] xBlockOffSprite;

    public int xBlockNum;
    /// <summary>
    /// Random quarter-turn index 0 to 3; for example, 2 sets z to 180 degrees.
    /// </summary>
    private int xBlockRotation;

    public Animator _animator; //xblock out 애니메이션 

    //setting
    private GameManager _gameManager;

    private int rotateLimit;

    public int rotationCount;

    private WaitForSeconds hitDelay = new WaitForSeconds(0.1f);
    private Vector3 rotateValue = new Vector3(0, 0, -9f);
    private WaitForSeconds rotateDelay = new WaitForSeconds(0.01f);
    private WaitForSeconds outDelay = new WaitForSeconds(0.7f);

    private void Awake()
    {
        // Needs an object tagged GameManager in the scene by the time Awake runs.
        _gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
    }

    void OnEnable()
    {
        xBlockRotation = Random.Range(0, 4);
        transform.localEulerAngles = Vector3.forward * 90f * xBlockRotation;

        // Random.Range(0, 3) returns 0, 1 or 2, so shape 0 is chosen one time in three.
        if (Random.Range(0, 3) == 0)
        {
            xBlockNum = 0;
        }
        else
        {
            xBlockNum = 1;
        }
        XBlockSet();

    }

    public void XBlockSet()
    {

        if (xBlockNum == 0)
        {
            xBlockShape[0].SetActive(true);
            xBlockShape[1].SetActive(false);
        }
        else
        {
            xBlockShape[0].SetActive(false);
            xBlockShape[1].SetActive(true);
        }
        // Only the active shape's renderer is reset to its unlit sprite.
        _spriteRenderer[xBlockNum].sprite = xBlockOffSprite[xBlockNum];

    }

    public void Hit()
    {
        // Stopping by name before restarting means a second hit within 0.1 seconds restarts the
        // flash instead of running two at once.
        StopCoroutine("HitCoroutine");
        StartCoroutine("HitCoroutine");
    }

    IEnumerator HitCoroutine()
    {
        _spriteRenderer[xBlockNum].sprite = xBlockOnSprite[xBlockNum];

        yield return hitDelay;

        _spriteRenderer[xBlockNum].sprite = xBlockOffSprite[xBlockNum];
    }

    public void Rotate()
    {
        if (_gameManager._shooterManager.shootAble)
        {
            _gameManager.RotateSoundPlay();
            StartCoroutine("RotateCoroutine");
        }
    }
    /// <summary>
    /// Ten steps of -9 degrees make a -90-degree turn, one step every 0.01 seconds.
    /// </summary>
    IEnumerator RotateCoroutine()
    {
        for(int i=0; i<10; i++)
        {
            transform.localEulerAngles += rotateValue;
            yield return rotateDelay;
        }
    }

    public void TriangleBlockRotate()
    {
        StartCoroutine("TriangleRotateCoroutine");
    }

    /// <summary>
    /// A coin flip picks a target of about 0 or about 90 degrees. For example, starting from z =
    /// 180, the 0 target takes 20 steps down to 0 and leaves rotationCount at 20, while the 90
    /// target stops after 10 steps at 90 with rotationCount 10.
    /// </summary>
    IEnumerator TriangleRotateCoroutine()
    {
        rotationCount = 0;

        if (Random.Range(0, 2) == 0)
        {
            if (transform.localEulerAngles.z > 0)
            {
                while (transform.localEulerAngles.z > 1)
                {
                    transform.localEulerAngles += rotateValue;
                    rotationCount++;
                    yield return rotateDelay;
                }
            }
            else
            {
                while (transform.localEulerAngles.z < -1)
                {
                    transform.localEulerAngles -= rotateValue;
                    rotationCount--;
                    yield return rotateDelay;
                }
            }
        }
        else
        {
            if (transform.localEulerAngles.z > 0)
            {
                while (transform.localEulerAngles.z > 91)
                {
                    transform.localEulerAngles += rotateValue;
                    rotationCount++;
                    yield return rotateDelay;
                }
            }
            else
            {
                while (transform.localEulerAngles.z < 89)
                {
                    transform.localEulerAngles -= rotateValue;
                    rotationCount--;
                    yield return rotateDelay;
                }

            }

        }

    }

    public void TriangleBlockRotateBack()
    {
        StartCoroutine("TriangleFirstRotateCoroutine");
    }

    /// <summary>
    /// Reverses the steps recorded in rotationCount. A positive count adds 9 degrees per step, so a
    /// count of 10 from 90 returns to 180; a negative count subtracts instead, and zero does
    /// nothing.
    /// </summary>
    IEnumerator TriangleFirstRotateCoroutine()
    {
        if (rotationCount > 0)
        {
            for (int i = 0; i < rotationCount; i++)
            {
                transform.localEulerAngles -= rotateValue;
                yield return rotateDelay;
            }
        }
        else
        {
            for (int i = 0; i < -rotationCount; i++)
            {
                transform.localEulerAngles += rotateValue;
                yield return rotateDelay;
            }

        }
    }

    /// <summary>
    /// The 0.7-second wait before disabling gives the Out animation time to play.
    /// </summary>
    public void Out()
    {
        _animator.SetTrigger("Out");
        StartCoroutine("OutCoroutine");
    }

    IEnumerator OutCoroutine()
    {
        yield return outDelay;
        this.gameObject.SetActive(false);
    }


}
