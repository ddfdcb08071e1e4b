/*
 * Runs the game's in-app purchases: each paid item is built as a product hashtable and handed to
 * ShopIAPItem.RequestDeal, and rewards are applied once the current TransactionRecord succeeds.
 * Google Play billing runs beside that path. OnEnable subscribes the billing handlers, Start
 * initialises billing and queries five fish-pack SKUs, and the returned store prices are copied
 * into the shop pack UI. Google rewards go through the player's saved googleShopPacks flags: an
 * owned SKU sets its flag and is consumed, and the reward is granted only when a consume success
 * or a later inventory query finds the flag still set, which then clears it. PurchaseItemSuccess,
 * PurchaseItemFailed and PurchaseItemCancel move curTransaction's state and save the Database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniParseJSON;

[Serializable]
public class ShopManager : MonoBehaviour {
	[NonSerialized]
	private static ShopManager instance;
	/// <summary>
	/// The record acted on by PurchaseItemSuccess, PurchaseItemFailed, PurchaseItemCancel and the
	/// validation entry points; AddTransaction replaces it.
	/// </summary>
	public TransactionRecord curTransaction;
	/// <summary>
	/// Every record added through AddTransaction; FirstBuy and GetTransactionStateByType scan it
	/// for the Done state.
	/// </summary>
	public List<TransactionRecord> transactions;
	public string specialFishPrice = string.Empty;
	public CustomButton staminaFreeBtn;
	public CustomButton fishFreeBtn;
	public CustomButton coinsFreeBtn;
	/// <summary>
	/// UI packs matched to Google SKUs by product id in ReceiveProductInfoCallback, and reloaded on
	/// discount checks.
	/// </summary>
	public ShopPack[] shopPacks;
	// Google IAB Key
	private string googleKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	/// <summary>
	/// Set when this class shows the waiting panel for a Google call; the billing handlers hide the
	/// panel only while it is set, and the inventory handler uses it to decide whether to report
	/// that nothing was restored.
	/// </summary>
	private bool GoogleIABWaiting = false;
	public ShopPack specialPack;
	public bool gotPrice = false;
	/// <summary>
	/// These price strings feed GetPrice, PurchaseMessage and the product hashtables; in this class
	/// only InitPrice assigns one of them.
	/// </summary>
	private string resupplyItem_Price;
	private string restoreStamina_Price;
	private string presentNewbie_Price;
	private string presentCat_Price;
	private string presentLuxury_Price;
	private string presentShip_Price;
	private string presentFish_Price;
	private string presentSmallFish_Price;
	private string buyShip_Price;
	private string reborn_Price;
	private string catUpgradeToMax_Price;
	private string shipUpgradeToMax_Price;
	private string crazySlot_Price;
	private string infiniteStamina_Price;
	/// <summary>
	/// Set by the billing supported and not-supported events; while it is false, OnApplicationPause
	/// re-initialises billing on resume.
	/// </summary>
	private bool iABIsAvailable;
	/// <summary>
	/// SKU list from the last successful inventory query; GooglePlayPurchaseSuccess reads price and
	/// currency from it for analytics.
	/// </summary>
	private List<GoogleSkuInfo> googleSkus;
	
	/// <summary>
	/// Searches the scene with FindObjectOfType on first use, or again once the cached object is
	/// destroyed, because Unity's == treats a destroyed object as null; returns null when no
	/// ShopManager exists.
	/// </summary>
	static public ShopManager Instance()
	{
		if (instance == null)
			instance = UnityEngine.Object.FindObjectOfType(typeof(ShopManager)) as ShopManager;
		return instance;
	}
	
	/// <summary>
	/// Each handler subscribed here is removed in OnDisable, so the static events stop calling into
	/// a disabled manager; any new subscription needs its matching removal there.
	/// </summary>
	public void OnEnable()
	{
		PaySDKManager.userCloseViewEvent += UserCloseView;
		ValidateAllTransactions();
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent += GooglePlayPurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += GooglePlayConsumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += GooglePlayConsumePurchaseFailedEvent;
		GoogleIABManager.purchaseFailedEvent += GoogleIABPurchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
	}
	
	/// <summary>
	/// A Google purchase success only starts validation of curTransaction; the fish-pack reward
	/// arrives later through the consume and inventory handlers.
	/// </summary>
	private void GooglePlayPurchaseSucceededEvent(GooglePurchase purchase)
	{
		UserCloseView();
	}
	
	/// <summary>
	/// String overload used as a message callback; it only marks the fish panel as loaded, while
	/// the list overload below copies the prices.
	/// </summary>
	public void ReceiveProductInfoCallback(string _info)
	{
		MenuSystem.Instance().fishPanel.SetLoadingState(ShopNetworkState.Success);
	}
	
	public void LoadStoreEvent(string _msg)
	{
		MenuSystem.Instance().fishPanel.LoadStoreEvent(_msg);
	}
	
	public void TranactionCanceled()
	{
		DebugMgr.Log ("shopmanager tranactioncanceled");
		MenuSystem.Instance().fishPanel.TranactionCanceled();
	}
	
	public void OnDisable()
	{
		PaySDKManager.userCloseViewEvent -= UserCloseView;
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent -= GooglePlayPurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= GooglePlayConsumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= GooglePlayConsumePurchaseFailedEvent;
		GoogleIABManager.purchaseFailedEvent -= GoogleIABPurchaseFailedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
	}
	
	/// <summary>
	/// Ads stay on until at least one transaction record reaches Done.
	/// </summary>
	public void UpdateAdsOn()
	{
		if (FirstBuy())
			Stats.Analytics.adsOn = true;
		else
			Stats.Analytics.adsOn = false;
	}
	
	/// <summary>
	/// Runs in this order: sets the ad flag, points the free buttons at the offerwall, refreshes
	/// the fish panel and registers the discount callback. Billing is initialised and the inventory
	/// queried only when the network is reachable; otherwise the panel shows the failed state at
	/// once.
	/// </summary>
	public void Start()
	{
		UpdateAdsOn ();
		staminaFreeBtn.releaseFunc = OfferwallManager.Instance().ShowOfferwall;
		coinsFreeBtn.releaseFunc = OfferwallManager.Instance().ShowOfferwall;
		fishFreeBtn.releaseFunc = OfferwallManager.Instance().ShowOfferwall;
		MenuSystem.Instance().fishPanel.RefreshMenu();
		ProfileManager.Instance().setDiscountCheckDoneCalback(new CallbackAdapter(RefreshDiscountUI));
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			DebugMgr.Log("Loading store item");
			GoogleIAB.init(googleKey);
			GooglePlayQueryInventory();
			MenuSystem.Instance().fishPanel.SetLoadingState(ShopNetworkState.Loading);
		}
		else MenuSystem.Instance().fishPanel.SetLoadingState(ShopNetworkState.Failed);
	}
	
	/// <summary>
	/// Assigns only the cat present price; every other price field keeps its current value.
	/// </summary>
	public void InitPrice()
	{
		presentCat_Price = "10";
	}
	
	/// <summary>
	/// Registered in Start as the profile's discount-check callback; it reloads config and
	/// re-checks the discount on every shop pack. Both branches currently do the same work.
	/// </summary>
	public void RefreshDiscountUI()
	{
		MenuSystem ms = MenuSystem.Instance();
		ms.infoMenu.GetDiscountCallback();
		var i = 0;
		if (FirstBuy())
		{
			for (; i < shopPacks.Length; i++)
			{
				shopPacks[i].LoadConfig();
				shopPacks[i].CheckDiscount();
			}
		}
		else
		{
			for (; i < shopPacks.Length; i++)
			{
				shopPacks[i].LoadConfig();
				shopPacks[i].CheckDiscount();
			}
		}
	}
	
	/// <summary>
	/// Tells the info menu, then restores every shop pack from its discount.
	/// </summary>
	public void RecoverFromDiscount()
	{
		MenuSystem ms = MenuSystem.Instance();
		ms.infoMenu.GetDiscountCallback();
		var i = 0;
		for (; i < shopPacks.Length; i++)
		{
			shopPacks[i].RecoverFromDiscount();
		}
	}
	
	public bool PlayerBought()
	{
		return ! FirstBuy();
	}
	
	public bool FirstBuy()
	{
		var i = 0;
		for (; i < transactions.Count; i++)
		{
			if (transactions[i].state == TransactionState.Done)
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Starts validation of the current record in the background with no delay and auto-retry on;
	/// ValidateCurrTransaction below does exactly the same.
	/// </summary>
	public void UserCloseView()
	{
		StartCoroutine_Auto(ValidateTransaction(curTransaction, true, 0, true));
	}
	
	public void ValidateCurrTransaction()
	{
		StartCoroutine_Auto(ValidateTransaction(curTransaction, true, 0, true));
	}
	
	/// <summary>
	/// Resets the current record to NotDeal and persists it; does nothing when no record is
	/// current.
	/// </summary>
	public void CancelCurrTransaction()
	{
		if (curTransaction != null)
		{
			curTransaction.state = TransactionState.NotDeal;
			Database.Instance().Save();
		}
	}
	
	/// <summary>
	/// Makes the record current, appends it without a duplicate check, and saves at once so the
	/// record outlives a restart.
	/// </summary>
	public void AddTransaction(TransactionRecord _tr)
	{
		curTransaction = _tr;
		transactions.Add(_tr);
		Database.Instance().Save();
	}
	
	/// <summary>
	/// Foreground validation with no auto-retry; it is the callback offered by AutoRetryValidate's
	/// message.
	/// </summary>
	public void RetryValidate()
	{
		StartCoroutine_Auto(ValidateTransaction(curTransaction, false, 0, false));
	}
	
	/// <summary>
	/// While requestCount is below 4 (values 0 to 3), this schedules background validation with a 5
	/// second delay argument. From 4 upward it shows a tip containing the deal id, with
	/// RetryValidate as the button callback.
	/// </summary>
	public void AutoRetryValidate(TransactionRecord _transaction)
	{
		if (_transaction.requestCount < 4)
		{
			StartCoroutine_Auto(ValidateTransaction(_transaction, true, 5, true));
		}
		else
		{
			MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
			                                     string.Format(Language.Get("ValidateRetryTip","Tip"), 
			                                                   _transaction.dealID
			                                                   ), 
			                                     new CallbackAdapter(RetryValidate));
		}
	}
	
	/// <summary>
	/// Returns true when any record whose product type equals the given type is Done.
	/// </summary>
	public bool GetTransactionStateByType(string _type)
	{
		var i = 0;
		for (; i < transactions.Count; i++)
		{
			if (object.Equals(transactions[i].detail.GetProduct()["type"], _type) && transactions[i].state == TransactionState.Done)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Grants the reward for curTransaction according to its product "type", and does nothing when
	/// no record is current. A recognised type marks the record Done and saves; an unknown type
	/// only logs an error and leaves the state unchanged.
	/// </summary>
	public void PurchaseItemSuccess()
	{
		if (curTransaction == null)
		{
			return;
		}

		AudioManager audioManager = AudioManager.Instance();
		MenuSystem ms = MenuSystem.Instance();
		string toObjName = Language.Get("fish", "Menu");
		string tipMessage = null;
		int ship;
		ShipData shipData = null;
		WeaponType weaponType;
		string itemType = Language.Get("fish", "Menu");
		int fish;
		bool isProcessed = false;
		string moneyName = Language.Get("cookies", "Menu");
		string extraMoneyName = Language.Get("coins", "Menu");
		int restoreStaminaAmount;
		int shopPackIndex;
		float ppv;
		// Converts the product price to a string and parses it; on a failed parse TryParse leaves
		// ppv at 0, so analytics get 0 rather than an exception.
		var str = Convert.ToString(curTransaction.detail.GetProduct()["price"]);
		float.TryParse(str , out ppv);
		// Analytics are wrapped in try so that a failure there cannot block granting the reward.
		try
		{
			Stats.Analytics.iap(ppv, 0, curTransaction.detail.GetProduct()["productname"] as string, 1, ppv);
			Debug.Log(curTransaction.detail.GetProduct()["productname"]);
		}
		catch (Exception e)
		{
			Debug.LogWarning(e);
		}
		var hash = curTransaction.detail.GetProduct();
		Debug.Log("switch(curTransDetailHash[type])");
		// The "as" cast gives null for a non-string type, which falls through to default.
		switch (hash["type"] as string)
		{
		// Adds and reports the record's own fish field, not the value read from the hashtable.
		case "iapfish":
			fish = Convert.ToInt32(hash["fish"]);
			Database.Instance().AddFish(curTransaction.fish);
			audioManager.PlaySound(audioManager.upgradeClip);
			tipMessage = Language.Get("BuySucessTip", "Tip");
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"),
			                                     string.Format(tipMessage, curTransaction.fish, toObjName)
			                                     );
			Debug.Log("Type:iapfish");
			break;
		// The product's "cookies" value is added as stamina; RestoreStamina sets it to 5.
		case "iapcookies":
			toObjName = Language.Get("cookies", "Menu");
			tipMessage = Language.Get("BuySucessTip", "Tip");
			restoreStaminaAmount = Convert.ToInt32(curTransaction.detail.GetProduct()["cookies"]);
			Database.Instance().AddStamina(restoreStaminaAmount);
			audioManager.PlaySound(audioManager.upgradeClip);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"),
			                                     string.Format(tipMessage, restoreStaminaAmount, toObjName)
			                                     );
			Debug.Log("Type:iapcookies");
			break;
		case "iapupgradecats":
			// UpgradeCatToMax stores the cat as a boxed int, which unboxes straight to the
			// int-based WeaponType.
			weaponType = (WeaponType) curTransaction.detail.GetProduct()["cat"];
			ms.catUpgradeMenu.UpgradeCatToMax(weaponType);
			Debug.Log("Type:iapupgradecats");
			break;
		case "iapupgradeship":
			ship = Convert.ToInt32(curTransaction.detail.GetProduct()["ship"]);
			ms.shipUpgradeMenu.UpgradeToFull(ship);
			Debug.Log("Type:iapupgradeship");
			break;
		case "iapreborn":
			PlayerController.Instance().Reborn();
			Debug.Log("Type:iapreborn");
			break;
		case "iapbuyship":
			// Ship id 100005 is marked Bought, shown in slot 5 and made the current ship, and then
			// the ready menu's ship board reloads.
			ship = 100005;
			shipData = Database.Instance().GetShipByID(ship);
			shipData.itemState = ItemState.Bought;
			MenuSystem.Instance().slotPanel.ShowNewShip(5);
			Database.Instance().player.curShip = ship;
			MenuSystem.Instance().readyMenu.shipSelectBoard.GetShip();
			AudioManager.Instance().PlaySound(audioManager.upgradeClip);
			Debug.Log("Type:iapbuyship");
			break;
		case "iapslotcat":
			MenuSystem.Instance().catSlotMenu.PerformCrazySlot();
			Debug.Log("Type:iapslotcat");
			break;
		case "iapitems":
			// Adds a fixed 5 of the item named in the product, then resumes play the same way the
			// failure and cancel paths do.
			int itemAmount_ = 5;
			var itemName_ = "" + curTransaction.detail.GetProduct()["itemname"];
			ItemManager.Instance().AddItemToBag(Database.Instance().GetItemData(itemName_).item, itemAmount_);
			GameManager.Instance().GameResumeWithoutMenu();
			Debug.Log("Type:iapitems");
			break;
		case "iapSpecialPackage":
			// Casts packIndex to PresentType, the same enum BuySpecialPack switches on.
			shopPackIndex = Convert.ToInt32(curTransaction.detail.GetProduct()["packIndex"]);
			PresentManager.Instance().PresentGot((PresentType) shopPackIndex);
			Debug.Log("Type:iapSpecialPackage");
			break;
		case "iapinfinitestamina":
			// Saved here immediately and saved again after the switch, then the stamina panel and
			// info text are refreshed.
			Database.Instance().player.infiniteStamina = true;
			Database.Instance().Save();
			ms.staminaPanel.RefreshMenu();
			ms.infoMenu.UpdateStaminaText();
			break;
		default:
			// Despite its name, isProcessed is true only for an unmatched type.
			isProcessed = true;
			break;
		}
		if (isProcessed == true)
		{
			DebugMgr.LogError("ShopManager Transaction Failed Type Not Found");
		}
		else
		{
			curTransaction.state = TransactionState.Done;
			Database.Instance().Save();
		}
		Debug.Log("PurchaseItemSuccess end");
	}
	
	/// <summary>
	/// Needs a current record. Resumes the revive countdown for iapreborn, or the game for
	/// iapitems, shows the payment-failed tip, resets the record to NotDeal and saves.
	/// </summary>
	public void PurchaseItemFailed()
	{
		if (object.Equals(curTransaction.detail.GetProduct()["type"], "iapreborn"))
		{
			PlayerController.Instance().ResumeCountDown();
		}
		if (object.Equals(curTransaction.detail.GetProduct()["type"], "iapitems"))
		{
			GameManager.Instance().GameResumeWithoutMenu();
		}
		MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
		                                     Language.Get("PayFailedTip","Tip")
		                                     );
		curTransaction.state = TransactionState.NotDeal;
		Database.Instance().Save();
	}
	
	/// <summary>
	/// Same clean-up as the failure path, but with no message to the player.
	/// </summary>
	public void PurchaseItemCancel()
	{
		if (object.Equals(curTransaction.detail.GetProduct()["type"], "iapreborn"))
		{
			PlayerController.Instance().ResumeCountDown();
		}
		if (object.Equals(curTransaction.detail.GetProduct()["type"], "iapitems"))
		{
			GameManager.Instance().GameResumeWithoutMenu();
		}
		curTransaction.state = TransactionState.NotDeal;
		Database.Instance().Save();
	}
	
	public IEnumerator ValidateTransaction(TransactionRecord _transaction, bool _background, float _delay, bool _autoRetry)
	{
		AudioManager audioManager = AudioManager.Instance();
		MenuSystem ms = MenuSystem.Instance();
		float price = 0;
		if (_transaction == null)
		{
			yield break;
		}
		string tipMessage = null;
		string toObjName = null;
		Debug.Log("a");
		if (object.Equals(_transaction.detail.GetProduct()["type"], "iapfish"))
		{
			tipMessage = Language.Get("BuySucessTip", "Tip");
			toObjName = Language.Get("fish", "Menu");
			if (_transaction.state == TransactionState.Todo)
			{
				DebugMgr.Log("ValidateTransaction GooglePurchase.porductId: " + _transaction.detail.GetProduct()["productid"]);
				GooglePlayQueryInventoryWithWaiting();
				string productName = Convert.ToString(_transaction.detail.GetProduct()["productname"]);
				Stats.Analytics.LogPurchaseSuccess(productName, price, "USD");
				_transaction.state = TransactionState.Done;
				MenuSystem.Instance().fishPanel.RefreshMenu();
				yield break;
			}
		}
		yield return null;
	}
	
	/// <summary>
	/// Turns eight random bytes into an Int64, takes its absolute value and returns the result as a
	/// decimal string.
	/// </summary>
	public string GetRandomID()
	{
		var ran = new System.Random();
		var bytes = new byte[8];
		ran.NextBytes(bytes);
		var ramdonLong = BitConverter.ToInt64(bytes, 0);
		ramdonLong = (long) Mathf.Abs(ramdonLong);
		return ramdonLong.ToString();
	}
	
	public void ValidateAllTransactions()
	{
	}
	
	/// <summary>
	/// Every Buy method builds the same product shape: "type" picks the branch in
	/// PurchaseItemSuccess, "productname" labels analytics, "price" is the cached price string, and
	/// "productid" holds extra identifiers.
	/// </summary>
	public void BuyItem(string _itemName)
	{
		var purchase = new ShopIAPItem();
		// The channel codes are encoded to one JSON string, which becomes the productid.
		var channelID = new Hashtable();
		channelID.Add("cm", "001");
		channelID.Add("unicom", "008");
		channelID.Add("telcom", "TOOL11");
		channelID.Add("telcomAlter", "136473");
		channelID.Add("xiaomi", "buchong");
		var productID = JSONHelper.JsonEncode(channelID);
		purchase.SetProduct(
		new Hashtable()
		{
			{"type", "iapitems"}, 
			{"itemname", _itemName}, 
			{"productname", "补充"}, 
			{"price", resupplyItem_Price}, 
			{"productid", productID}
		}
		);
		purchase.RequestDeal();
	}
	
	/// <summary>
	/// Fixes the stamina refill at 5, the amount PurchaseItemSuccess later adds.
	/// </summary>
	public void RestoreStamina()
	{
		var purchase = new ShopIAPItem();
		var channelID = new Hashtable();
		channelID.Add("cm", "010");
		channelID.Add("unicom", "010");
		channelID.Add("telcom", "137378");
		channelID.Add("telcomAlter", "136479");
		var productID = JSONHelper.JsonEncode(channelID);
		purchase.SetProduct(
		new Hashtable()
		{
			{"type", "iapcookies"}, 
			{"cookies", 5}, 
			{"productname", "立即补满"}, 
			{"price", restoreStamina_Price}, 
			{"productid", productID}
		}
		);
		purchase.RequestDeal();
	}
	
	public void BuyFishPack(int _fish)
	{
	}
	
	/// <summary>
	/// Only PresentType.Cat builds a product, and its productid is the special-pack Google SKU
	/// string; packIndex is carried so the success path can give the matching present.
	/// </summary>
	public void BuySpecialPack(int _packIndex)
	{
		var purchase = new ShopIAPItem();
		string productID = null;
		switch ((PresentType)_packIndex)
		{
			case PresentType.Cat:
				var channelID = new Hashtable();
				channelID.Add("cm", "019");
				channelID.Add("unicom", "002");
				channelID.Add("telcom", "TOOL5");
				channelID.Add("telcomAlter", "5162713");
				productID = JSONHelper.JsonEncode(channelID);
				purchase.SetProduct(
				new Hashtable()
				{
					{"type", "iapSpecialPackage"}, 
					{"packIndex", _packIndex}, 
					{"productname", "PresentCat"}, 
					{"price", presentCat_Price}, 
					{"productid", "com.nk.fishpackspecial"}
				}
				);
				break;
		}
		purchase.RequestDeal();
	}
	
	/// <summary>
	/// Requests the ship purchase; on success PurchaseItemSuccess unlocks ship 100005.
	/// </summary>
	public void BuyShip()
	{
		var purchase = new ShopIAPItem();
		var channelID = new Hashtable();
		channelID.Add("cm", "007");
		channelID.Add("unicom", "023");
		channelID.Add("telcom", "5162732");
		channelID.Add("telcomAlter", "5162717");
		channelID.Add("xiaomi", "huode");
		var productID = JSONHelper.JsonEncode(channelID);
		purchase.SetProduct(
		new Hashtable()
		{
			{"type", "iapbuyship"}, 
			{"productname", "获得"}, 
			{"price", buyShip_Price}, 
			{"productid", productID}
		}
		);
		purchase.RequestDeal();
	}
	
	/// <summary>
	/// Requests a revive; the failure and cancel paths resume the countdown for this type.
	/// </summary>
	public void Reborn()
	{
		var purchase = new ShopIAPItem();
		var channelID = new Hashtable();
		channelID.Add("cm", "014");
		channelID.Add("unicom", "009");
		channelID.Add("telcom", "TOOL12");
		channelID.Add("telcomAlter", "5162718");
		channelID.Add("xiaomi", "yuandifuhuo");
		var productID = JSONHelper.JsonEncode(channelID);
		purchase.SetProduct(
		new Hashtable()
		{
			{"type", "iapreborn"}, 
			{"productname", "原地复活"}, 
			{"price", reborn_Price}, 
			{"productid", productID}
		}
		);
		purchase.RequestDeal();
	}
	
	/// <summary>
	/// The weapon type is stored as an int under "cat" and cast back to WeaponType in
	/// PurchaseItemSuccess.
	/// </summary>
	public void UpgradeCatToMax(WeaponType _weaponType)
	{
		var purchase = new ShopIAPItem();
		var catType = (int) _weaponType;
		var channelID = new Hashtable();
		channelID.Add("cm", "013");
		channelID.Add("unicom", "003");
		channelID.Add("telcom", "TOOL6");
		channelID.Add("telcomAlter", "5162719");
		channelID.Add("xiaomi", "yijianmanji");
		var productID = JSONHelper.JsonEncode(channelID);
		purchase.SetProduct(
		new Hashtable()
		{
			{"type", "iapupgradecats"}, 
			{"cat", catType}, 
			{"productname", "一键升满"}, 
			{"price", catUpgradeToMax_Price}, 
			{"productid", productID}
		}
		);
		purchase.RequestDeal();
	}
	
	/// <summary>
	/// Requests the paid slot roll; success calls the cat slot menu's PerformCrazySlot.
	/// </summary>
	public void CrazySlotCat()
	{
		var purchase = new ShopIAPItem();
		var channelID = new Hashtable();
		channelID.Add("cm", "005");
		channelID.Add("unicom", "026");
		channelID.Add("telcom", "TOOL4");
		channelID.Add("telcomAlter", "5162720");
		channelID.Add("xiaomi", "fengkuangchou");
		var productID = JSONHelper.JsonEncode(channelID);
		purchase.SetProduct(
		new Hashtable()
		{
			{"type", "iapslotcat"}, 
			{"productname", "疯狂抽"}, 
			{"price", crazySlot_Price}, 
			{"productid", productID}
		}
		);
		purchase.RequestDeal();
	}
	
	/// <summary>
	/// The ship id goes under "ship" and is read back with Convert.ToInt32 in PurchaseItemSuccess.
	/// </summary>
	public void UpgradeShipToMax(int _shipID)
	{
		var purchase = new ShopIAPItem();
		var channelID = new Hashtable();
		channelID.Add("cm", "013");
		channelID.Add("unicom", "003");
		channelID.Add("telcom", "TOOL6");
		channelID.Add("telcomAlter", "5162721");
		channelID.Add("xiaomi", "yijianmanji");
		var productID = JSONHelper.JsonEncode(channelID);
		purchase.SetProduct(
		new Hashtable()
		{
			{"type", "iapupgradeship"}, 
			{"ship", _shipID}, 
			{"productname", "一键满级"}, 
			{"price", shipUpgradeToMax_Price}, 
			{"productid", productID}
		}
		);
		purchase.RequestDeal();
	}
	
	/// <summary>
	/// Requests infinite stamina; success sets the player flag and refreshes the stamina UI.
	/// </summary>
	public void InfiniteStamina()
	{
		var purchase = new ShopIAPItem();
		var channelID = new Hashtable();
		channelID.Add("cm", "015");
		channelID.Add("unicom", "005");
		channelID.Add("telcom", "TOOL8");
		channelID.Add("telcomAlter", "5162721");
		channelID.Add("xiaomi", "wuxiannengliangbinggan");
		var productID = JSONHelper.JsonEncode(channelID);
		purchase.SetProduct(
		new Hashtable()
		{
			{"type", "iapinfinitestamina"}, 
			{"productname", "无限能量饼干"}, 
			{"price", infiniteStamina_Price}, 
			{"productid", productID}
		}
		);
		purchase.RequestDeal();
	}
	
	/// <summary>
	/// Maps a product key to its cached price field. An unknown key returns the empty string, and a
	/// known key whose field was never set returns null.
	/// </summary>
	public string GetPrice(string _product)
	{
		var price = string.Empty;
		switch (_product)
		{
		case "ShipUpgradeToMax":
			price = shipUpgradeToMax_Price;
			break;
		case "CatUpgradeToMax":
			price = catUpgradeToMax_Price;
			break;
		case "ResupplyStamina":
			price = restoreStamina_Price;
			break;
		case "GetShip6":
			price = buyShip_Price;
			break;
		case "ResupplyItem":
			price = resupplyItem_Price;
			break;
		case "CrazySlot":
			price = crazySlot_Price;
			break;
		case "Continue":
			price = reborn_Price;
			break;
		case "InfiniteStamina":
			price = infiniteStamina_Price;
			break;
		case "PresentNewbie":
			price = presentNewbie_Price;
			break;
		case "PresentCat":
			price = presentCat_Price;
			break;
		case "PresentLuxury":
			price = presentLuxury_Price;
			break;
		case "PresentShip":
			price = presentShip_Price;
			break;
		case "PresentFish":
			price = presentFish_Price;
			break;
		case "PresentSmallFish":
			price = presentSmallFish_Price;
			break;
		default:
			break;
		}
		return price;
	}
	
	/// <summary>
	/// {0} takes the price and {1} the display name. Keys not listed, including the presents, get
	/// the template back unformatted.
	/// </summary>
	public string PurchaseMessage(string _product)
	{
		string buyMessage = "您即将跳转到支付界面，购买价值为{0}元的商品:“{1}”，是否确认？";
		switch (_product)
		{
		case "ShipUpgradeToMax":
			return string.Format(buyMessage, shipUpgradeToMax_Price, "一键升满");
		case "CatUpgradeToMax":
			return string.Format(buyMessage, catUpgradeToMax_Price, "一键升满");
		case "ResupplyStamina":
			return string.Format(buyMessage, restoreStamina_Price, "立即补满");
		case "GetShip6":
			return string.Format(buyMessage, buyShip_Price, "获得");
		case "ResupplyItem":
			return string.Format(buyMessage, resupplyItem_Price, "补充");
		case "CrazySlot":
			return string.Format(buyMessage, crazySlot_Price, "疯狂抽");
		case "Continue":
			return string.Format(buyMessage, reborn_Price, "原地复活");
		case "InfiniteStamina":
			return string.Format(buyMessage, infiniteStamina_Price, "无限能量饼干");
		}
		return buyMessage;
	}
	
	public bool GooglePlayIABIsAvailable()
	{
		return iABIsAvailable;
	}
	
	/// <summary>
	/// On resume, billing is initialised again only when it was not already reported as supported.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (! pause && ! iABIsAvailable)
		{
			GoogleIAB.init(googleKey);
		}
	}
	
	public void billingSupportedEvent()
	{
		iABIsAvailable = true;
		DebugMgr.Log("billingSupportedEvent");
	}
	
	/// <summary>
	/// Besides clearing availability, this puts the fish panel into the failed loading state.
	/// </summary>
	public void billingNotSupportedEvent(string error)
	{
		iABIsAvailable = false;
		ReceiveProductInfoCallbackFailed();
		DebugMgr.Log("billingNotSupportedEvent" + error);
	}
	
	/// <summary>
	/// Sets the flag and shows the panel before querying, so the inventory result handlers know
	/// they should close it.
	/// </summary>
	public void GooglePlayQueryInventoryWithWaiting()
	{
		GoogleIABWaiting = true;
		MenuSystem ms = MenuSystem.Instance();
		ms.waitingPanel.ShowMenu();
		GooglePlayQueryInventory();
	}
	
	/// <summary>
	/// The order of these five SKUs matches the indices 0 to 4 in GoogleIABProductIdToIndex.
	/// </summary>
	public void GooglePlayQueryInventory()
	{
		DebugMgr.Log("GooglePlayQueryInventory");
		var skus = new string[]
		{
			"com.nk.fishpack1", 
			"com.nk.fishpack2", 
			"com.nk.fishpack3", 
			"com.nk.fishpack4", 
			"com.nk.fishpackspecial"
		};
		GoogleIAB.queryInventory(skus);
	}
	
	/// <summary>
	/// Closes the pending purchase UI first, then shows the payment-failed tip.
	/// </summary>
	public void GoogleIABPurchaseFailedEvent(string error)
	{
		DebugMgr.Log("GoogleIABPurchaseFailedEvent: " + error);
		TranactionCanceled();
		MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
		                                     Language.Get("PayFailedTip","Tip"));
	}
	
	/// <summary>
	/// Copies prices to the UI and keeps the SKUs, then reconciles ownership. It stops early when
	/// googleShopPacks is missing or its length differs from the SKU count; five SKUs need a length
	/// of five.
	/// </summary>
	public void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		Database db = Database.Instance();
		MenuSystem ms = MenuSystem.Instance();
		MenuSystem.Instance().fishPanel.refreshBtn.gameObject.SetActive(true);
		DebugMgr.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", 
		                           purchases.Count,
		                           skus.Count
		                           ));
		ReceiveProductInfoCallback(purchases, skus);
		googleSkus = skus;
		var index = 0;
		var i = 0;
		var shopPackIndex = 0;
		bool IsRestore = false;
		if (db.player.googleShopPacks == null || db.player.googleShopPacks.Length != skus.Count)
			return;
		var IsPurchase = false;
		for (index = 0; index < skus.Count; index++)
		{
			IsPurchase = false;
			// Finds the flag slot for this SKU; for example, fishpack2 maps to slot 1.
			shopPackIndex = GoogleIABProductIdToIndex(skus[index].productId);
			for (i = 0; i < purchases.Count; i++)
			{
				// An owned SKU has its flag set and saved before it is consumed; the
				// consume-success handler then grants the reward and clears the flag.
				if (skus[index].productId == purchases[i].productId)
				{
					DebugMgr.Log("ShopPack: " + shopPackIndex + " Set true");
					db.player.googleShopPacks[shopPackIndex] = true;
					db.Save();
					GoogleIAB.consumeProduct(skus[index].productId);
					GoogleIABWaiting = true;
					ms.waitingPanel.ShowMenu();
					IsPurchase = true;
					IsRestore = true;
					break;
				}
			}
			// A flag still set for a SKU that is no longer owned marks a reward never granted, so
			// it is granted here and the flag cleared.
			if (! IsPurchase && db.player.googleShopPacks[shopPackIndex])
			{
				GooglePlayPurchaseSuccess(skus[index].productId);
				DebugMgr.Log("ShopPack: " + shopPackIndex + " Set false");
				db.player.googleShopPacks[shopPackIndex] = false;
				db.Save();
				IsRestore = true;
			}
		}
		// Closes a waiting panel this class opened. When nothing was consumed or granted, it tells
		// the player that no purchases were restored.
		if (GoogleIABWaiting)
		{
			GoogleIABWaiting = false;
			if (ms.waitingPanel.gameObject.activeInHierarchy)
				ms.waitingPanel.HideMenu();
			if (! IsRestore)
				MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
				                                     Language.Get("NoPurchaseRestored","Tip")
				                                     );
		}
	}
	
	/// <summary>
	/// Marks loading as failed and shows the purchase-error tip only when this class opened the
	/// waiting panel.
	/// </summary>
	public void queryInventoryFailedEvent(string error)
	{
		Database db = Database.Instance();
		MenuSystem ms = MenuSystem.Instance();
		ReceiveProductInfoCallbackFailed();
		MenuSystem.Instance().fishPanel.refreshBtn.gameObject.SetActive(true);
		if (ms.waitingPanel.gameObject.activeInHierarchy && GoogleIABWaiting)
		{
			GoogleIABWaiting = false;
			ms.waitingPanel.HideMenu();
			MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
			                                     Language.Get("PurchaseError","Tip")
			                                     );
		}
		DebugMgr.Log("queryInventoryFailedEvent: " + error);
	}
	
	/// <summary>
	/// Hides the waiting panel if this class opened it. For a Purchased state with a known SKU, the
	/// reward is granted only while that SKU's flag is still set, and the flag is then cleared, so
	/// the same consume cannot pay out twice.
	/// </summary>
	public void GooglePlayConsumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		MenuSystem ms = MenuSystem.Instance();
		if (ms.waitingPanel.gameObject.activeInHierarchy && GoogleIABWaiting)
		{
			GoogleIABWaiting = false;
			ms.waitingPanel.HideMenu();
		}
		MenuSystem.Instance().fishPanel.refreshBtn.gameObject.SetActive(true);
		DebugMgr.Log("GooglePlayConsumePurchaseSucceededEvent GooglePurchase.porductId: " + purchase.productId);
		Database db = Database.Instance();
		if (purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
		{
			var shopPackIndex = GoogleIABProductIdToIndex(purchase.productId);
			if (shopPackIndex == -1)
				return;
			if (db.player.googleShopPacks[shopPackIndex])
			{
				GooglePlayPurchaseSuccess(purchase.productId);
				DebugMgr.Log("ShopPack: " + shopPackIndex + " Set false");
				db.player.googleShopPacks[shopPackIndex] = false;
			}
			Database.Instance().Save();
		}
	}
	
	/// <summary>
	/// Closes the waiting panel and shows the purchase-error tip; the flag stays set, so a later
	/// inventory query can still grant the reward.
	/// </summary>
	public void GooglePlayConsumePurchaseFailedEvent(string error)
	{
		DebugMgr.Log("GooglePlayConsumePurchaseFailedEvent: " + error);
		MenuSystem ms = MenuSystem.Instance();
		if (ms.waitingPanel.gameObject.activeInHierarchy && GoogleIABWaiting)
		{
			GoogleIABWaiting = false;
			ms.waitingPanel.HideMenu();
		}
		MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
		                                     Language.Get("PurchaseError","Tip"));
		MenuSystem.Instance().fishPanel.refreshBtn.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Grants one Google pack. The analytics price keeps only digits and '.' from the SKU price, so
	/// "$0.99" becomes 0.99, logged with the SKU's currency code.
	/// </summary>
	public void GooglePlayPurchaseSuccess(string productId)
	{
		DebugMgr.Log("GooglePlayPurchaseSuccess");
		var i = 0;
		var index = 0;
		if (googleSkus != null)
		{
			for (i = 0; i < googleSkus.Count; i++)
			{
				if (productId == googleSkus[i].productId)
				{
					string price = null;
					char ch;
					for (index = 0; index < googleSkus[i].price.Length; index++)
					{
						ch = googleSkus[i].price[index];
						if (ch >= '0' && ch <= '9' || ch == '.')
							price += ch;
					}
					Stats.Analytics.LogPurchaseSuccess(productId, float.Parse(price),
					                                   googleSkus[i].priceCurrencyCode
					                                   );
					break;
				}
			}
		}
		// The special SKU gives the cat present; any other SKU gives fish from the shop config.
		if (productId == "com.nk.fishpackspecial")
		{
			DebugMgr.Log("productId com.nk.fishpackspecial: " + productId);
			PresentManager.Instance().PresentGot(PresentType.Cat);
		}
		else
		{
			var fish = GoogleIABProductIdToFish(productId);
			// Zero fish means no iapfish config entry matched, and the method returns before the
			// stamina bonus and the save.
			if (fish == 0)
			{
				DebugMgr.Log("ShopManager: cannot get fish");
				return;
			}
			Database.Instance().AddFish(fish);
			AudioManager audioManager = AudioManager.Instance();
			audioManager.PlaySound(audioManager.upgradeClip);
			var tipMessage_ = Language.Get("BuySucessTip", "Tip");
			var toObjName = Language.Get("fish", "Menu");
			MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
			                                     string.Format(tipMessage_, fish, toObjName)
			                                     );
		}
		// FirstBuy reads only the transactions list, which this Google path does not add to.
		if (Instance().FirstBuy())
		{
			// A first-buy bonus of 30 stamina, then a save, and ads are switched off.
			Database.Instance().AddStamina(30);
		}
		Database.Instance().Save();
		Stats.Analytics.adsOn = false;
	}
	
	/// <summary>
	/// Maps a SKU to its googleShopPacks slot, returning -1 and logging an error for an unknown id.
	/// GoogleIABIndexToProductId below is the inverse.
	/// </summary>
	public int GoogleIABProductIdToIndex(string _productId)
	{
		var index = - 1;
		switch (_productId)
		{
		case "com.nk.fishpack1":
			index = 0;
			break;
		case "com.nk.fishpack2":
			index = 1;
			break;
		case "com.nk.fishpack3":
			index = 2;
			break;
		case "com.nk.fishpack4":
			index = 3;
			break;
		case "com.nk.fishpackspecial":
			index = 4;
			break;
		default:
			DebugMgr.LogError("ShopManager GoogleIABProductIdToIndex Invalid productId");
			break;
		}
		return index;
	}
	
	/// <summary>
	/// Returns the empty string and logs an error for an index outside 0 to 4.
	/// </summary>
	public string GoogleIABIndexToProductId(int _index)
	{
		var productId = string.Empty;
		switch (_index)
		{
		case 0:
			productId = "com.nk.fishpack1";
			break;
		case 1:
			productId = "com.nk.fishpack2";
			break;
		case 2:
			productId = "com.nk.fishpack3";
			break;
		case 3:
			productId = "com.nk.fishpack4";
			break;
		case 4:
			productId = "com.nk.fishpackspecial";
			break;
		default:
			DebugMgr.LogError("ShopManager GoogleIABIndexToProductId Invalid index");
			break;
		}
		return productId;
	}
	
	/// <summary>
	/// Scans the shop config for an entry with this product whose type is iapfish, and returns its
	/// "fish" value. It returns 0 when nothing matches, which callers treat as failure.
	/// </summary>
	public int GoogleIABProductIdToFish(string _productId)
	{
		int fish = 0;
		int index;
		ConfigHelper configHelper = ConfigHelper.Instance();
		Hashtable hash = null;
		for (index = 0; index < configHelper.shopConfig.configData.Length; index++)
		{
			if (configHelper.shopConfig.configData[index].product == _productId)
			{
				hash = configHelper.shopConfig.configData[index].detail.GetProduct();
				if (object.Equals(hash["type"], "iapfish"))
				{
					fish = Convert.ToInt32(hash["fish"]);
					break;
				}
			}
		}
		return fish;
	}
	
	/// <summary>
	/// Each shop pack whose product equals a SKU id gets the store price on its label, and its
	/// original price, fish amount and product id are recorded. The special SKU's price also goes
	/// to the first present-menu price label.
	/// </summary>
	public void ReceiveProductInfoCallback(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		var index = 0;
		var i = 0;
		for (index = 0; index < skus.Count; index++)
		{
			for (i = 0; i < shopPacks.Length; i++)
			{
				if (skus[index].productId == shopPacks[i].product)
				{
					shopPacks[i].textPay.text = skus[index].price;
					shopPacks[i].originalPrice = skus[index].price;
					shopPacks[i].originalAmount = shopPacks[i].fish;
					shopPacks[i].originalProductId = skus[index].productId;
				}
			}
			if (skus[index].productId == "com.nk.fishpackspecial")
			{
				MenuSystem.Instance().globalPresentMenu.prices[0].text = skus[index].price;
			}
		}
		DebugMgr.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", 
		                           purchases.Count,
		                           skus.Count
		                           ));
		MenuSystem.Instance().fishPanel.RefreshMenu();
		MenuSystem.Instance().fishPanel.SetLoadingState(ShopNetworkState.Success);
	}
	
	public void ReceiveProductInfoCallbackSuccess()
	{
		MenuSystem.Instance().fishPanel.SetLoadingState(ShopNetworkState.Success);
	}
	
	public void ReceiveProductInfoCallbackFailed()
	{
		MenuSystem.Instance().fishPanel.SetLoadingState(ShopNetworkState.Failed);
	}

	/// <summary>
	/// Wraps a C# Action as a Boo.Lang.ICallable so plain methods can be passed to ProfileManager
	/// and MessageManager. Call ignores its arguments and returns null.
	/// </summary>
	private sealed class CallbackAdapter : Boo.Lang.ICallable
	{
		private readonly Action action;

		public CallbackAdapter(Action action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action();
			return null;
		}
	}

}
