using UnityEngine;

public class DestroyPolicyComponent : MonoBehaviour {
    
	// Update is called once per frame
	void Update () 
    {
        // Removes the object once it drops below y = -100.
        if (gameObject.transform.position.y < -100)
        {
            Object.Destroy(gameObject);
        }
	}
}
