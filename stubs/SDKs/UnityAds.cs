// Stand-in for the Unity Ads package (UnityEngine.Advertisements): no video is ever ready, unless a test makes one ready.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		static ShowResult? answer;

		// For tests only: makes a video ready whose showing ends with the given result; each start has none ready again.
		public static void SetVideoResultForTest(ShowResult result) { answer = result; }

		public static void Initialize(string appId, bool testMode) { answer = null; }
		public static bool isReady() { return answer != null; }

		public static void Show(string zoneId, ShowOptions options) { if (answer != null) options.resultCallback(answer.Value); }
	}

	public class ShowOptions
	{
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public enum ShowResult { Failed, Skipped, Finished }
}
