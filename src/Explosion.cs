/*
 * Plays a short blast whose sprite and collider grow from almost nothing to full radius over the
 * timer while the sprite fades from black to white, then spawns smoke and destroys itself. Awake
 * builds the sprite inside its own container. Start attaches that container to the parent object's
 * sprite container and caches the collider. Update drives the growth each frame.
 */
using UnityEngine;

public class Explosion : MonoBehaviour, ISpriteContainer
{
    protected FContainer parent;
    protected FSprite sprite;
    protected FContainer container = new FContainer();
    /// <summary>
    /// Duration in seconds; currenttime counts down from it, so currenttime / timer runs from 1 to
    /// 0.
    /// </summary>
    protected float timer = 0.25f;
    protected float currenttime = 0.25f;
    protected float explosionradius = 20;

    protected CircleCollider2D expcollider;
    public Explosion ()
    {
    }

    public FSprite Sprite
    {
        get
        {
            return sprite;
        }
    }
    public FContainer Container
    {
        get
        {
            return container;
        }
    }

    public FContainer Parent
    {
        get
        {
            return parent;
        }
        set
        {
            if (parent != null)
            {
                parent.RemoveChild (container);
            }
            parent = value;
            parent.AddChild (container);
        }
    }

    void Awake ()
    {
        this.gameObject.tag = "Explosion";
        sprite = new FSprite ("explosioncircle.png");
        sprite.scale = 0.1f;

        // Drawn y is world y plus z, so depth shifts the sprite vertically.
        container.SetPosition (gameObject.transform.position.x, gameObject.transform.position.y + gameObject.transform.position.z);
        container.AddChild (sprite);
        container.isVisible = true;
    }

    public void Start ()
    {
        FSoundManager.PlaySound ("FX_Explosion_02");
        // Attaches only when no container holds it yet, using the component on the transform
        // parent's object.
        if (container.container == null) {
            ISpriteContainer spriteContainer = (this.gameObject.transform.parent.gameObject.GetComponent (typeof(ISpriteContainer)) as ISpriteContainer);
                if (spriteContainer != null) {
                    spriteContainer.Container.AddChild (container);
                }
        }
        container.SetPosition (gameObject.transform.position.x, gameObject.transform.position.y + gameObject.transform.position.z);
        container.isVisible = true;
        currenttime = timer;

        expcollider = this.gameObject.GetComponent<CircleCollider2D>();
    }

    public void OnDisable ()
    {
        container.RemoveChild (sprite);
        if (parent != null) {
            parent.RemoveChild (container);
        }
    }

    float easeInQuad (float start, float end, float value)
    {
        end -= start;
        return end * value * value + start;
    }

    float easeInOutQuad (float start, float end, float value)
    {
        value /= .5f;
        end -= start;
        if (value < 1)
            return end * 0.5f * value * value + start;
        value--;
        return -end * 0.5f * (value * (value - 2) - 1) + start;
    }

    void Update ()
    {
        currenttime -= Time.smoothDeltaTime;

        // At t = 1 the radius is 0.1, and at t = 0 it is 20; halfway, t = 0.5 gives 10.05.
        float tempradius = Mathf.Lerp (explosionradius, 0.1f, (currenttime / timer));
        expcollider.radius = tempradius;
        // Reduces to 1 - t², so t = 0.5 gives 0.75.
        float tempalpha = easeInQuad (1f, 0.0f, currenttime / timer);
        sprite.color = new Color (tempalpha, tempalpha, tempalpha);
        // Scale is the diameter over 40, so full radius 20 gives scale 1.
        sprite.scale = (2* tempradius) / 40f;

        // This last frame already has a negative time, and Lerp clamps it, so the radius holds at
        // 20.
        if (currenttime < 0) {
            EntityFactory.CreateFX (Main.Instance.Gamepage.GetSpriteContainer(), gameObject.transform.position, 0, "smoke", "cycle", true);
            Destroy (gameObject);
        }
    }
}
