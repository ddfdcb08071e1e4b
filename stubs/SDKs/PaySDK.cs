// Stand-in for the carrier pay SDK (China Mobile / Unicom / Telecom billing) and its Unity side PaySDKManager.
// The native SDK answered a deal by UnitySendMessage to the ShopManager object: PurchaseItemFailed unless paid.
// Here every deal is answered unpaid on a later frame, unless a test has called PaySDK.TestPayNextDeal().
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PaySDKManager
{
	public static event Action userCloseViewEvent;
	public static event Action<string> loginEvent;
	public static event Action logoutEvent;
	public static event Action<string> currentUserNameEvent;
}

public static class PaySDK
{
	static int paidDeals;
	/// <summary>The deals asked for: product id (the channels' codes), name and price.</summary>
	public static readonly List<string[]> Deals = new List<string[]>();

	public static void Pay(string productId, string productName, string price)
	{
		Deals.Add(new[] { productId, productName, price });
		bool paid = paidDeals > 0;
		if (paid) paidDeals--;
		SDKAnswers.Later(() =>
		{
			var shop = UnityEngine.Object.FindObjectOfType(Engine.TypeByName("ShopManager")) as Component;
			if (shop != null) shop.SendMessage(paid ? "PurchaseItemSuccess" : "PurchaseItemFailed");
		});
	}

	/// <summary>For tests only: the next deal is paid.</summary>
	public static void TestPayNextDeal() => paidDeals++;
}
