/*
 * Moves an extra ball spawned by a plus-ball item. AddForce launches it upward in one of three
 * directions with gravity. Touching LayOut_Down parks it on the floor line. PlusBall sends it
 * toward the first ballBack position. Reaching BallBack adds a shot, deactivates the ball and asks
 * GameManager to check whether plus balls are finished.
 */
using UnityEngine;

public class PlusBallControl : MonoBehaviour
{
    GameManager _gameManager;
    public Rigidbody2D _rigidbody;
    float forceDirect;
    Vector2 direction;

    private Vector2 ballStopPos = new Vector2(0f, -2.8f);

    private void Awake()
    {
        _gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
    }

    private void OnEnable()
    {

    }

    public void AddForce(int num) // 플러스볼 입장 속도
    {
        if(num == 0)
        {
            // Any num other than 0 to 2 keeps the previous forceDirect.
            forceDirect = -0.3f;
        }
        else if(num == 1)
        {
            forceDirect = 0f;
        }
        else if(num == 2)
        {
            forceDirect = 0.3f;
        }
        // Clearing leftover velocity from the pool keeps each launch the same.
        _rigidbody.velocity = Vector2.zero;
        // For num 2, (0.3, 1) normalized is about (0.287, 0.958), which gives a force of about
        // (115, 383).
        _rigidbody.AddForce((Vector2.up + Vector2.right * forceDirect).normalized * 400f);
        _rigidbody.gravityScale = 3f;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "LayOut_Down")
        {
            _rigidbody.velocity = Vector2.zero;
            _rigidbody.gravityScale = 0f;
            // Keeps x and snaps y to -2.8.
            transform.position = (Vector2.right * transform.position.x) + ballStopPos;
        }
        else if(coll.gameObject.tag == "BallBack")
        {
            _rigidbody.velocity = Vector2.zero;
            if(_gameManager.gameMode == 0)
            {
                _gameManager._shooterManager.ShootCountUp();
            }
            else
            {
                _gameManager._shooterManager.ShootCountUp();
            }
            this.gameObject.SetActive(false);
            _gameManager.PlusEndCheck();
        }
    }

    public void PlusBall() // 플러스볼 퇴장 속도
    {
        direction = _gameManager._shooterManager.ballBack[0].transform.position - transform.position;
        // The direction is not normalized, so speed grows with distance. At 2 units it is 14 units
        // per second.
        _rigidbody.velocity = direction * 7f;
    }
}
