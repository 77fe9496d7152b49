// Stand-in for the Amazon GameCircle SDK (AGSClient, AGSLeaderboardsClient): the service never becomes ready.
#pragma warning disable CS0067
using System;

public class AGSClient
{
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
	{
		if (ServiceNotReadyEvent != null) ServiceNotReadyEvent("GameCircle is not available");
	}
}

public class AGSLeaderboardsClient
{
	public static void SubmitScore(string leaderboardId, long score) { }
	public static void ShowLeaderboardsOverlay() { }
}
