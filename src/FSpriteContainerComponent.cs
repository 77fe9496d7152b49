/*
 * Gives a GameObject an empty Futile container that child sprite components can attach to. It
 * keeps the container at the object's x and y+z every frame, with sortZ set to -(y+z). The
 * container stays hidden from Awake until Start has placed it in the parent object's sprite
 * container, if there is one.
 */
using UnityEngine;

public class FSpriteContainerComponent : MonoBehaviour, ISpriteContainer
{
    protected FContainer container = new FContainer();
    protected FContainer parent = null;

    public FSprite Sprite
    {
        get { return null; }
    }

    public FContainer Container
    {
        get { return container; }
    }

    public FContainer Parent
    {
        set
        {
            if (parent != null)
            {
                parent.RemoveChild(container);
            }
            parent = value;
            parent.AddChild(container);
        }

        get { return parent; }
    }

    void Awake()
    {
        container.isVisible = false;
        // This first position uses raw x and y; Start and Update replace it with x and y+z.
        container.SetPosition(gameObject.transform.position);
    }

    public void Start()
    {
        var scont = gameObject.transform.parent.gameObject.GetComponent(typeof(ISpriteContainer)) as ISpriteContainer;
        if ((container.container == null) && (scont != null))
        {
            scont.Container.AddChild(container);
        }

        container.SetPosition(gameObject.transform.position.x, (gameObject.transform.position.y + gameObject.transform.position.z));
        container.isVisible = true;
    }

    public void OnDisable()
    {
        // There is no OnEnable here, so after being re-enabled the container stays detached until
        // something sets Parent.
        container.RemoveFromContainer();
    }

    void Update()
    {
        container.sortZ = -gameObject.transform.position.y - gameObject.transform.position.z;
        container.SetPosition(gameObject.transform.position.x, (gameObject.transform.position.y + gameObject.transform.position.z));
    }
}
