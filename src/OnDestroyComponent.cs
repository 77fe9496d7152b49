/*
 * Calls OnDestroyEvent, if it is set, when Unity destroys the object.
 */
using UnityEngine;

public class OnDestroyComponent : MonoBehaviour {
    public SimpleDelegate OnDestroyEvent;
    
    void Destroy()
    {
        Object.Destroy(gameObject);
    }

	void OnDestroy () {
        if (OnDestroyEvent != null)
        {
            OnDestroyEvent();
        }
	}
	
}
