using System.Linq;
using UnityEngine;
using Xunit;

// J09-J14: the ship board, ship and cat upgrades, the cat slot machine, the free slot by video, the sub-ship menu.
[Collection("start")]
public class HangarTests
{
	// A player past the hangar tutorials at level 3, in the hangar (the day-1 reward message closed).
	static Session Hangar(int coins, int fish = 0)
	{
		var game = new Session();
		var data = Database.Instance();
		// Every entry is cleared so that no tutorial runs; the tests that need one set its entry
		// to 1 instead.
		for (int i = 0; i < data.tutorials.Length; i++) data.tutorials[i] = 0;
		data.SetPlayerLevel(3);
		// Coins and fish are set only once the hangar is reached, so every test counts from
		// exactly the amounts it passes.
		game.Run("tap gameStartBtn", "wait 1", "tap okBtn");
		data.player.SetCoins(coins);
		data.player.SetFish(fish);
		return game;
	}

	static Database Data => Database.Instance();

	[Fact]
	public void ShipBoardBuysAShipOnSaleAndSelectsTheOwnedOnes()
	{
		using var game = Hangar(10000);
		// The right button moves the board to the next ship, the Tube, which is on sale at this
		// level.
		Assert.Contains("detailPanel/tName: Tube", game.Run("tap rightButton", "wait 0.5", "screen"));
		Assert.Contains("Buy this ship for 8000 coins?", game.Run("tap buyBtn", "screen"));
		game.Run("tap yesBtn", "wait 0.5");
		// 10000 - 8000 = 2000.
		Assert.Equal(2000, Data.player.GetCoins());
		Assert.Equal(ItemState.Bought, Data.GetShipByID(100001).itemState);
		// A ship just bought becomes the current ship.
		Assert.Equal(100001, Data.player.curShip);
		Assert.DoesNotContain("tBuyCoins", game.Screen());
		game.Run("tap leftButton", "wait 0.5");
		// Moving back to an owned ship selects it; nothing is asked or bought.
		Assert.Equal(100000, Data.player.curShip);
		Assert.Contains("originShipDetail/tName: Rocket", game.Run("tap shipSelectBoard/upgradeBtn", "screen"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ALockedShipShowsTheUnlockTip()
	{
		using var game = new Session();
		game.Run("tap optionBtn", "tap tutorialBtn", "key escape", "tap gameStartBtn", "wait 1", "tap okBtn");
		var screen = game.Run("tap rightButton", "wait 0.5", "tap cannotbuyBtn", "screen");
		Assert.Contains("detailPanel/tName: Tube", screen);
		Assert.Contains("Complete 2 more missions to unlock this.", screen);
		Assert.DoesNotContain("tBuyCoins", screen);	// the price shows with the buy button only
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ShipUpgradeShortOfBlueprintsTakesNothing()
	{
		using var game = Hangar(5000);
		Data.GetCurShip().SetLevel(3); // the next level costs 4000 coins and a blueprint
		var screen = game.Run("tap shipSelectBoard/upgradeBtn", "tap shipUpgradeMenu/upgradeBtn", "screen");
		Assert.Contains("Not enough blueprints.", screen);
		// Short of blueprints, neither the coins nor the level change.
		Assert.Equal(5000, Data.player.GetCoins());
		Assert.Equal(3, Data.GetCurShip().GetLevel());
		var blueprint = Data.GetBlueprintData(100000).item;
		ItemManager.Instance().AddItemToBag(blueprint);
		game.Run("tap okBtn", "tap shipUpgradeMenu/upgradeBtn");
		// 5000 - 4000 = 1000, and the blueprint added above is used up.
		Assert.Equal(1000, Data.player.GetCoins());
		Assert.Equal(4, Data.GetCurShip().GetLevel());
		Assert.Equal(0, ItemManager.Instance().GetItemNumInBag(blueprint));
		// a player who has paid once may evolve with fish instead of blueprints: the fish are taken
		GoogleIAB.TestCompleteNextPurchase();
		game.Run("key escape", "tap fishBtn", "tap fishPanel/shopItemBtns1", "wait 0.5", "tap okBtn", "key escape");
		// 0 + 60: the pack gives 60 fish.
		Assert.Equal(60, Data.player.GetFish());
		game.Run("tap shipSelectBoard/upgradeBtn", "tap evolveWithFishBtn");
		Assert.Equal(5, Data.GetCurShip().GetLevel());
		Assert.Equal(59, Data.player.GetFish());	// a blueprint's price: 1 fish
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CatUpgradeFromTheCatsRoomTakesCoins()
	{
		using var game = Hangar(1000);
		var screen = game.Run("tap readyMenu/catsBtn", "wait 2", "tap catBtns0", "tap catDetailMenu/upgradeBtn", "tap catUpgradeMenu/upgradeBtn", "screen");
		// The screen shows one more than GetLevel: Lv.2 here, 1 below.
		Assert.Contains("catUpgradeMenu/catDescription/textLevel: Lv.2", screen);
		// 1000 - 500 = 500.
		Assert.Equal(500, Data.player.GetCoins());
		Assert.Equal(1, WeaponManager.Instance().weapons[(int)WeaponType.BarrageLauncher].GetLevel());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CatUpgradeShortOfCoinsOffersTheCoinPanel()
	{
		using var game = Hangar(900);
		MenuSystem.Instance().catUpgradeMenu.ShowMenuWithCatBar(); // as ResultMenu's catUpgradeBtn after a game
		var screen = game.Run("tap catTeamBar/teamSlots1/btn", "tap catUpgradeMenu/upgradeBtn", "screen");
		Assert.Contains("catDescription/textName: Repair Robot", screen);
		Assert.Contains("tText: Not enough coins.", screen);
		Assert.Contains("tYes: Get now", screen);
		game.Run("tap yesBtn");
		Assert.True(MenuSystem.Instance().coinPanel.gameObject.activeInHierarchy);
		// Refused for coins, the upgrade takes nothing and the level stays 0.
		Assert.Equal(900, Data.player.GetCoins());
		Assert.Equal(0, WeaponManager.Instance().weapons[(int)WeaponType.RepairRobot].GetLevel());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NormalSlotTakesCoinsAndShowsWhatItGave()
	{
		using var game = Hangar(4000);
		// A normal spin costs 4000 coins, so exactly that much is enough.
		Assert.Contains("Spend 4000 coins on a spin?", game.Run("tap readyMenu/catSlotBtn", "wait 2", "tap normalSlotBtn", "screen"));
		var screen = game.Run("tap yesBtn", "wait 3", "screen");
		Assert.Contains("slotPanel/textTip: ", screen);
		Assert.Equal(0, Data.player.GetCoins());
		// The spin's prize lands in the item list.
		Assert.NotEmpty(Data.itemsDataList);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AdvanceSlotShortOfFishTakesNothing()
	{
		// Five fish are too few for an advanced spin.
		using var game = Hangar(0, 5);
		var screen = game.Run("tap readyMenu/catSlotBtn", "wait 2", "tap advanceSlotBtn", "tap yesBtn", "wait 3", "screen");
		Assert.Contains("tText: Not enough fish.", screen);
		// Refused, the spin shows no result panel.
		Assert.DoesNotContain("slotPanel/textTip", screen);
		Assert.Equal(5, Data.player.GetFish());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CrazySlotTakesSixtyFishAndShowsElevenResultsInTurn()
	{
		using var game = Hangar(0, 60);
		game.Run("tap readyMenu/catSlotBtn", "wait 2", "tap crazySlotBtn", "tap yesBtn", "wait 3");
		// 60 - 60 = 0.
		Assert.Equal(0, Data.player.GetFish());
		var panel = MenuSystem.Instance().catSlotMenu.slotPanel;
		// The panel stays open through the first ten OKs, one result each; the eleventh closes it.
		for (int shown = 1; shown < 11; shown++)
		{
			Assert.True(panel.gameObject.activeInHierarchy, "result " + shown);
			game.Run("tap slotPanel/okBtn");
		}
		Assert.True(panel.gameObject.activeInHierarchy);
		game.Run("tap slotPanel/okBtn");
		Assert.False(panel.gameObject.activeInHierarchy);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FreeSlotByVideoUntilTheDailyLimit()
	{
		using var game = Hangar(100);
		game.Run("tap readyMenu/catSlotBtn", "wait 2", "net off");
		// With the network off the video fails and no spin is given.
		Assert.Contains("The video could not be played.", game.Run("tap freeSlotBtn", "tap yesBtn", "wait 1", "screen"));
		game.Run("tap okBtn", "net on", "tap catSlotMenu/backBtn", "wait 2", "tap readyMenu/catSlotBtn", "wait 2");
		// Five videos are allowed; the sixth is refused below.
		for (int video = 1; video <= 5; video++)
		{
			Assert.Contains("Watch a video for a free spin?", game.Run("tap freeSlotBtn", "screen"));
			Assert.Contains("slotPanel/textTip: ", game.Run("tap yesBtn", "wait 1", "tap okBtn", "wait 3", "screen"));
			game.Run("tap slotPanel/okBtn", "tap catSlotMenu/backBtn", "wait 2", "tap readyMenu/catSlotBtn", "wait 2");
		}
		// Free spins never take coins.
		Assert.Equal(100, Data.player.GetCoins());
		Assert.Contains("No video is available right now.", game.Run("tap freeSlotBtn", "screen"));
		Assert.Empty(Engine.Exceptions);
	}

	// a new player has the Barrage and Repair Robot cats; three missions done, the slot's tutorial gives the Gunner Cat
	// (ITEM_303), new to the player, whom the Tube's sub-ships then load into the team
	[Fact]
	public void TheSlotTutorialsNewCatJoinsTheTubesSubships()
	{
		using var game = new Session();
		// Only the slot tutorial is pending.
		for (int i = 0; i < Data.tutorials.Length; i++) Data.tutorials[i] = i == (int)TutorialStage.SlotCat ? 1 : 0;
		MissionManager.Instance().curMissionIndex = 3;
		Data.SetPlayerLevel(3);
		Data.ShipUnlock(100001);	// the Tube, whose third sub-ship takes the Gunner Cat; a ship new to the hangar is chosen
		Assert.Contains("Try the cat slot", game.Run("tap gameStartBtn", "wait 1", "tap okBtn", "screen"));
		game.Run("tap readyMenu/catSlotBtn", "wait 2", "tap advanceSlotBtn", "wait 3");
		Assert.Equal(ItemState.Bought, WeaponManager.Instance().GetState(WeaponType.MachineGun));
		// The two starting cats plus the Gunner Cat.
		Assert.Equal(3, WeaponManager.Instance().GetCatCount());
		Assert.Equal(10, Data.player.GetFish());	// the tutorial's spin is free
		game.Run("tap slotPanel/okBtn", "tap catSlotMenu/backBtn", "wait 2", "tap readyMenu/subshipBtn", "tap loadAllCatBtn");
		// Only the third place is filled; the first two stay empty.
		Assert.Equal(new[] { WeaponType.None, WeaponType.None, WeaponType.MachineGun }, Data.GetCurShip().team.weapons);
		Assert.Empty(Engine.Exceptions);
	}

	// with every cat owned, each ship's sub-ships fill every place of its team, and the Golden departs with its five
	[Fact]
	public void EveryShipsSubshipsFillItsTeamAndTheGoldenDepartsWithFiveCats()
	{
		using var game = Hangar(0);
		// With every cat owned, the load button has a cat for every place.
		foreach (var cat in ConfigHelper.Instance().catConfig.configData) Data.CatUnlock(cat.type);
		for (int i = 0; i < Data.ships.Length; i++)
		{
			// Ship IDs are 100000 plus the index; ship 0 is already owned, and each newly unlocked
			// ship becomes current once the board reaches it.
			if (i > 0) { Data.ShipUnlock(100000 + i); game.Run("tap rightButton", "wait 0.5"); }
			game.Run("tap readyMenu/subshipBtn", "tap loadAllCatBtn", "key escape");
			Assert.DoesNotContain(WeaponType.None, Data.GetCurShip().team.weapons);
		}
		// The current ship is now the last one on the board.
		game.Run("tap readyBtn", "wait 1", "tap playBtn", "wait 6");
		Assert.True(GameManager.Instance().isInGamePlay);
		// The equip slots hold the same cats as the ship's sub-ships, compared without regard to
		// order.
		Assert.Equal(Data.GetCurShip().catsAndSubShips.Select(c => c.cat).OrderBy(t => t), InputManager.Instance().equipSlots.Select(s => s.weapon.type).OrderBy(t => t));
		Assert.Empty(Engine.Exceptions);
	}

	// a hangar tutorial that still runs at the departure is put aside unsaved: no tip in the game, whose Escape pauses;
	// the next hangar visit starts it again
	[Fact]
	public void AHangarTutorialRunningAtTheDepartureIsPutAsideUntilTheNextHangarVisit()
	{
		using var game = new Session();
		// Only the cat upgrade tutorial is pending.
		for (int i = 0; i < Data.tutorials.Length; i++) Data.tutorials[i] = i == (int)TutorialStage.UpgradeCat ? 1 : 0;
		MissionManager.Instance().curMissionIndex = 1;
		Assert.Contains("Your cats can get stronger.", game.Run("tap gameStartBtn", "wait 1", "tap okBtn", "screen"));
		game.Run("tap readyBtn", "wait 1", "tap playBtn", "wait 6");
		var tutorials = TutorialManager.Instance();
		// In the game the tutorial is set aside.
		Assert.False(tutorials.InTutorial());
		Assert.False(tutorials.tipBtn.gameObject.activeSelf);
		game.Run("key escape");
		Assert.True(GameManager.Instance().pauseMenu.gameObject.activeSelf);
		game.Run("tap homeBtn", "wait 4", "key escape", "wait 2");	// the story menu, then back to the hangar
		Assert.True(tutorials.InTutorial(TutorialStage.UpgradeCat));
		// It was never marked done, so the save still holds it as pending.
		Assert.Equal(1, Data.tutorials[(int)TutorialStage.UpgradeCat]);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SubshipMenuShowsTheShipsCatsLoadsThemAndIntroducesTheSubships()
	{
		using var game = Hangar(0);
		// every cat on sale rides in some ship's sub-ships, so each can join a team
		Assert.All(ConfigHelper.Instance().catConfig.configData, c => Assert.Contains(Data.ships, s => s.catsAndSubShips.Any(x => x.cat == c.type)));
		var team = Data.GetCurShip().team.weapons;
		// Two places are emptied so that the load button has something to fill.
		team[0] = team[1] = WeaponType.None;
		game.Run("tap readyMenu/subshipBtn");
		var infos = MenuSystem.Instance().subshipMenu.subshipInfos;
		// An empty place shows no icon.
		Assert.False(infos[0].iconSprite.gameObject.activeSelf);
		game.Run("tap loadAllCatBtn");
		Assert.Equal(new[] { WeaponType.BarrageLauncher, WeaponType.RepairRobot }, team);	// the new player's cats, place n from sub-ship n
		Assert.True(infos[0].iconSprite.gameObject.activeSelf && infos[1].iconSprite.gameObject.activeSelf);
		Assert.Contains("subshipIntroMenu/catName: Attack Ship", game.Run("tap subshipInfos0/iconBtn", "screen"));
		game.Run("tap subshipIntroMenu/backBtn", "tap toTheSlotBtn", "wait 2");
		Assert.Same(MenuSystem.Instance().catSlotMenu, MenuSystem.Instance().curMenu);
		Assert.Empty(Engine.Exceptions);
	}
}
