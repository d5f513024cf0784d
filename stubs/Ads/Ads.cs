// Stand-in for the Android ad and analytics SDK plug-ins (Vungle, ChartBoost, Flurry) and the ad manager: each call prints a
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

// The ad service's entry point that the menu calls: shows no ad, prints that one was asked for.
public static class AdManager
{
	public static void Run() => Engine.Print("ad", "run");
}
