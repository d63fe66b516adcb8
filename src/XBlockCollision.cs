/*
 * Forwards each 2D collision with an object tagged Ball to XBlockControl.Hit, which briefly lights
 * the block.
 */
using UnityEngine;

public class XBlockCollision : MonoBehaviour
{
    public XBlockControl _xBlockControl;

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Ball")
        {
            _xBlockControl.Hit();
        }
    }
}
