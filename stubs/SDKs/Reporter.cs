// Stand-in for the Reporter in-game log viewer asset (Reporter): it draws nothing.
using UnityEngine;

public class Reporter : MonoBehaviour
{
	public void OnGUIDraw() { }
}
