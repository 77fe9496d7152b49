using UnityEngine;

public class CarComponent : MonoBehaviour {
    public Vector3 SpeedDir = new Vector3();

	// Use this for initialization
	void Start () 
    {
		// Velocity is set once at start; later edits to SpeedDir have no effect.
		rigidbody2D.velocity = SpeedDir;
	}
}
