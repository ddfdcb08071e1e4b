// Stand-in for Prime31's Google Play In-App Billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo).
// Billing is supported; the store's products come from GoogleIABProducts.json (embedded); a purchase is answered
// failed unless a test has called GoogleIAB.TestCompleteNextPurchase(). Answers come through GoogleIABManager's events
// on a later frame. No network is used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Answers each billing call through GoogleIABManager's events on a later frame; owned purchases
/// are kept in a list that consumeProduct empties item by item, and the product list is read once
/// from an embedded JSON resource.
/// </summary>
public class GoogleSkuInfo
{
	public string productId;
	public string price;
	public string priceCurrencyCode;
}

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string productId;
	public GooglePurchaseState purchaseState;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() => billingSupportedEvent?.Invoke();
	internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) => queryInventorySucceededEvent?.Invoke(purchases, skus);
	internal static void QueryInventoryFailed(string error) => queryInventoryFailedEvent?.Invoke(error);
	internal static void PurchaseSucceeded(GooglePurchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
	internal static void PurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
	internal static void ConsumePurchaseSucceeded(GooglePurchase purchase) => consumePurchaseSucceededEvent?.Invoke(purchase);
	internal static void ConsumePurchaseFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
}

public static class GoogleIAB
{
	static bool serviceBound;
	static int paidPurchases;
	static List<GoogleSkuInfo> products;
	/// <summary>Purchases owned and not yet consumed.</summary>
	public static readonly List<GooglePurchase> Owned = new List<GooglePurchase>();

	static List<GoogleSkuInfo> Products()
	{
		if (products == null)
		{
			var assembly = typeof(GoogleIAB).Assembly;
			var name = assembly.GetManifestResourceNames().First(n => n.EndsWith("GoogleIABProducts.json"));
			using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
				products = JsonConvert.DeserializeObject<List<GoogleSkuInfo>>(reader.ReadToEnd());
		}
		return products;
	}

	public static void init(string publicKey)
	{
		serviceBound = true;
		SDKAnswers.Later(GoogleIABManager.BillingSupported);
	}

	public static void queryInventory(string[] skus)
	{
		SDKAnswers.Later(() =>
		{
			if (!serviceBound) GoogleIABManager.QueryInventoryFailed("Billing service is not set up");
			else if (SDKAnswers.Offline) GoogleIABManager.QueryInventoryFailed("Network unreachable");
			else GoogleIABManager.QueryInventorySucceeded(Owned.ToList(), Products().Where(p => skus.Contains(p.productId)).ToList());
		});
	}

	public static void purchaseProduct(string sku) => purchaseProduct(sku, string.Empty);

	/// <summary>
	/// Owned is not checked here, so buying a product that is still owned and not consumed succeeds
	/// again, whereas Google Play refuses it as already owned.
	/// </summary>
	public static void purchaseProduct(string sku, string developerPayload)
	{
		bool paid = paidPurchases > 0;
		if (paid) paidPurchases--;
		SDKAnswers.Later(() =>
		{
			if (!paid) { GoogleIABManager.PurchaseFailed("User canceled. (response: -1005:User cancelled)"); return; }
			var purchase = new GooglePurchase { productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased };
			Owned.Add(purchase);
			GoogleIABManager.PurchaseSucceeded(purchase);
		});
	}

	public static void consumeProduct(string sku)
	{
		SDKAnswers.Later(() =>
		{
			var purchase = Owned.FirstOrDefault(p => p.productId == sku);
			if (purchase == null) { GoogleIABManager.ConsumePurchaseFailed("Item not owned: " + sku); return; }
			Owned.Remove(purchase);
			GoogleIABManager.ConsumePurchaseSucceeded(purchase);
		});
	}

	/// <summary>For tests only: the next purchase is paid.</summary>
	public static void TestCompleteNextPurchase() => paidPurchases++;
}
