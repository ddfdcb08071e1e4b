/*
 * Drives the shop, the packs, the payments, the redeem codes, the presents, the offerwall and the
 * bag through a Session, checking the printed screen and the balances in the Database singleton
 * after each step of taps. Most tests start from Hangar, which boots a fresh save folder, sets
 * every tutorial stage to 0 and taps through the title and the day-1 reward. Static hooks such as
 * GoogleIAB.TestCompleteNextPurchase and TapjoyPlugin.TestEarnTapPoints are set before the tap
 * that triggers the purchase or the poll. The "start" collection keeps these tests from running in
 * parallel with the other classes that share the same singletons, and each test ends by asserting
 * that Engine.Exceptions is empty.
 */
using System.IO;
using UnityEngine;
using Xunit;

// J15-J22, J38: the item shop, the fish/coin/stamina packs, Google billing, the carrier pay, redeem codes, presents,
// the offerwall, the bag and the rewarded videos.
[Collection("start")]
public class ShopTests
{
	// A player past the tutorials, in the hangar (the day-1 reward message closed): 1500 coins, 10 fish, 5 stamina.
	static Session Hangar()
	{
		var game = new Session();
		// The stages are zeroed before the first tap, so the hangar opens with no tutorial stage
		// waiting.
		for (int i = 0; i < Data.tutorials.Length; i++) Data.tutorials[i] = 0;
		game.Run("tap gameStartBtn", "wait 1", "tap okBtn");
		return game;
	}

	static Database Data => Database.Instance();

	[Fact]
	public void ItemShopBuysAShipItemWithCoins()
	{
		using var game = Hangar();
		Assert.Contains("ListItem(Clone)/tName: Shield", game.Run("tap itemBtn", "wait 0.2", "screen"));
		var screen = game.Run("tap ListItem(Clone)/btn", "screen");
		Assert.Contains("ListItem(Clone)/tCount: x1", screen);
		// The player starts with 1500 coins, so the Shield costs 1000: 1500 - 1000 = 500.
		Assert.Equal(500, Data.player.GetCoins());
		Assert.Equal(ShipSkillType.Shield, Data.player.item);
		// The balance is refilled to exactly the second row's price, so buying it must leave 0.
		Data.player.SetCoins(1500);
		game.Run("tap ListItem(Clone)#2", "wait 0.2", "tap ListItem(Clone)/btn");	// the second row opens, then buys
		Assert.Equal((ShipSkillType.Slot, 1, 0), (Data.player.item, Data.shipSkills[(int)ShipSkillType.Slot].count, Data.player.GetCoins()));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ItemShopRefusesAnEleventhItemAndAShortage()
	{
		using var game = Hangar();
		// Ten is the carrying limit, so one more Shield must be refused.
		Data.shipSkills[(int)ShipSkillType.Shield].count = 10;
		Assert.Contains("You cannot carry any more of this item.", game.Run("tap itemBtn", "wait 0.2", "tap ListItem(Clone)/btn", "screen"));
		// The refusal takes nothing: the count stays 10 and the coins stay 1500.
		Assert.Equal((10, 1500), (Data.shipSkills[(int)ShipSkillType.Shield].count, Data.player.GetCoins()));
		Data.shipSkills[(int)ShipSkillType.Shield].count = 0;
		// 999 is one coin short of the Shield's 1000-coin price.
		Data.player.SetCoins(999);
		Assert.Contains("Not enough coins.", game.Run("tap okBtn", "tap ListItem(Clone)/btn", "screen"));
		game.Run("tap yesBtn");
		Assert.True(MenuSystem.Instance().coinPanel.gameObject.activeSelf);
		Assert.Equal((0, 999), (Data.shipSkills[(int)ShipSkillType.Shield].count, Data.player.GetCoins()));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PacksBuyStaminaForFishAndAShortageTakesNothing()
	{
		using var game = Hangar();
		// The first stamina pack costs 5 fish, so fish go 10 → 5 and stamina goes 5 → 10.
		Assert.Contains("You got 5 cookies!", game.Run("tap staminaBtn", "tap staminaPanel/shopItemBtns0", "screen"));
		Assert.Equal(5, Data.player.GetFish());
		Assert.Equal(10, Data.player.GetStamina());
		// The 5 fish left do not cover the first coin pack.
		Assert.Contains("Not enough fish.", game.Run("tap okBtn", "tap coinsBtn", "tap coinPanel/shopItemBtns0", "screen"));
		// Accepting the shortage message opens the fish panel rather than buying anything.
		game.Run("tap yesBtn");
		Assert.True(MenuSystem.Instance().fishPanel.gameObject.activeSelf);
		Assert.Equal(1500, Data.player.GetCoins());
		Assert.Equal(5, Data.player.GetFish());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FishShopShowsTheStorePricesAndAnUnpaidDealGivesNothing()
	{
		using var game = Hangar();
		Assert.Contains("fishpack1/textPay: $0.99", game.Run("tap fishBtn", "screen"));
		// No purchase has been set to complete, so the store purchase fails and the fish stay at
		// 10.
		Assert.Contains("The payment failed.", game.Run("tap fishPanel/shopItemBtns1", "wait 0.2", "screen"));
		Assert.Equal(10, Data.player.GetFish());
		Assert.Contains("There are no purchases to restore.", game.Run("tap okBtn", "tap fishPanel/refreshBtn", "wait 0.2", "screen"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FishShopGrantsAPaidPackOnceConsumed()
	{
		using var game = Hangar();
		// Makes the next store purchase complete, so the 60-fish pack is paid: 10 + 60 = 70.
		GoogleIAB.TestCompleteNextPurchase();
		Assert.Contains("You got 60 fish!", game.Run("tap fishBtn", "tap fishPanel/shopItemBtns1", "wait 0.5", "screen"));
		Assert.Equal(70, Data.player.GetFish());
		Assert.Equal(TransactionState.Done, ShopManager.Instance().curTransaction.state);
		// The pack's flag is clear once the purchase has been consumed.
		Assert.False(Data.player.googleShopPacks[0]);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CarrierPayAnswersUnpaidAndGrantsNothing()
	{
		using var game = Hangar();
		// PaySDK.Deals is static and outlives each session, so the count is compared against the
		// value read before the tap.
		int deals = PaySDK.Deals.Count;
		Assert.Contains("The payment failed.", game.Run("tap fishBtn", "tap fishPanel/shopItemBtns0", "wait 0.2", "screen"));
		Assert.Equal(deals + 1, PaySDK.Deals.Count);
		Assert.Equal(10, Data.player.GetFish());
		// The failed carrier deal marks no present as got.
		Assert.False(PresentManager.Instance().GetPresentGot(PresentType.SmallFish));
		Assert.Equal(TransactionState.NotDeal, ShopManager.Instance().curTransaction.state);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RedeemCodeGrantsItsRewardOnce()
	{
		using var game = Hangar();
		// The redeem codes are read from the save folder; the JSON maps each code to the fish,
		// coins and stamina it grants.
		File.WriteAllText(Path.Combine(game.SaveFolder, "RedeemCodes.json"), "{\"CATS2026\": {\"Fish\": 20, \"Coins\": 3000, \"Stamina\": 2}}");
		var screen = game.Run("tap fishBtn", "tap fishPanel/redeemBtn", "type CATS2026", "tap redeemPanel/redeemBtn", "wait 0.2", "screen");
		Assert.Contains("Your code has been redeemed!", screen);
		// 10 + 20 fish, 1500 + 3000 coins and 5 + 2 stamina.
		Assert.Equal((30, 4500, 7), (Data.player.GetFish(), Data.player.GetCoins(), Data.player.GetStamina()));
		// Tapping redeem again with the same code is refused and grants nothing more.
		Assert.Contains("This code has already been redeemed.", game.Run("tap okBtn", "tap redeemPanel/redeemBtn", "wait 0.2", "screen"));
		Assert.Equal(30, Data.player.GetFish());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RedeemRefusesAnUnknownCodeAndOffline()
	{
		using var game = Hangar();
		var screen = game.Run("tap fishBtn", "tap fishPanel/redeemBtn", "type NOSUCHCODE", "tap redeemPanel/redeemBtn", "wait 0.2", "screen");
		Assert.Contains("This code is not valid.", screen);
		// With the network off, the same panel answers with a network error before checking any
		// code.
		screen = game.Run("tap okBtn", "net off", "tap redeemPanel/redeemBtn", "wait 0.2", "screen");
		Assert.Contains("Network error (-1).", screen);
		screen = game.Run("tap okBtn", "key escape", "key escape", "tap fishBtn", "screen");	// the shop checks the network
		Assert.Contains("tText: Network error (-1).", screen);
		Assert.Equal(10, Data.player.GetFish());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheLimitedTimeCatPresentShowsItsTimerAndIsNotGrantedUnpaid()
	{
		using var game = new Session();
		for (int i = 0; i < Data.tutorials.Length; i++) Data.tutorials[i] = 0;
		// The present timer must start before the title is left, so the hangar shows it counting
		// down.
		PresentManager.Instance().InitPresent(); // as the end of a game starts it
		var screen = game.Run("tap gameStartBtn", "wait 1", "tap okBtn", "screen");
		// Matching only "59:5" leaves room for a few seconds to pass after the hour starts.
		Assert.Contains("readyMenu/presentTimeText: 59:5", screen);
		Assert.Contains("globalPresentMenu/presentTimeText: Ends in 00:59:5", game.Run("tap presentBtn", "screen"));
		Assert.Contains("The payment failed.", game.Run("tap presents0/presentButtons0", "wait 0.2", "screen"));
		Assert.False(PresentManager.Instance().GetCatPresentGot());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void OfferwallPointsBecomeFishAndNonePollQuietly()
	{
		using var game = Hangar();
		// Twenty points are queued for the next offerwall poll.
		TapjoyPlugin.TestEarnTapPoints(20);
		Assert.Contains("You got 20 fish!", game.Run("tap staminaBtn", "tap staminaPanel/freeBtn", "wait 0.5", "screen"));
		Assert.Equal(30, Data.player.GetFish());
		// The two OKs close the reward message and the panel; the 31-second wait lets a poll with
		// no points queued run to its end.
		var screen = game.Run("tap okBtn", "tap okBtn", "tap staminaPanel/freeBtn", "wait 31", "screen");
		Assert.Contains("No free offers right now.", screen);
		Assert.DoesNotContain("You got", screen);
		Assert.Equal(30, Data.player.GetFish());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BagMergesSortsAndRemovesItems()
	{
		using var game = Hangar();
		var items = ItemManager.Instance();
		// Two Armors here and one more below merge into a single row of three.
		items.AddItemToBag(Data.GetItemData("ITEM_3").item, 2);
		items.AddItemToBag(Data.GetItemData("ITEM_0").item);
		items.AddItemToBag(Data.GetItemData("ITEM_3").item);
		var screen = game.Run("tap bagBtn", "screen");
		// The Shield is added after the first Armor yet is listed first.
		Assert.Contains("bagPanel/textItems0: Shield x1", screen);
		Assert.Contains("bagPanel/textItems1: Armor x3", screen);
		// Removing all three Armors removes their row, leaving only the Shield.
		items.DeleteMultiItemsFromBag(Data.GetItemData("ITEM_3").item, 3);
		Assert.Single(Data.itemsDataList);
		foreach (var info in Data.itemInfos) items.AddItemToBag(info.item);	// every kind of item: a row each
		Assert.Contains("bagPanel/textItems27: ", game.Run("key escape", "tap bagBtn", "screen"));
		Assert.Empty(Engine.Exceptions);
	}
}
