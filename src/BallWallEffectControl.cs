/*
 * Keeps a pooled wall effect alive by counting entering BlockOnBall balls up and BlockOffBall
 * balls down, never below zero. The effect hides itself when the count falls under 1, and OnEnable
 * resets the count.
 */
using UnityEngine;

public class BallWallEffectControl : MonoBehaviour
{
    private GameManager _gameManager;
    public int introBall;

    private void Start()
    {
        _gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
    }

    private void OnEnable()
    {
        introBall = 0;
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "BlockOnBall")
        {
            introBall++;
            IntroBallCheck();
        }
        else if (coll.tag == "BlockOffBall" && introBall > 0)
        {
            introBall--;
            IntroBallCheck();
        }
    }

    private void IntroBallCheck()
    {
        if (introBall < 1)
        {
            this.gameObject.SetActive(false);
        }
    }
}
