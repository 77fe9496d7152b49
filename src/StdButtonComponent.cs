/*
 * Unity component that builds a button from its inspector fields and hangs it under the sprite
 * container of its parent GameObject. The GameObject's transform drives the button: each frame
 * while the button is visible, Update copies the transform's position and scale into it. Press,
 * release and bump feedback work by tweening the GameObject's scale, which reaches the button
 * through Update or through the bump callback. Disabling the component stops its tweens and
 * detaches the button.
 */
using UnityEngine;

public class StdButtonComponent : MonoBehaviour, ISpriteContainer {

	/// <summary>
	/// Null until Create runs; Sprite, Container, Btn, Parent and the show/enable methods all read
	/// it.
	/// </summary>
	protected StdButton btn;
	public FSprite Sprite {
		get {
			return btn.sprite;
		}
	}
	
	public FContainer Container {
		get {
			return btn;
		}
	}
	
	public StdButton Btn  {
		get {
			return btn;
		}
	}
	
	protected FContainer parent;
	
	public string text = string.Empty;
	public string btnnormal = "btnNormal.png";
	public string btnclicked = "btnNormal.png";

	public string fontName = "LuckiestGuy";
	public Color color = Color.white;
	public Color fontColor = Color.white;
	public int fontSize = 32;
	public float width = 64;
	public float height = 32;
	public bool sliced = true;
	
	/// <summary>
	/// The setter ignores its value, and the getter returns the button, the same as Container.
	/// </summary>
	public FContainer Parent { 
		get { 
			return btn; 
		} set {
			
		} 
	}	
	
	public void Awake() {

	}	
	
	/// <summary>
	/// May be called before Start to build the button early; Start only calls it when btn is still
	/// null. The label is added only for non-empty text and is upper-cased.
	/// </summary>
	public void Create() {
		btn = new StdButton(width ,height, btnnormal, btnclicked, sliced);
		btn.SetElements(btnnormal, btnclicked, btnnormal);
		if (text != string.Empty) {
			btn.AddLabel(fontName, text.ToUpper(), fontColor, fontSize);
		}
		btn.SignalPress += BtnDown;
		btn.SignalRelease += BtnUp;
		btn.sprite.color = color;
	}
	
	public void Start() {
		if (btn == null) {
			Create();
		}
		// Needs a parent transform; if the parent has no ISpriteContainer, the button is not
		// attached and parent stays null.
		var parentSpriteContainer = gameObject.transform.parent.gameObject.GetComponent(typeof(ISpriteContainer)) as ISpriteContainer;
		if (parentSpriteContainer != null) {
			parent = parentSpriteContainer.Container;
			parent.AddChild(btn);
		}
		btn.SetPosition(gameObject.transform.position.x, gameObject.transform.position.y);
	}
	public void OnDisable() {
		iTween.Stop(gameObject);
		if (parent != null) {
			parent.RemoveChild(btn);
		}
	}
	
	public void Hide() {
		iTween.Stop(gameObject);
		// Stopping the tweens first freezes the scale, and while hidden Update stops syncing the
		// position and scale.
		btn.isVisible  = false;
	}

	public void Show() {
		btn.isVisible  = true;
	}
	
	public void Desactivate() {
		btn.isEnabled  = false;
	}
	
	public void Activate() {
		btn.isEnabled = true;
	}
	
	public void Mirror() {
		btn.sprite.Mirror = true;
	}
	
	protected void BtnDown(FButton b) {
		iTween.Stop(gameObject);
		// Grows toward 1 + 0.1 × SpriteScale, e.g. 1.2 when SpriteScale is 2, over 0.2 s even
		// while time is paused.
		iTween.ScaleTo(gameObject ,iTween.Hash( "scale",  new Vector3(1 + 0.1f * Main.Instance.SpriteScale, 1 + 0.1f * Main.Instance.SpriteScale, 0), "time", 0.2f, "ignoretimescale", true ));	
	}
	protected void BtnUp(FButton b) {
		iTween.Stop(gameObject);
		iTween.ScaleTo(gameObject ,iTween.Hash( "scale",  new Vector3(1, 1, 0), "time", 0.2f, "ignoretimescale", true ));	
	}

	
	
	public void Bump() {
		iTween.Stop(gameObject);
		// Loops a punch on the GameObject scale, and iTween calls updatebump by name on every
		// update.
		iTween.PunchScale(gameObject ,iTween.Hash( "amount",  new Vector3(0.2f, 0.2f, 0), "time", 1, "onupdate","updatebump", "looptype", iTween.LoopType.loop, "ignoretimescale", true ));
		
	}
	public void StopBump() {
		iTween.Stop(gameObject);
		// Only the button's uniform scale is reset; the GameObject scale keeps whatever the tween
		// left.
		btn.scale = 1;
	}
	
	/// <summary>
	/// Called by iTween through its name string, so renaming it silently stops the bump from
	/// reaching the button.
	/// </summary>
	protected void updatebump() {
		btn.scale = gameObject.transform.localScale.x;
	}
	
	
	void Update () {
		if (btn.isVisible ) {
			btn.SetPosition (gameObject.transform.position.x, gameObject.transform.position.y);
			btn.scaleX = gameObject.transform.localScale.x;
			btn.scaleY = gameObject.transform.localScale.y;
		}

	}
		
}
