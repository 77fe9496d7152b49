/*
 * Shows an animated Futile sprite for a GameObject and moves its container to the object's x and
 * y+z every frame. PlayAnim only records the requested animation. Update compares that request
 * with the last played one and, if the state or loop flag differs, plays the clip named in
 * animnames, so requests made before Start take effect on the first Update. Start creates the
 * sprite and, if the container has no parent yet, attaches it to the parent object's sprite
 * container. OnDisable and OnEnable detach and reattach the sprite and the container.
 */
using UnityEngine;
using System;

public class FAnimatedSpriteComponent : MonoBehaviour, ISpriteContainer {

    /// <summary>
    /// Equality compares only state and loop and ignores endEvent, so a request that differs only
    /// in its end action does not replay the clip.
    /// </summary>
    protected class AnimState {
        public int state;
        public bool loop;
        public Action endEvent;

        public AnimState() {
            // Both instances start at -1 with loop true, so they compare equal and Update plays
            // nothing until PlayAnim asks for a clip.
            Set(-1, true, null);
        }

		public AnimState(int _state, bool _loop, Action _endEvent) {
			Set(_state, _loop, _endEvent);
		}

		public void Set(int _state, bool _loop, Action _endEvent) {
            state = _state;
            loop = _loop;
            endEvent = _endEvent;
        }

		public void Set(AnimState state) {
			Set(state.state, state.loop, state.endEvent);
		} 

        public override bool Equals(object obj) {
            if (obj is AnimState)
                return this == (AnimState)obj;
            return false;
        }

        public override int GetHashCode() {
            return state.GetHashCode() * loop.GetHashCode();
        }

        public static bool operator ==(AnimState a, AnimState b) {
            return (a.state == b.state) && (a.loop == b.loop);
        }

        public static bool operator !=(AnimState a, AnimState b) {
            return (a.state != b.state) ||  (a.loop != b.loop);
        }
    }

    protected FAnimatedSpriteInstance sprite = null;
    protected FContainer container = new FContainer();
    protected FContainer parent = null;

    public string spriteID = string.Empty;
    public string[] animnames = { 
        string.Empty
    };

    public float angle = 0;
    public float scale = 1f;

    protected AnimState anim_state = new AnimState();
    protected AnimState current_anim_state = new AnimState();

    public FSprite Sprite {
        get { return sprite;}
    }

    public FContainer Container {
        get { return container; }
    }

    public FContainer Parent {
        set {
            parent = value;
            parent.AddChild(container);
        }
        get { return parent; }
    }

    public bool Mirror { get; set; }

    public void PlayAnim(int anim, bool loop = true, Action endanimaction = null) {
        anim_state.Set(anim, loop, endanimaction);
    }

	public void Start() {
	    sprite = SpriteManager.Instance.CreateSprite<FAnimatedSpriteInstance>(spriteID);
		sprite.rotation = angle;
	    sprite.scale = scale;
        sprite.Mirror = Mirror;

		// If the first clip is named "loop" or "cycle", it is requested at index 0 automatically,
		// keeping whatever loop flag and end action were already set.
		if (animnames.Length > 0) {
			if (animnames[0] == "loop" || animnames[0] == "cycle") {
				this.PlayAnim(0, anim_state.loop, anim_state.endEvent);
			}
		}

        container.AddChildAtIndex(sprite, 0);

		// The Unity parent's sprite container is used only when nothing has attached this
		// container yet.
		if (container.container == null) {
			var scont = gameObject.transform.parent.gameObject.GetComponent(typeof(ISpriteContainer)) as ISpriteContainer;
			if (scont != null) {
				Parent = scont.Container;
			}
		}

	    // Because z is added to y, a positive z draws the sprite higher on screen.
	    container.SetPosition(gameObject.transform.position.x, (gameObject.transform.position.y + gameObject.transform.position.z));
	    container.isVisible = true;
	}

    /// <summary>
    /// Puts back what OnDisable took away; the sprite exists only once Start has run.
    /// </summary>
    public void OnEnable()
    {
        if (sprite != null) {
            container.AddChildAtIndex(sprite, 0);
        }
        if (parent != null) {
            parent.AddChild(container);
        }
    }

    public void OnDisable()
    {
        if (sprite != null) {
            container.RemoveChild(sprite);
        }
        if (parent != null) {
            parent.RemoveChild(container); 
        }
    }


	void Update () {
	    container.SetPosition(gameObject.transform.position.x, (gameObject.transform.position.y + gameObject.transform.position.z));

        if (current_anim_state != anim_state) {
            sprite.PlayAnim(animnames[anim_state.state], anim_state.loop, anim_state.endEvent);
            current_anim_state.Set(anim_state);
        }
	}
}
