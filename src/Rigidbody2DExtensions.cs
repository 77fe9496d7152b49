/*
 * Pushes a 2D rigidbody away from a point with a force that shrinks linearly with distance, with
 * an optional fixed upward push.
 */
using UnityEngine;

public static class Rigidbody2DExtensions {
	public static void AddExplosionForce (this Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius) {
		var dir = (body.transform.position - explosionPosition);
		// Radius 10 at distance 4 gives 0.6 of the force; beyond the radius the factor turns
		// negative, and at the centre dir is zero, so no force is added.
		var wearoff = 1 - (dir.magnitude / explosionRadius);
		body.AddForce ((dir.normalized * explosionForce) * wearoff);
	}
	
	public static void AddExplosionForce (this Rigidbody2D body,float explosionForce, Vector3 explosionPosition, float explosionRadius, float upliftModifier) {
		var dir = (body.transform.position - explosionPosition);
		var wearoff = 1 - (dir.magnitude / explosionRadius);
		var baseForce = (dir.normalized * explosionForce)  * wearoff;
		body.AddForce (baseForce);
		// The uplift does not depend on distance: force 100, modifier 2, radius 10 adds 80
		// straight up.
		var wearoffY = 1 - (upliftModifier / explosionRadius);
		var upliftWearoff = (Vector2.up * explosionForce) * wearoffY;
		body.AddForce (upliftWearoff);
	}
}
