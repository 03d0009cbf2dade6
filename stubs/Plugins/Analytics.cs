// Stands in for the analytics plugins FlurryBinding, KontagentBinding and TestFlightSDK. Headless
// stand-in written from the game's calls: each event is dropped (not sent).
using System.Collections.Generic;

public static class FlurryBinding
{
	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
	}
}

public static class KontagentBinding
{
	public static void goalCount(int goalId, int value)
	{
	}

	public static void streamPost(string type, string subtype1, string subtype2)
	{
	}

	public static void customEvent(string eventName, Dictionary<string, string> parameters)
	{
	}

	public static void revenueTracking(int value, Dictionary<string, string> parameters)
	{
	}
}

public static class TestFlightSDK
{
	public static void PassCheckpoint(string checkpoint)
	{
	}
}
