/*
 * Delegate types for per-frame ticks and for object or GameObject callbacks.
 */
using UnityEngine;

public delegate void UpdateTickDelegate(float dt);

public delegate void ObjectDelegate(object o);

public delegate void GameObjectDelegate(GameObject go);
