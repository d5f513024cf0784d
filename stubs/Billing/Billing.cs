// Stand-in for the Google Play billing plug-in (GoogleIAB, GoogleIABManager) and the Amazon in-app purchasing
// plug-in (AmazonIAP, AmazonIAPManager). They answer unpaid: a Google purchase raises purchaseFailedEvent,
// an Amazon purchase gets no answer. Only a test's own call to GoogleIAB.AnswerPaid makes the next Google
// purchase succeed (the product is then owned until consumed). Answers are raised at once, inside the call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchase { public string productId; }
public class GoogleSkuInfo { }
public class AmazonReceipt { public string sku; }

public static class GoogleIABManager
{
#pragma warning disable 0067 // never raised: init answers before MenuManager subscribes, and nothing is owned at start
	public static event Action billingSupportedEvent;
#pragma warning restore 0067
	public static event Action<GooglePurchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent, consumePurchaseFailedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

	internal static void Purchased(string sku) => purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
	internal static void PurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
	internal static void Inventory(List<GooglePurchase> owned) => queryInventorySucceededEvent?.Invoke(owned, new List<GoogleSkuInfo>());
	internal static void Consumed(string sku, bool ok)
	{
		if (ok) consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
		else consumePurchaseFailedEvent?.Invoke("not owned: " + sku);
	}
}

public static class GoogleIAB
{
	static readonly List<string> owned = new List<string>();
	static int paid;
	static GoogleIAB() { Engine.ResetParts += () => { owned.Clear(); paid = 0; }; }

	/// <summary>Test hook: the next purchase (or the next count) answers paid.</summary>
	public static void AnswerPaid(int count = 1) => paid = count;

	public static void enableLogging(bool shouldEnable) { }
	public static void setAutoVerifySignatures(bool shouldVerify) { }
	public static void init(string publicKey) => Engine.Print("billing", "google init");
	public static void queryInventory(string[] skus) => GoogleIABManager.Inventory(owned.Select(s => new GooglePurchase { productId = s }).ToList());
	public static void consumeProducts(string[] skus)
	{
		foreach (string sku in skus)
		{
			bool ok = owned.Remove(sku);
			if (ok) Engine.Print("billing", "consumed " + sku);
			GoogleIABManager.Consumed(sku, ok);
		}
	}
	public static void purchaseProduct(string sku)
	{
		if (paid <= 0) { Engine.Print("billing", "purchase failed: " + sku); GoogleIABManager.PurchaseFailed("unpaid"); return; }
		paid--;
		owned.Add(sku);
		Engine.Print("billing", "purchased " + sku);
		GoogleIABManager.Purchased(sku);
	}
}

public static class AmazonIAPManager
{
#pragma warning disable 0067 // never raised: an Amazon purchase goes unanswered
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
#pragma warning restore 0067
}

public static class AmazonIAP
{
	public static void initiateItemDataRequest(string[] skus) => Engine.Print("billing", "amazon item data request");
	public static void initiatePurchaseRequest(string sku) => Engine.Print("billing", "purchase unanswered: " + sku);
}
