/*
 * An FSpriteComponent whose sprite is plain white drawn at alpha zero, so the object has a sprite
 * area that cannot be seen.
 */
using UnityEngine;

public class InvisibleSpriteComponent : FSpriteComponent {
    public InvisibleSpriteComponent()
        : base()
    {
        spriteID = "Futile_White";
    }

    void Awake()
    {
        sprite = SpriteManager.Instance.CreateSprite<FSprite>(spriteID);
        sprite.alpha = 0;
        container.SetPosition(gameObject.transform.position);
        container.AddChild(sprite);
    }
}
