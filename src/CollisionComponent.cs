/*
 * Turns both physical collisions and trigger entries into a single event that hands subscribers
 * the other GameObject.
 */
using UnityEngine;

public class CollisionComponent : MonoBehaviour {

    public event GameObjectDelegate OnCollisionEnter;

    void OnCollisionEnter2D(Collision2D collision)
    {
        // With no subscribers the contact is ignored.
        if (OnCollisionEnter != null)
        {
            OnCollisionEnter(collision.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (OnCollisionEnter != null)
        {
            OnCollisionEnter(collider.gameObject);
        }
    }
}
