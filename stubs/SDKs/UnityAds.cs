// Stand-in for the Unity Ads package (UnityEngine.Advertisements): no video is ever ready.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static void Initialize(string appId, bool testMode) { }
		public static bool isReady() { return false; }
		public static void Show(string zoneId, ShowOptions options) { }
	}

	public class ShowOptions
	{
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public enum ShowResult { Finished }
}
