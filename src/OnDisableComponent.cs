using UnityEngine;

public class OnDisableComponent : MonoBehaviour {
    public SimpleDelegate OnDisableEvent;
    
    void Destroy()
    {
        Object.Destroy(gameObject);
    }

	/// <summary>
	/// OnDisableEvent runs from OnDestroy, when the object is destroyed.
	/// </summary>
	void OnDestroy () {
        if (OnDisableEvent != null)
        {
            OnDisableEvent();
        }
	}
	
}
