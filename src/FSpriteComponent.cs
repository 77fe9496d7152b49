/*
 * Draws a static Futile sprite for a GameObject inside its own container, which tracks the
 * object's x, y+z and z rotation every frame. Awake creates the sprite, so other components can
 * read it before Start runs. Start then attaches the container to the parent object's sprite
 * container. Optional iTween loops pulse the scale and bob the sprite up and down, or swing its
 * rotation, through the callbacks named in their hashes.
 */
using UnityEngine;

public class FSpriteComponent : MonoBehaviour, ISpriteContainer {

    protected FSprite sprite = null;
    protected FContainer container = new FContainer();
    protected FContainer parent = null;

    public string spriteID = "Futile_White";
    public float anchorX =  0.5f;
	public float anchorY = 0.5f;
    public float angle = 0;
	public float scale = 1f;

    public FSprite shadowsprite;

    private float height;

	public FSprite Sprite {
		get { return sprite;}
	}

	public FContainer Container {
		get { return container; }
	}

	public FContainer Parent {
		set {
            // Detaching from the old parent first keeps the container in only one parent at a
            // time.
            if (parent != null) {
                parent.RemoveChild(container);
            }
			parent = value;
			parent.AddChild(container);
		}
		get { return parent; }
	}

	public bool Mirror { get; set; }

    void Awake()
    {
        sprite = SpriteManager.Instance.CreateSprite<FSprite>(spriteID);
        sprite.rotation = angle;
        sprite.anchorX = anchorX;
        sprite.anchorY = anchorY;
        sprite.Mirror = Mirror;
	    sprite.scale = scale;

        container.SetPosition(gameObject.transform.position.x, (gameObject.transform.position.y + gameObject.transform.position.z));
        container.AddChild(sprite);
        container.isVisible = true;
    }

    public void ChangeSprite(string spriteid)
    {
        // The new element is looked up in the atlas by name, and HandleElementChanged then updates
        // the sprite for it.
        sprite.element = Futile.atlasManager.GetElementWithName(spriteid);
        sprite.rotation = angle;
        sprite.HandleElementChanged();
    }

	public void Start() {
		if (container.container == null) {
			var scont = gameObject.transform.parent.gameObject.GetComponent(typeof(ISpriteContainer)) as ISpriteContainer;
			if (scont != null) {
				Parent = scont.Container;
			}
		}

		container.SetPosition(gameObject.transform.position.x, (gameObject.transform.position.y + gameObject.transform.position.z));
		container.isVisible = true;
	}

    /// <summary>
    /// Puts back what OnDisable took away: the sprite first in the container, the container in
    /// its parent.
    /// </summary>
    public void OnEnable()
    {
        container.AddChildAtIndex(sprite, 0);
        if (parent != null) {
            parent.AddChild(container);
        }
    }

    public void OnDisable()
    {
        container.RemoveChild(sprite);
        if (parent != null) {
            parent.RemoveChild(container); 
        }
    }


	void Update () {
	    // Example: y 50 and z 10 give a sortZ of -60 and a drawn y of 60.
	    container.sortZ = -gameObject.transform.position.y - gameObject.transform.position.z;
	    container.SetPosition(gameObject.transform.position.x, (gameObject.transform.position.y + gameObject.transform.position.z));
        container.rotation = - gameObject.transform.rotation.eulerAngles.z;
	}

    public void StartScaleAnim()
    {
        // Saves the sprite's current y as the base that UpdateHeight offsets and StopScaleAnim
        // restores.
        height = sprite.y;
        // Ping-pongs the transform's scale toward 1.1, and updatescaleanim copies its x scale onto
        // both the sprite and the shadow.
        iTween.ScaleTo(gameObject , iTween.Hash("scale", new Vector3(1.1f , 1.1f , 1f) , "time" , 1f , "onupdate", "updatescaleanim" , "looptype" , iTween.LoopType.pingPong , "easetype" , iTween.EaseType.easeInOutSine));
        // Drives UpdateHeight from 0 to 7 and back, so the sprite bobs up to 7 units above its
        // base.
        iTween.ValueTo(gameObject , iTween.Hash("from" , 0f , "to" , 7f , "time" , 1f , "easetype" , iTween.EaseType.easeInOutSine , "looptype" , iTween.LoopType.pingPong , "onupdate" , "UpdateHeight"));
    }

    public void StopScaleAnim()
    {
        // Stops every iTween on the object, including the rotate loop.
        iTween.Stop(gameObject);
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        // Called directly to push the reset scale of 1 onto both sprites; shadowsprite must
        // therefore be assigned.
        updatescaleanim();
        sprite.y = height;
    }

    public void StartRotateAnim(float delay)
    {
        // iTween amounts are in full turns, so 0.5 swings the transform half a turn about y and
        // back. updaterotateanim copies that y angle into the sprite's rotation.
        iTween.RotateBy(gameObject , iTween.Hash("amount" , new Vector3(0 ,0.5f, 0) , "delay", delay , "easetype" , iTween.EaseType.easeInOutSine , "onupdate" , "updaterotateanim" , "looptype" , iTween.LoopType.pingPong));
    }

    public void StopRotateAnim()
    {
        iTween.Stop(gameObject);
        sprite.rotation = 0;
    }

    protected void updatescaleanim()
    {
        sprite.scale = gameObject.transform.localScale.x;
        shadowsprite.scale = gameObject.transform.localScale.x;
    }

    protected void updaterotateanim()
    {
        sprite.rotation = gameObject.transform.localRotation.eulerAngles.y;
    }

    void UpdateHeight(float h)
    {
        sprite.y = height + h;
    }
}
