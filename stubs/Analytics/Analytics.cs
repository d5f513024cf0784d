// Stand-in for the Swrve analytics SDK (SwrveComponent) and MobileAppTracking (MAT): each call prints a
// tagged line and returns. SwrveComponent.Instance always exists (made on first use).
using System.Collections.Generic;
using UnityEngine;

public class SwrveComponent
{
	static SwrveComponent instance;
	public static SwrveComponent Instance => instance ??= new SwrveComponent();

	public void Init(int appId, string apiKey, string userId, string appStore) => Engine.Print("swrve", "init " + appId + " user " + userId);
	public void SessionStart() => Engine.Print("swrve", "session start");
	/// <summary>
	/// The payload is dropped and only the event name printed, where the Swrve SDK records the
	/// event together with its payload for sending.
	/// </summary>
	public void NamedEvent(string name, Dictionary<string, string> payload) => Engine.Print("swrve", name);
	public void UserUpdate(Dictionary<string, string> attributes) => Engine.Print("swrve", "user update " + string.Join(", ", (attributes ?? new Dictionary<string, string>()).Keys));
	public void BuyIn(string rewardCurrency, int rewardAmount, double localCost, string localCurrency, string paymentProvider) =>
		Engine.Print("swrve", "buy-in " + rewardAmount + " " + rewardCurrency + " for " + localCost + " " + localCurrency + " (" + paymentProvider + ")");
	public void Purchase(string item, string currency, int cost, int quantity) => Engine.Print("swrve", "purchase " + item + " x" + quantity + " for " + cost + " " + currency);
}

public static class MobileAppTracking
{
	public static void initMAT(string advertiserId, string conversionKey) => Engine.Print("mat", "init");
	public static void matSetUserID(string userId) => Engine.Print("mat", "user " + userId);
	public static void matSetDebugMode(bool debug) => Engine.Print("mat", "debug mode " + debug);
	public static void matSetAllowDuplicates(bool allow) => Engine.Print("mat", "allow duplicates " + allow);
	public static void matTrackInstall() => Engine.Print("mat", "track install");
}
