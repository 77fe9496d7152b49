/*
 * Destroys its object on any collision or trigger reported by the CollisionComponent on the same
 * object, and is subscribed only while enabled. That component must be present, because the lookup
 * result is used without a check.
 */
using UnityEngine;

public class DestroyOnCollideComponent : MonoBehaviour {
    
	// Use this for initialization
	void OnEnable () {
        CollisionComponent collision = gameObject.GetComponent<CollisionComponent>();
        collision.OnCollisionEnter += OnCollision;
	}

    void OnDisable()
    {
        CollisionComponent collision = gameObject.GetComponent<CollisionComponent>();
        collision.OnCollisionEnter -= OnCollision;
    }

    void OnCollision(GameObject collider)
    {
        Object.Destroy(gameObject);
    }
}
