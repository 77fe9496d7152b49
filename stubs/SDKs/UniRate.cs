// Stand-in for the UniRate rating plugin (UniRate): the ask for the store's rate page is printed.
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

	public void OpenRatePage()
	{
		System.Console.Out.WriteLine("rate: store page");
	}
}
