// Stand-in for the Flurry analytics service: it sends nothing; each event goes to the host's log
// as "analytics: <event>".
using EngineStandIn;

public static class Flurry
{
	static bool sessionActive;

	public static void StartSession(string version, string apiKey) => sessionActive = true;

	public static bool IsSessionActive() => sessionActive;

	public static void LogEvent(string eventName) => Host.Log("analytics: " + eventName);
}
