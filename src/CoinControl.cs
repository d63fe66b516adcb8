/*
 * Flies a pooled coin to the object tagged CoinCollecter and credits it on arrival. OnEnable aims
 * at the collector position captured once in Awake and starts GuideOn. On contact the coin adds
 * one, hides its sprites and disables itself after 0.4 s.
 */
using UnityEngine;
using System.Collections;

public class CoinControl : MonoBehaviour {

    Vector3 direction;
    Vector3 goalPos;

    public Rigidbody2D _rigidbody;

    WaitForSeconds delay = new WaitForSeconds(0.06f);
    WaitForSeconds setFalseDelay = new WaitForSeconds(0.4f);

    public SpriteRenderer[] sprite;

    GameManager _gameManager;
    void Awake()
    {
        goalPos = GameObject.FindWithTag("CoinCollecter").GetComponent<Transform>().position;
        _gameManager = GameObject.FindWithTag("GameManager").GetComponent<GameManager>();
    }

    void OnEnable()
    {
        direction = (goalPos - transform.position).normalized * 1.6f;

        StopCoroutine("GuideOn");
        StartCoroutine("GuideOn");

        for (int i = 0; i < sprite.Length; i++)
        {
            sprite[i].enabled = true;
        }
        StopCoroutine("SetFalse");
        
    }

    IEnumerator GuideOn()
    {
        // Velocity steps from -3 to 9 times direction every 0.06 s. With magnitude 1.6 the coin
        // first moves away at 4.8, stops at i = 0, then speeds toward the goal; the final 14.4
        // remains after the loop.
        for (int i = -3; i < 10; i++)
        {
            _rigidbody.velocity = direction * i;
            yield return delay;
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.tag == "CoinCollecter")
        {
            _gameManager.CoinCollectEffectOn();
            _gameManager.CoinUp(1);
            // Steering stops and sprites hide at once; the object is disabled 0.4 s later.
            StopCoroutine("GuideOn");
            StartCoroutine("SetFalse");
        }
    }

    IEnumerator SetFalse()
    {
        _rigidbody.velocity = Vector2.zero;
        for (int i = 0; i < sprite.Length; i++)
        {
            sprite[i].enabled = false;
        }
        yield return setFalseDelay;
        gameObject.SetActive(false);
    }


}
