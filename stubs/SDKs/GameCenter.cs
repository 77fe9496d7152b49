// Stand-in for the Game Center sign-in plugin (GameCenterManager): the player is never signed in.
using System;

public class GameCenterManager
{
	static GameCenterManager instance;

	public static GameCenterManager Instance
	{
		get { Create(); return instance; }
	}

	public static void Create()
	{
		if (instance == null) instance = new GameCenterManager();
	}

	public static void RegisterAuthenticate() { }

	public void Authenticate(bool showUI, Action<bool> callback)
	{
		// The callback runs at once, inside this call, with false; Game Center sign-in answers
		// later, from the platform.
		if (callback != null) callback(false);
	}

	public void ShowLeaderboard(string leaderboardId) { }
	public void SubmitScore(int score, string leaderboardId) { }
	public void IssueChallengeWithLastScore() { }
	public void LoadScores() { }
	public void LoadFriends() { }

	public string GetPlayerAlias(string playerId) { return playerId; }
}
