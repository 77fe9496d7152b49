// Stand-in for the Google Analytics plugin (GoogleAnalytics): records nothing.
public class GoogleAnalytics
{
	public static void LogEvent(string category) { }
	public static void LogEvent(string category, string action, string label) { }
}
