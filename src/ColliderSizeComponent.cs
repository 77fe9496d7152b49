/*
 * In Awake, scales any 2D circle or box collider on the object by the sprite scale.
 */
using UnityEngine;

public class ColliderSizeComponent : MonoBehaviour {

    void Awake()
    {
        CircleCollider2D circle = gameObject.GetComponent<CircleCollider2D>();
        if (circle != null)
        {
            // The cast truncates the scale before multiplying, so a scale of 1.5 multiplies by 1.
            circle.radius *= (int)Main.Instance.SpriteScale;
        }
        BoxCollider2D box = gameObject.GetComponent<BoxCollider2D>();
        if (box != null)
        {
            box.size *= (int)Main.Instance.SpriteScale;
        }
    }
}
