/*
 * Counts elapsed time from the per-frame delta that EventManager passes in. It can be driven by
 * either the Update or the StepLogic event, and raises OnSecond whenever a whole second is
 * crossed. OnEvent is raised once the total elapsed time exceeds the target, and the timer
 * unsubscribes itself first.
 */
using UnityEngine;

public class TimeTrigger
{
	protected float timer;
	protected float currentTime;
	public int RemainingTime {
		get {
			// Truncated: target 10 with 3.7 elapsed gives 6.
			return (int)(timer - currentTime);
		}
	}
	public int CurrentTime {
		get {
			return (int)(currentTime);
		}
	}
	public event SimpleDelegate OnEvent;
	public event SimpleDelegate OnSecond;
	
	public void Start(float timer, bool ignoretimescale = false) {
		// A restart of a running timer drops its old subscription, so it never steps twice.
		Stop();
		currentTime = 0;
		this.timer = timer;
		if (ignoretimescale) {
			EventManager.Instance.Update +=  OnUpdate;
		} else {
			EventManager.Instance.StepLogic +=  OnUpdate;
		}
	}
	public void Stop() {
		// Both are removed because the timer does not record which event it joined; removing a
		// handler that is not subscribed has no effect.
		EventManager.Instance.StepLogic -=  OnUpdate;
		EventManager.Instance.Update -=  OnUpdate;
	}
	
	protected void OnUpdate(float dt) {
		// From 2.9 with a delta of 0.2, ct is 2 and nct is 3, so OnSecond fires once; a delta
		// spanning several seconds still fires it only once.
		var ct = (int)currentTime;
		currentTime += dt;
		var nct = (int)currentTime;
		
		if (OnSecond != null && ct != nct) {
			OnSecond();	
		}
		
		if (currentTime > timer) {
			// Unsubscribing before OnEvent lets a handler call Start again to restart cleanly.
			Stop();
			if (OnEvent != null) {
				OnEvent();
			}
		}
	}
	
	public void ClearEvent() {
		// Only OnEvent subscribers are removed; OnSecond keeps its subscribers.
		if (OnEvent != null) {
			foreach(var d in OnEvent.GetInvocationList()) {
				OnEvent -= (SimpleDelegate)d;
			}
		}		
	}	
	
}
