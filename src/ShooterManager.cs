/*
 * Aims, previews and fires the ball volley for each turn. FixedUpdate turns the virtual joystick
 * axes into an aim direction. While shooting is allowed, it traces up to three raycast segments on
 * layer 18 to draw the bouncing guide line. ShooterLineOn arms the shot after a short delay. Shoot
 * proceeds only when both shootAble and shooterLineOn are set, then starts the normal or the rage
 * coroutine, which pull inactive balls from GameManager's pools and place them at shootPos.
 * ShootCountUp adds balls between shots and drives a temporary "+n" popup; coroutines are started
 * by name so StopShoot can stop them by name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShooterManager : MonoBehaviour
{
    /// <summary>
    /// Aim used for the guide raycast. It holds the raw stick vector or a limit vector and is not
    /// normalized, so its length varies with stick travel.
    /// </summary>
    public Vector2 direction = Vector2.up;
	public Vector2 direction2 = Vector2.up;
    public Vector2 shootPos = new Vector2(0, -2.8f);
	
	public int shootCountTotal;
	public int shootCount;
	public int shootCountInt;
	public Text[] shootCountLabel;
	public GameObject[] ballBack;
	
	public GameObject speedUpButton;
	public GameObject speedUpImage;
	
    public Transform shooter;
    public GameObject shooterLine;
    public bool shootAble;
	public CircleCollider2D ballBackCollider;

    public GameManager _gameManager;	
	
	public GameObject landEffect;
    public GameObject[] shootGide;

    public LineRenderer[] line;
    public Vector3[] linePos0;
    public Vector3[] linePos1;
    public Vector3[] linePos2;
	
    public float scale;
    public Transform[] lineEffect;

    /// <summary>
    /// Near-horizontal aims, right then left, substituted for the stick when its vertical tilt is
    /// small.
    /// </summary>
    private Vector2[] limitVecter = new Vector2[2];
    /// <summary>
    /// One result per guide segment: the first wall hit, the first bounce and the second bounce.
    /// </summary>
    private RaycastHit2D[] hit = new RaycastHit2D[3];
    /// <summary>
    /// Bit mask selecting only physics layer 18, so the guide rays ignore every other layer.
    /// </summary>
    private int layermask = 1 << 18;
    private Vector2[] reflVec = new Vector2[2];

    private WaitForSeconds shooterLineOnDelay = new WaitForSeconds(0.01f);

    private WaitForSeconds speedUpDelay = new WaitForSeconds(3f);

    /// <summary>
    /// Gap between consecutive launches; both shooting coroutines wait on this one.
    /// </summary>
    public WaitForSeconds shootDelay = new WaitForSeconds(0.07f);

    public WaitForSeconds rageShootDelay = new WaitForSeconds(0.07f);

    public bool shooterLineOn;

    public GameObject cancelOff;
    public GameObject cancelOn;

    public GameObject[] rageShooterLine;

    public GameObject[] itemPriceLabel;

    public GameObject firstTouchTutorial;

    public Transform[] rageShootDirection;

    public GameObject CancelBox;

    /// <summary>
    /// Balls gained since the last shot. Shoot resets it to zero and ShootCountUp raises it for the
    /// "+n" label.
    /// </summary>
    private int plusBallCount;
    public GameObject plusBallCountObject;
    public Text plusBallCountLabel;

    private WaitForSeconds plusBallCountObjectFalseDelay = new WaitForSeconds(2f);

    void Start()
    {
        // Fixed substitutes for flat aims; each guide LineRenderer is then put on the "Block"
        // sorting layer.
        limitVecter[0] = new Vector2(0.98f, 0.2f);
        limitVecter[1] = new Vector2(-0.98f, 0.2f);

        for (int i = 0; i < line.Length; i++)
        {
            line[i].sortingLayerName = "Block";
        }
    }

    public void CancleShoot()
    {
        // Acts only while the aim is armed. It hides the guide, disarms, plays the land sound and
        // brings back the item buttons, undoing ShooterLineOnCoroutine.
        if (shooterLineOn)
        {
            shooterLine.SetActive(false);
            shooterLineOn = false;
            _gameManager.LandSoundPlay();
            _gameManager.itemUseButtonBox.SetActive(true);
        }
    }

    void FixedUpdate()
    { 
        // The stick changes the aim only when tilted and while shooting is allowed. A vertical
        // tilt below -0.2 matches neither branch, so the previous direction is kept.
        if (CnControls.CnInputManager.GetAxis("Vertical") != 0 && shootAble)
        {
            if (CnControls.CnInputManager.GetAxis("Vertical") > 0.2f)
            {
                // Above 0.2 vertical tilt the stick vector itself becomes the aim, e.g. (-0.5,
                // 0.8).
                direction = Vector2.right * CnControls.CnInputManager.GetAxis("Horizontal") + Vector2.up * CnControls.CnInputManager.GetAxis("Vertical");
            }
            else if (CnControls.CnInputManager.GetAxis("Vertical") >= -0.2f)
            {
                // Between -0.2 and 0.2 the aim snaps by horizontal sign, e.g. (0.4, 0.1) gives
                // (0.98, 0.2). A horizontal of exactly 0 picks the left limit.
                if (CnControls.CnInputManager.GetAxis("Horizontal") > 0)
                {
                    direction = limitVecter[0];
                }
                else
                {
                    direction = limitVecter[1];
                }
            }
        }

        if (shootAble)
        {
            // First segment runs from the shooter up to 500 units along direction.
            hit[0] = Physics2D.Raycast(shooter.position, direction, 500, layermask);
            if (hit[0].collider != null)
            {
                lineEffect[0].transform.position = hit[0].point;

                linePos0[0] = shooter.position;
                linePos0[1] = hit[0].point;

                line[0].SetPositions(linePos0);

                shootGide[1].SetActive(true);
                // Reflects about the surface normal. The next ray starts 0.01 units past the
                // contact point so it does not immediately hit the collider it is leaving.
                reflVec[0] = Vector2.Reflect(direction, hit[0].normal);
                hit[1] = Physics2D.Raycast(hit[0].point + reflVec[0].normalized * 0.01f, reflVec[0].normalized, 500, layermask);

                linePos1[0] = hit[0].point;
                linePos1[1] = hit[1].point;

                line[1].SetPositions(linePos1);

                if (hit[1].collider != null)
                {
                    lineEffect[1].transform.position = hit[1].point;

                    shootGide[2].SetActive(true);
                    reflVec[1] = Vector2.Reflect(reflVec[0], hit[1].normal);
                    hit[2] = Physics2D.Raycast(hit[1].point + reflVec[1].normalized * 0.01f, reflVec[1].normalized, 500, layermask);

                    linePos2[0] = hit[1].point;
                    linePos2[1] = hit[2].point;

                    line[2].SetPositions(linePos2);

                    // A second hit tagged "LayOut_Down" hides the third guide segment, though its
                    // positions are still computed.
                    if(hit[1].collider.tag == "LayOut_Down")
                    {
                        shootGide[2].SetActive(false);
                    }

                    if (hit[2].collider != null)
                    {
                        lineEffect[2].transform.position = hit[2].point;
                    }
                }
                else
                {
                    shootGide[2].SetActive(false);
                }
            }
            else
            {
                // With no first hit, no further rays are cast this step.
                shootGide[1].SetActive(false);
            }
        }
    }
	
	/// <summary>
	/// Arms the shot only while a game is running. The coroutine is started by name.
	/// </summary>
	public void ShooterLineOn()
	{
		if(_gameManager.startGame){
		    StartCoroutine("ShooterLineOnCoroutine");
		}
	}
    IEnumerator ShooterLineOnCoroutine()
    {
        // Waits 0.01 s before arming, so a Shoot call during that wait finds shooterLineOn still
        // false and does nothing.
        yield return shooterLineOnDelay;
        cancelOff.SetActive(true);
        shooterLineOn = true;
        shooterLine.SetActive(true);
        _gameManager.itemUseButtonBox.SetActive(false);

        // rageShoot 0 shows the normal guide; any other value shows the rage variant.
        if (_gameManager.rageShoot == 0)
        {
            rageShooterLine[0].SetActive(true);
            rageShooterLine[1].SetActive(false);
        }
        else
        {
            rageShooterLine[0].SetActive(false);
            rageShooterLine[1].SetActive(true);
        }

        for (int i = 0; i < itemPriceLabel.Length; i++)
        {
            itemPriceLabel[i].SetActive(false);
        }
    }

    /// <summary>
    /// Three seconds after a shot starts, asks GameManager to speed up. Shoot starts this and
    /// StopShoot cancels it by name.
    /// </summary>
    IEnumerator SpeedUpCoroutine()
    {
        yield return speedUpDelay;
        _gameManager.Fast(true);
    }

    /// <summary>
    /// Needs both shootAble and the armed aim. It resets GameManager's per-shot counters and
    /// plusBallCount, disarms the aim, and launches one of the two volleys. ShootAbleSet(false)
    /// then blocks further shots until something re-enables them.
    /// </summary>
    public void Shoot()
	{
        if (shootAble && shooterLineOn)
        {
            if(firstTouchTutorial.activeSelf)
            {
                firstTouchTutorial.SetActive(false);
            }

            _gameManager.itemUseButtonBox.SetActive(false);

            for (int i = 0; i < _gameManager.priceUpDownLabel.Length; i++)
            {
                _gameManager.priceUpDownLabel[i].SetActive(false);
            }
            _gameManager.electricBallBack.SetActive(false);

            cancelOn.SetActive(false);
            cancelOff.SetActive(false);

            _gameManager.shootCount++;
            shooterLineOn = false;

            _gameManager.scoreBonus = 0;
            _gameManager.explodeCount = 0;

            plusBallCount = 0;

            _gameManager.BallLevelSet(0);

            _gameManager.damageCount = -4;

            if(_gameManager.gameMode == 0)
            {
                _gameManager.introBallButton.SetActive(true);
            }
            else
            {
                _gameManager.introBallButton.SetActive(true);
            }

            // rageShoot 0 selects the single-direction volley. Otherwise each step fires one ball
            // per rageShootDirection entry.
            if (_gameManager.rageShoot == 0)
            {
                StartCoroutine("ShootCoroutine");
            }
            else
            {
                StartCoroutine("RageShootCoroutine");
            }

            ShootAbleSet(false);
            shootCountInt++;
            StartCoroutine("SpeedUpCoroutine");
        }
	}

	/// <summary>
	/// String-named StopCoroutine only matches coroutines started with the same string, which is
	/// why the start calls use names.
	/// </summary>
	public void StopShoot()
	{
		StopCoroutine("SpeedUpCoroutine");
		StopCoroutine("ShootCoroutine");
        StopCoroutine("RageShootCoroutine");
    }

	/// <summary>
	/// Launches balls one per shootDelay: a first ball with blockOnBall shown, shootCountTotal - 2
	/// middle balls with neither flag, and a last ball with blockOffBall shown. For shootCountTotal
	/// 5 that is 1 + 3 + 1 = 5 balls, with labels counting x4, x3, x2. Below 2 the middle loop does
	/// not run and two balls still go out.
	/// </summary>
	IEnumerator ShootCoroutine()
	{
        // ballBack[1] takes ballBack[0]'s place for the length of the volley and is hidden at the
        // end.
        ballBack[1].transform.position = ballBack[0].transform.position;
        ballBack[1].SetActive(true);
        ballBack[0].SetActive(false);

        shootCount = shootCountTotal;
		shootCountLabel[0].gameObject.SetActive(false);
        
		for(int j=0; j < GameManager.ballPool.Count; j++)
        {
            // Takes the first inactive pooled ball; ballPool and ballControlPool are indexed in
            // parallel. If none is inactive, this launch is skipped.
            if (!GameManager.ballPool[j].activeSelf)
            {
                GameManager.ballPool[j].transform.position = shootPos;
                GameManager.ballPool[j].SetActive(true);
                GameManager.ballControlPool[j].Shoot();
				
				GameManager.ballControlPool[j].blockOnBall.SetActive(true);
				GameManager.ballControlPool[j].blockOffBall.SetActive(false);
				
				break;
            }
        }

        yield return shootDelay;
		
		for(int i=0; i < shootCountTotal - 2; i++)
		{
			shootCount--;
			shootCountLabel[0].text = "x"+shootCount.ToString();
            shootCountLabel[1].text = "x" + shootCount.ToString();

			for(int j=0; j < GameManager.ballPool.Count; j++)
			{
				if (!GameManager.ballPool[j].activeSelf)
				{
					GameManager.ballPool[j].transform.position = shootPos;
					GameManager.ballPool[j].SetActive(true);
					GameManager.ballControlPool[j].Shoot();
					
					GameManager.ballControlPool[j].blockOnBall.SetActive(false);
					GameManager.ballControlPool[j].blockOffBall.SetActive(false);
					
					break;
				}
			}

            yield return shootDelay;
		}
		
		for(int j=0; j < GameManager.ballPool.Count; j++)
		{
			if (!GameManager.ballPool[j].activeSelf)
			{
				GameManager.ballPool[j].transform.position = shootPos;
				GameManager.ballPool[j].SetActive(true);
				GameManager.ballControlPool[j].Shoot();
				
				GameManager.ballControlPool[j].blockOnBall.SetActive(false);
				GameManager.ballControlPool[j].blockOffBall.SetActive(true);
				
				break;
			}
		}

        ballBack[1].SetActive(false);
    }

    /// <summary>
    /// Same sequence as ShootCoroutine, but each step launches one ball per rageShootDirection
    /// entry and passes the entry index to RageShoot. With 3 directions and shootCountTotal 5 that
    /// is 15 balls, while the labels still step once per volley.
    /// </summary>
    IEnumerator RageShootCoroutine()
    {
        _gameManager.rageShootLine.SetActive(false);

        ballBack[1].transform.position = ballBack[0].transform.position;
        ballBack[1].SetActive(true);
        ballBack[0].SetActive(false);

        shootCount = shootCountTotal;
        shootCountLabel[0].gameObject.SetActive(false);

        for (int j = 0; j < rageShootDirection.Length; j++)
        {
            for (int k = 0; k < GameManager.ballPool.Count; k++)
            {
                if (!GameManager.ballPool[k].activeSelf)
                {
                    GameManager.ballPool[k].transform.position = shootPos;
                    GameManager.ballPool[k].SetActive(true);
                    GameManager.ballControlPool[k].RageShoot(j);

                    GameManager.ballControlPool[k].blockOnBall.SetActive(true);
                    GameManager.ballControlPool[k].blockOffBall.SetActive(false);

                    break;
                }
            }
        }

        yield return shootDelay;

        for (int i = 0; i < shootCountTotal - 2; i++)
        {
            shootCount--;
            shootCountLabel[0].text = "x" + shootCount.ToString();
            shootCountLabel[1].text = "x" + shootCount.ToString();

            for (int j = 0; j < rageShootDirection.Length; j++)
            {
                for (int k = 0; k < GameManager.ballPool.Count; k++)
                {
                    if (!GameManager.ballPool[k].activeSelf)
                    {
                        GameManager.ballPool[k].transform.position = shootPos;
                        GameManager.ballPool[k].SetActive(true);
                        GameManager.ballControlPool[k].RageShoot(j);

                        GameManager.ballControlPool[k].blockOnBall.SetActive(false);
                        GameManager.ballControlPool[k].blockOffBall.SetActive(false);

                        break;
                    }
                }
            }

            yield return shootDelay;
        }

        for (int j = 0; j < rageShootDirection.Length; j++)
        {
            for (int k = 0; k < GameManager.ballPool.Count; k++)
            {
                if (!GameManager.ballPool[k].activeSelf)
                {
                    GameManager.ballPool[k].transform.position = shootPos;
                    GameManager.ballPool[k].SetActive(true);
                    GameManager.ballControlPool[k].RageShoot(j);

                    GameManager.ballControlPool[k].blockOnBall.SetActive(false);
                    GameManager.ballControlPool[k].blockOffBall.SetActive(true);

                    break;
                }
            }
        }

        ballBack[1].SetActive(false);
    }

    /// <summary>
    /// Keeps shootAble, the shooter object and CancelBox in the same on/off state.
    /// </summary>
    public void ShootAbleSet(bool OnOff)
	{
        shootAble = OnOff;
        shooter.gameObject.SetActive(OnOff);
		CancelBox.SetActive(OnOff);
	}
	
	public void ShootCountSet()
	{
		shootCountLabel[0].text = "x"+shootCountTotal.ToString();
        shootCountLabel[1].text = "x" + shootCountTotal.ToString();
    }

	/// <summary>
	/// Adds one ball to the next shot and shows "+n" for the balls gained since the last Shoot.
	/// </summary>
	public void ShootCountUp()
	{
		shootCountTotal++;
		
		plusBallCount++;
		
		plusBallCountLabel.text = "+"+plusBallCount.ToString();
		
		ShootCountSet();
		
		// Switching off then on puts the popup through a disable/enable cycle even if it is
		// already showing.
		plusBallCountObject.SetActive(false);
		plusBallCountObject.SetActive(true);
		
		// Restarting the coroutine resets the 2 s hide timer, so the popup disappears 2 s after
		// the last gain.
		StopCoroutine("PlusBallCountObjectFalse");
		StartCoroutine("PlusBallCountObjectFalse");
	}
	
	IEnumerator PlusBallCountObjectFalse()
	{
		yield return plusBallCountObjectFalseDelay;
		
		plusBallCountObject.SetActive(false);
		
	}
}
