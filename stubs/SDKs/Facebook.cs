// Stand-in for the Facebook SDK (FB) and its sign-in facade (FacebookManager): never logged in.
using System;
using System.Collections.Generic;

public class FB
{
	/// <summary>
	/// Fixed at false in this stub; the Facebook SDK reports true once a user has logged in.
	/// </summary>
	public static bool IsLoggedIn { get { return false; } }
}

public class FacebookManager
{
	static readonly FacebookManager instance = new FacebookManager();

	public static FacebookManager Instance { get { return instance; } }

	public void Init() { }

	public bool CanSendFbMessage(string link, string picture, string name, string caption, string description)
	{
		return FB.IsLoggedIn;
	}

	public void SendFbMessage(string link, string picture, string name, string caption, string description, Action onCompleted) { }

	public void AppRequestDialog(string message, string title, Action<Dictionary<string, object>> callback) { }
}
