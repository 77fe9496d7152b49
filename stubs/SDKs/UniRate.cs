// Stand-in for the UniRate rating plugin (UniRate): there is no store page to open.
using UnityEngine;

public class UniRate : MonoBehaviour
{
	static UniRate instance;

	public static UniRate Instance
	{
		get
		{
			if (instance == null) instance = new GameObject("UniRate").AddComponent<UniRate>();
			return instance;
		}
	}

	public void OpenRatePage() { }
}
