/*
 * Drives one pooled ball. It is launched along the shooter's direction and bounces off walls and
 * blocks. When it reaches the bottom edge it parks at y -2.8, deactivates itself and asks
 * GameManager to check whether the turn is over. The first ball to land places the shooter's
 * ballBack[0] marker and plays the landing effect and sound. For a ball with blockOnBall active,
 * the SpeedSet coroutine watches for a path that stays almost straight up-down or sideways for
 * five seconds, then calls GameManager.Intro. Whether blockOnBall or blockOffBall is active
 * decides the line-effect flag and the wall-hit effects.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class BallControl : MonoBehaviour
{
    public Rigidbody2D _rigidbody;
    public float speed;

    private GameManager _gameManager;
    private ShooterManager _shooterManager;
    public SpriteRenderer _spriteRenderer;
    public SpriteRenderer ballGlow;
    public SpriteRenderer bigGlow;
    public Sprite[] ballLevelSprite;
    public GameObject blockOnBall;
    public GameObject blockOffBall;
    public Color electricColor;
    public TrailRenderer trail;
    public TrailRenderer electircTrail;
    public CircleCollider2D _circleCollider;
    public GameObject electricParticle;
    private bool verticalCheck;
    private bool horizentalCheck;
    /// <summary>
    /// Used both as SpeedSet's first wait and as its polling interval.
    /// </summary>
    private WaitForSeconds speedSetDelay = new WaitForSeconds(0.5f);
    /// <summary>
    /// How long a near-axis path must last before GameManager.Intro is called.
    /// </summary>
    private WaitForSeconds checkDelay = new WaitForSeconds(5.0f);

    private WaitForSeconds trailOnOffDelay = new WaitForSeconds(0.01f);

    /// <summary>
    /// ballGlow starts as transparent white, and each ball level adds 0.125 alpha from glowValue.
    /// </summary>
    private Color startColor = new Color(1f, 1f, 1f, 0f);
    private Color glowValue = new Color(0f, 0f, 0f, 0.125f);
    public Color bigGlowStartColor;
    private WaitForSeconds introDelay = new WaitForSeconds(0.05f);
    private Vector3 introDirection;
    /// <summary>
    /// Resting height for landed balls; only y is used, and x is kept from where the ball hit.
    /// </summary>
    private Vector2 ballStopPos = new Vector2(0, -2.8f);

    private void Awake()
    {
        // Awake needs an object tagged GameManager, because GetComponent is called directly on the
        // result of FindWithTag.
        _gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
        _shooterManager = _gameManager._shooterManager;
        // On the Ball layer the normal trail draws below the electric trail (-4 under -3).
        trail.sortingLayerName = "Ball";
        trail.sortingOrder = -4;
        electircTrail.sortingLayerName = "Ball";
        electircTrail.sortingOrder = -3;
    }

    /// <summary>
    /// Trigger events fire while the collider is a trigger, which IntroBall sets. This repeats the
    /// landing path of OnCollisionEnter2D and also collects coins.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.layer == 12)
        {
            if (coll.gameObject.tag == "LayOut_Down")
            {
                _rigidbody.velocity = Vector2.zero;
                // Keeps x and replaces y with -2.8, so a ball hitting at (1.5, -3.1) rests at
                // (1.5, -2.8).
                this.transform.position = Vector2.right * this.transform.position.x + ballStopPos;

                // Only the first ball to land finds ballBack[0] inactive. The marker, effect and
                // sound therefore happen once, until ballBack[0] is deactivated again.
                if (_shooterManager.ballBack[0].activeSelf == false)
                {
                    _gameManager.introBallButton.SetActive(false);
                    _gameManager.LandSoundPlay();
                    _shooterManager.landEffect.SetActive(true);
                    _shooterManager.ballBack[0].transform.position = this.transform.position;
                    _shooterManager.ballBack[0].SetActive(true);
                }

                this.gameObject.SetActive(false);
                _gameManager.FinishCheck();

                // The line-effect flag is true for a blockOnBall ball and false for a blockOffBall
                // ball; with neither active, no effect is shown.
                if (blockOnBall.activeSelf == true)
                {
                    _gameManager.LineEffectOn(1, true);
                }
                else if (blockOffBall.activeSelf == true)
                {
                    _gameManager.LineEffectOn(1, false);
                }
            }
        }
        else if (coll.tag == "Coin")
        {
            coll.gameObject.SetActive(false);
            // Reuses the first inactive object in the shared coin pool. If every object is active,
            // no effect appears, but the sound still plays.
            for (int i = 0; i < GameManager.introCoinPool.Count; i++)
            {
                if (GameManager.introCoinPool[i].activeSelf == false)
                {
                    GameManager.introCoinPool[i].transform.position = transform.position;
                    GameManager.introCoinPool[i].SetActive(true);
                    break;
                }
            }
            _gameManager.CoinSoundPlay();
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.layer == 12)
        {
            if (coll.gameObject.tag == "LayOut_Down")
            {
                _rigidbody.velocity = Vector2.zero;
                this.transform.position = Vector2.right * this.transform.position.x + ballStopPos;

                if (_shooterManager.ballBack[0].activeSelf == false)
                {
                    _gameManager.introBallButton.SetActive(false);
                    _gameManager.LandSoundPlay();
                    _shooterManager.landEffect.SetActive(true);
                    _shooterManager.ballBack[0].transform.position = this.transform.position;
                    _shooterManager.ballBack[0].SetActive(true);
                }

                this.gameObject.SetActive(false);
                _gameManager.FinishCheck();

                if (blockOnBall.activeSelf == true)
                {
                    _gameManager.LineEffectOn(1, true);
                }
                else if (blockOffBall.activeSelf == true)
                {
                    _gameManager.LineEffectOn(1, false);
                }
            }
            else if (blockOnBall.activeSelf == true)
            {
                // Hitting the top edge also triggers line effect 0, and any layer-12 hit by a
                // blockOnBall ball spawns a pooled wall effect.
                if (coll.gameObject.tag == "LayOut_Up")
                {
                    _gameManager.LineEffectOn(0, true);
                }

                for (int i = 0; i < GameManager.ballWallEffectPool.Count; i++)
                {
                    if (GameManager.ballWallEffectPool[i].activeSelf == false)
                    {
                        GameManager.ballWallEffectPool[i].transform.position = transform.position;
                        GameManager.ballWallEffectPool[i].SetActive(true);
                        break;
                    }
                }
            }
            else if (blockOffBall.activeSelf == true)
            {
                if (coll.gameObject.tag == "LayOut_Up")
                {
                    _gameManager.LineEffectOn(0, false);
                }
            }
        }
        else if (coll.gameObject.layer == 14 && blockOnBall.activeSelf == true)
        {
            for (int i = 0; i < GameManager.ballWallEffectPool.Count; i++)
            {
                if (GameManager.ballWallEffectPool[i].activeSelf == false)
                {
                    GameManager.ballWallEffectPool[i].transform.position = transform.position;
                    GameManager.ballWallEffectPool[i].SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clears both watch flags and waits 0.5 s. If blockOnBall is active at that moment, it then
    /// polls every 0.5 s until stopped; otherwise it ends. At each poll, a normalized x within
    /// ±0.02 starts VerticalCheck once, and any other x stops it; y does the same for
    /// HorizentalCheck. For example, velocity (0.05, 8) has normalized x of about 0.006, so
    /// VerticalCheck runs.
    /// </summary>
    private IEnumerator SpeedSet()
    {
        verticalCheck = false;
        horizentalCheck = false;

        yield return speedSetDelay;

        if (blockOnBall.activeSelf == true)
        {
            while (true)
            {
                // At speed 3 or below, the flags and any running checks are left untouched.
                if (_rigidbody.velocity.magnitude > 3.0f)
                {
                    if (_rigidbody.velocity.normalized.x < 0.02f && _rigidbody.velocity.normalized.x > -0.02f)
                    {
                        if (verticalCheck == false)
                        {
                            verticalCheck = true;
                            StartCoroutine("VerticalCheck");
                        }
                    }
                    else
                    {
                        verticalCheck = false;
                        StopCoroutine("VerticalCheck");
                    }

                    if (_rigidbody.velocity.normalized.y < 0.02f && _rigidbody.velocity.normalized.y > -0.02f)
                    {
                        if (horizentalCheck == false)
                        {
                            horizentalCheck = true;
                            StartCoroutine("HorizentalCheck");
                        }
                    }
                    else
                    {
                        horizentalCheck = false;
                        StopCoroutine("HorizentalCheck");
                    }
                }

                yield return speedSetDelay;
            }
        }
    }

    //수직상태 체크
    private IEnumerator VerticalCheck()
    {
        yield return checkDelay;

        _gameManager.Intro();

        // Clearing the flag after Intro lets SpeedSet start a new check if the path is still
        // straight.
        verticalCheck = false;
    }

    //수평상태 체크
    private IEnumerator HorizentalCheck()
    {
        yield return checkDelay;

        _gameManager.Intro();
        horizentalCheck = false;
    }

    /// <summary>
    /// Restarts SpeedSet and cancels the previous shot's pending straight-path checks before
    /// setting the velocity. The coroutines are started by string name because StopCoroutine with a
    /// name only stops coroutines started that way.
    /// </summary>
    public void Shoot()
    {
        StopCoroutine("SpeedSet");
        StartCoroutine("SpeedSet");

        StopCoroutine("VerticalCheck");
        StopCoroutine("HorizentalCheck");

        _rigidbody.velocity = _shooterManager.direction * speed;
    }

    public void RageShoot(int rage)
    {
        // Launches along the up vector of the chosen rage-shot transform at the same speed, but
        // unlike Shoot it does not restart SpeedSet. rage must index rageShootDirection.
        _rigidbody.velocity = _shooterManager.rageShootDirection[rage].up.normalized * speed;
    }

    /// <summary>
    /// On each activation the trails are cut to zero length for 0.01 s so they do not streak from
    /// the ball's old position, and collisions are restored. electricBall equal to 1 gives plain
    /// white; any other value gives the electric colour and particle.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine("TrailOnOff");

        _circleCollider.isTrigger = false;

        if (_gameManager.electricBall == 1)
        {
            _spriteRenderer.color = Color.white;
            electricParticle.SetActive(false);
        }
        else
        {
            _spriteRenderer.color = electricColor;
            electricParticle.SetActive(true);
        }
    }

    public void ElectricOn()
    {
        _spriteRenderer.color = electricColor;
        electricParticle.SetActive(true);
    }

    private IEnumerator TrailOnOff()
    {
        trail.time = 0;
        electircTrail.time = 0;

        yield return trailOnOffDelay;

        trail.time = 0.16f;
        electircTrail.time = 0.16f;
    }

    public void BallLevelSet(int num)
    {
        // Glow alpha rises by 0.125 per level, so level 4 gives ballGlow alpha 0.5. bigGlow uses
        // the level minus 7, so below level 7 it subtracts alpha from bigGlowStartColor, and level
        // 9 adds 0.25.
        ballGlow.color = startColor + glowValue * num;
        bigGlow.color = bigGlowStartColor + glowValue * (num - 7);
    }

    /// <summary>
    /// Stops the ball, hides both kind markers and makes the collider a trigger so it passes
    /// through objects while still firing trigger events. It then sends the ball toward shootPos at
    /// speed 10.
    /// </summary>
    public void IntroBall()
    {
        _gameManager.introBallButton.SetActive(false);

        _rigidbody.velocity = Vector2.zero;
        blockOnBall.SetActive(false);
        blockOffBall.SetActive(false);

        _circleCollider.isTrigger = true;
        
        introDirection = (Vector3)_shooterManager.shootPos - transform.position;
        _rigidbody.velocity = introDirection.normalized * 10.0f;
    }

    /// <summary>
    /// Waits in 0.05 s steps until the ball is at or below shootPos's height, snaps it to shootPos,
    /// then lands it the way the trigger path does, also hiding speedUpButton.
    /// </summary>
    private IEnumerator IntroBallCoroutine()
    {
        while (transform.position.y > _shooterManager.shootPos.y)
        {
            yield return introDelay;
        }

        transform.position = _shooterManager.shootPos;
        
        if (_shooterManager.ballBack[0].activeSelf == false)
        {
            _gameManager.LandSoundPlay();
            _shooterManager.landEffect.SetActive(true);
            _shooterManager.ballBack[0].transform.position = this.transform.position;
            _shooterManager.ballBack[0].SetActive(true);
            _shooterManager.speedUpButton.SetActive(false);
        }

        this.gameObject.SetActive(false);
        _gameManager.FinishCheck();
    }
}
