/*
 * A component whose OnDestroy callback contains no statements.
 */
using UnityEngine;

public class ExplodeOnDestroyComponent : MonoBehaviour {
    
	void OnDestroy () 
    {
	}
}
