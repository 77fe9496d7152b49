// Stand-in for the Flurry analytics SDK (FlurryAgent): records nothing.
using System.Collections.Generic;

public class FlurryAgent
{
	static readonly FlurryAgent instance = new FlurryAgent();

	public static FlurryAgent Instance { get { return instance; } }

	public void onStartSession(string apiKey) { }
	public void logEvent(string eventName) { }
	public void logEvent(string eventName, Dictionary<string, string> parameters) { }
}
