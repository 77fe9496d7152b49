/*
 * Shakes its GameObject for a set time: StartShake records the resting position and hooks Shake
 * onto EventManager's per-frame Update, and Shake chases random offsets until time runs out, then
 * unhooks itself and puts the object back at that position.
 */
using UnityEngine;
using WellFired;

public class CameraShake : MonoBehaviour {
	
	public float currentime;
	
	public float shakeTimer;
	public float shakeAmount = 3f;
	public float shakeSpeed = 150f;
	
	public bool  isShaking = false;
	
	Vector3 originalPos;
	Vector3 newPos;
	
	private static CameraShake m_instance = null;
	
	public static CameraShake Instance 
	{
		get
		{
			return m_instance;
		}
	}
	
	void Awake()
	{
		m_instance = this;
	}
	
	public void StartShake(float timer, float amount = 3, float speed = 150)
	{
		// Restoring first stops a restart from capturing a shaken offset as the resting position.
		if(isShaking)
			gameObject.transform.position = originalPos;
		shakeTimer = timer;
		currentime = timer;
		shakeAmount = amount;
		shakeSpeed = speed;
		originalPos = gameObject.transform.position;
		EventManager.Instance.Update -= Shake;
		EventManager.Instance.Update += Shake;
	}
	
	private float easeInOutSine(float start, float end, float value)
	{
		end -= start;
		return -end * 0.5f * (Mathf.Cos(Mathf.PI * value) - 1) + start;
	}
	
	public void Shake(float dt)
	{
		if(currentime > 0)
		{
			isShaking = true;
			if(Vector3.Distance(newPos, gameObject.transform.position) <= shakeAmount/30.0f)
			{
				// A new target is picked only once the last one is nearly reached (within 0.1 for
				// an amount of 3). Its radius is shakeAmount times an ease of the remaining
				// fraction: 1 gives 1, 0.5 gives 0.5 and 0 gives 0, so the shake fades out.
				newPos = originalPos + UnityEngine.Random.insideUnitCircle.ToVector3() * shakeAmount * easeInOutSine(0, 1, currentime/shakeTimer);
			}
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, newPos, dt*shakeSpeed);
			currentime -= dt;
		}
		else
		{
			EventManager.Instance.Update -= Shake;
			currentime = 0f;
			gameObject.transform.position = originalPos;
			isShaking = false;
		}
	}
}
