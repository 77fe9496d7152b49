/*
 * Moves an object along a bouncing throw between two points, advanced on each StepLogic event. The
 * straight path is split into numbounce equal hops: x and y move linearly while z follows a sine
 * arch. Each later hop reaches half the height of the previous one, and OnThrowFinish fires when
 * the last hop ends.
 */
using UnityEngine;

public class ThrowableComponent : MonoBehaviour {
    public event SimpleDelegate OnThrowFinish;
	
	public Vector3 from;
    public Vector3 to;
    public float height;
    public float time;
    public int numbounce;

    protected int current_bounce;
    protected float current_time;
    protected float current_height;

    public void OnDisable()
    {
        EventManager.Instance.StepLogic -= ThrowUpdate; 
    }

    public void Throw(Vector3 from, Vector3 to, float height, float time, int numbounce = 1)
    {
        this.numbounce = numbounce;
        this.from = from;
        this.to = to;
        this.height = height;
        // time now holds the duration of one hop: a 2 second throw with 2 bounces gives 1 second
        // per hop.
        this.time = time / numbounce;
        current_bounce = 0;
        current_time = 0;
        current_height = 0;
        // Unsubscribing first keeps a throw that starts before the last one ends from stepping twice.
        EventManager.Instance.StepLogic -= ThrowUpdate;
        EventManager.Instance.StepLogic += ThrowUpdate;
    }

	protected void ThrowUpdate (float dt) {
        current_time += dt;
        float it = Mathf.Clamp01(current_time / time);
        float h = Mathf.Sin(it * Mathf.PI);
        // Progress along the line is finished hops plus the current hop's fraction; for example,
        // bounce 1 at 0.5 of 2 hops gives 0.75.
        float vx = Mathf.Lerp(from.x, to.x, (current_bounce + it) / numbounce);
        float vy = Mathf.Lerp(from.y, to.y, (current_bounce + it) / numbounce);
        float vz = current_height + height * h;
        gameObject.transform.position = new Vector3(vx, vy, vz);
        if (current_time >= time)
        {
            current_bounce += 1;
            if (current_bounce < numbounce)
            {
                // Leftover time carries into the next hop instead of being dropped.
                current_time -= time;
                height = height / 2;
            }
            else {
                EventManager.Instance.StepLogic -= ThrowUpdate; 
                if (OnThrowFinish != null)
                {
                    OnThrowFinish();
                }
            }
        }
	}
}
