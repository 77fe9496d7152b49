using UnityEngine;

public class CollisionComponent : MonoBehaviour {

    /// <summary>
    /// Listeners receive the other GameObject, from solid contacts and trigger entries alike.
    /// </summary>
    public event GameObjectDelegate OnCollisionEnter;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (OnCollisionEnter != null)
        {
            OnCollisionEnter(collision.gameObject);
        }
        // The other object's listeners are raised too, with this object as the argument.
        CollisionComponent collide = collision.gameObject.GetComponent<CollisionComponent>();
        if ((collide != null) && (collide.OnCollisionEnter != null))
        {
            collide.OnCollisionEnter(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (OnCollisionEnter != null)
        {
            OnCollisionEnter(collider.gameObject);
        }
        CollisionComponent collide = collider.gameObject.GetComponent<CollisionComponent>();
        if ((collide != null) && (collide.OnCollisionEnter != null))
        {
            collide.OnCollisionEnter(gameObject);
        } 
    }
}
