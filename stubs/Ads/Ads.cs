// Stand-in for the Android ad and analytics SDK plug-ins (Vungle, ChartBoost, Flurry): each call prints a
// tagged line and returns.
using UnityEngine;

public static class VungleAndroid
{
	public static void init(string appId) => Engine.Print("vungle", "init " + appId);
}

public static class ChartBoostAndroid
{
	public static void init(string appId, string appSignature) => Engine.Print("chartboost", "init " + appId);
}

public static class FlurryAndroid
{
	public static void onStartSession(string apiKey, bool enableLogging, bool captureUncaughtExceptions) => Engine.Print("flurry", "session start");
}
