/*
 * Makes an object touchable through Futile's touch manager while enabled, and raises OnTouch when
 * a touch begins on the sprite of its ISpriteContainer. The hit area is the sprite's texture
 * rectangle grown by expansionAmount, measured in the sprite's local space.
 */
using UnityEngine;

public class ToucheableComponent : MonoBehaviour, FSingleTouchableInterface, FCapturedTouchableInterface {
    public event SimpleDelegate OnTouch;

    public int touchpriority = 1;
    public float expansionAmount = 10;

    public void OnEnable() {
        Futile.touchManager.AddSingleTouchTarget(this);
    }

    public void OnDisable() {
        Futile.touchManager.RemoveSingleTouchTarget(this);
    }

    public bool HandleSingleTouchBegan(FTouch touch) {
        var scont = gameObject.GetComponent(typeof(ISpriteContainer)) as ISpriteContainer;
        var sprite = scont.Sprite;
        // The object must have an ISpriteContainer with a non-null Sprite, because both are used
        // without checks.
        if (!scont.Container.isVisible || sprite.stage == null) {
            return false;
        }

        Vector2 localPos = sprite.StageToLocal(touch.position);
	
		if (sprite.textureRect.CloneWithExpansion(expansionAmount).Contains(localPos)) { 
			if (OnTouch != null) {
				OnTouch();
			}
			return true;
		}
        return false;
    }

    public void HandleSingleTouchMoved(FTouch touch) {
    }

    public void HandleSingleTouchEnded(FTouch touch) {
    }

    public void HandleSingleTouchCanceled(FTouch touch) {
    }

    public int touchPriority {
        get { return this.touchpriority; }
    }


}
