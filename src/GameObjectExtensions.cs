/*
 * Small helpers for GameObjects and vectors: creating a parented child, converting between 2D and
 * 3D vectors, and finding the sprite container attached to an object.
 */
using UnityEngine;

public static class GameObjectExtensions {
	
	public static GameObject CreateChild(this GameObject parent, string childname = "GameObject") {
		var go = new GameObject(childname);
		go.transform.parent = parent.transform;
		return go;
	}
	
	/// <summary>
	/// The z value is dropped, and converting back gives z = 0.
	/// </summary>
	public static Vector2 ToVector2(this Vector3 vec) {
		return new Vector2(vec.x, vec.y);
	}
	public static Vector3 ToVector3(this Vector2 vec) {
		return new Vector3(vec.x, vec.y);
	}
	
	public static FContainer GetSpriteContainer(this GameObject go) {
		// The object must carry a component implementing ISpriteContainer; otherwise the cast
		// yields null and reading Container throws.
		var spriteContainer = go.GetComponent(typeof(ISpriteContainer)) as ISpriteContainer;
		return spriteContainer.Container;
	}
	

}
