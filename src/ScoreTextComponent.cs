/*
 * Shows a score as a floating label. Start builds the label, moves the object 60 units up and
 * fades the label from alpha 1 to 0 over one second, then destroys the object when the fade
 * completes. Parent must be set before the component is disabled, because OnDisable removes the
 * container from it.
 */
using UnityEngine;

public class ScoreTextComponent : MonoBehaviour, ISpriteContainer {
    protected FDFontLabel label;
    protected FContainer container = new FContainer();
    protected FContainer parent = null;

    protected Color color = new Color(1, 1, 1, 1);

    public string score = "1000";

	public FSprite Sprite {
		get { return null; }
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

    void Start()
    {
        // Font size scales with the truncated sprite scale, for example 32 at scale 1 and 64 at
        // scale 2.
        label = new FDFontLabel("VAGRoundedBT" , score , 32 * (int)Main.Instance.SpriteScale);
        label.color = Color.white;
        label.anchorX = 0.5f;
        label.anchorY = 0f;

        container.SetPosition(gameObject.transform.position.x, (gameObject.transform.position.y + gameObject.transform.position.z));
        container.AddChild(label);
        container.isVisible = true;
        iTween.MoveTo(gameObject , iTween.Hash("position" , gameObject.transform.position + new Vector3(0 , 60 , 0) , "easetype" , iTween.EaseType.linear));
        iTween.ValueTo(gameObject , iTween.Hash("from" , 1.0f , "to" , 0f , "time" , 1f , "easetype" , iTween.EaseType.linear , "onupdate" , "UpdateAlpha", "oncomplete", "onfadecomplete"));
    }

    public void OnDisable()
    {
        iTween.Stop(gameObject);
        container.RemoveChild(label);
        parent.RemoveChild(container);
    }

    protected void onfadecomplete()
    {
        Object.Destroy(gameObject);
    }

    void UpdateAlpha(float a)
    {
        label.color = new Color(label.color.r, label.color.g, label.color.b, a);
    }

	void Update () {
        // Unlike the sprite components, this does not add z to y.
        container.SetPosition(gameObject.transform.position.x, (gameObject.transform.position.y));
	}
	
}
