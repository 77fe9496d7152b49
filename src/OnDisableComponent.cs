using UnityEngine;

public class OnDisableComponent : MonoBehaviour {
    public SimpleDelegate OnDisableEvent;
    
    void Destroy()
    {
        Object.Destroy(gameObject);
    }

	/// <summary>
	/// OnDisableEvent runs when the component or its object is disabled, and on destruction while
	/// enabled.
	/// </summary>
	void OnDisable () {
        if (OnDisableEvent != null)
        {
            OnDisableEvent();
        }
	}
	
}
