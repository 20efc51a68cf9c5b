// Stand-in for the analytics client: page views and events are logged, and the last page view is kept.
using UnityEngine;

public class GoogleAnalytics
{
	static GoogleAnalytics instance;
	public static GoogleAnalytics Instance { get { return instance ?? (instance = new GoogleAnalytics()); } }
	public static string LastPageView = "";

	public void LogPageView(string page)
	{
		LastPageView = page;
		Debug.Log("[analytics] page " + page);
	}

	public void LogEvent(string category, string action, string label, long value)
	{
		Debug.Log("[analytics] event " + category + " / " + action + " / " + label + " / " + value);
	}

	public void Dispatch() { Debug.Log("[analytics] dispatch"); }

	internal static void Reset() { instance = null; LastPageView = ""; }
}
