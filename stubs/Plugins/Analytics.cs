// Stands in for the analytics plugins FlurryBinding, KontagentBinding and TestFlightSDK. Headless
// stand-in written from the game's calls: each event is recorded in a public list (not printed,
// not sent).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class FlurryBinding
{
	public static readonly List<string> Events = new List<string>();

	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Events.Add(eventName + AnalyticsText.Of(parameters));
	}
}

public static class KontagentBinding
{
	public static readonly List<string> Events = new List<string>();

	public static void goalCount(int goalId, int value)
	{
		Events.Add("goalCount " + goalId.ToString(CultureInfo.InvariantCulture) + " " + value.ToString(CultureInfo.InvariantCulture));
	}

	public static void streamPost(string type, string subtype1, string subtype2)
	{
		Events.Add("streamPost " + type + " " + subtype1 + (subtype2 == null ? "" : " " + subtype2));
	}

	public static void customEvent(string eventName, Dictionary<string, string> parameters)
	{
		Events.Add("customEvent " + eventName + AnalyticsText.Of(parameters));
	}

	public static void revenueTracking(int value, Dictionary<string, string> parameters)
	{
		Events.Add("revenueTracking " + value.ToString(CultureInfo.InvariantCulture) + AnalyticsText.Of(parameters));
	}
}

public static class TestFlightSDK
{
	public static readonly List<string> Checkpoints = new List<string>();

	public static void PassCheckpoint(string checkpoint)
	{
		Checkpoints.Add(checkpoint);
	}
}

internal static class AnalyticsText
{
	public static string Of(Dictionary<string, string> parameters)
	{
		if (parameters == null || parameters.Count == 0) return "";
		return " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value));
	}
}
