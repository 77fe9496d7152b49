using UnityEngine;

public class WebViewTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// OnGUI runs for every GUI event, so the back control is drawn while this component is
	/// enabled.
	/// </summary>
	void OnGUI () {
		KitchenSink.OnGUIBack();
	}
	
}
