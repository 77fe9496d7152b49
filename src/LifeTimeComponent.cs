/*
 * Destroys its object once lifetime seconds have passed, counted down on each StepLogic event.
 */
using UnityEngine;

public class LifeTimeComponent : MonoBehaviour {
    public float lifetime = 10;

	// Use this for initialization
	void Start () {
        EventManager.Instance.StepLogic += OnStepLogic;
	}
    void OnDisable() 
    {
        EventManager.Instance.StepLogic -= OnStepLogic;
        
    }

    void OnStepLogic(float dt)
    {
        lifetime -= Time.smoothDeltaTime;
        if (lifetime <= 0)
        {
            Object.Destroy(gameObject);
            // Unsubscribing here stops any further steps before destruction completes.
            EventManager.Instance.StepLogic -= OnStepLogic;
        }
    }


}
