/*
 * Forwards each OnGUI call to the Reporter on the same object, which is looked up in Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
    
	private Reporter reporter;

	void Awake ()
	{
		reporter = gameObject.GetComponent<Reporter>();	
	}
    

	void OnGUI ()
	{
		reporter.OnGUIDraw();
	}
}
