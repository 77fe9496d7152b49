/*
 * Has no members; it only adds a component type to an object.
 */
using UnityEngine;

public class EnemyComponent : MonoBehaviour {
}
