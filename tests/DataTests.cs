using System;
using System.IO;
using System.Linq;
using PELTARO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// J23-J24 levels, J36-J41 data and services: the level map, story mode, save and load, missions, the quiz,
// analytics and the debug panel.
[Collection("start")]
public class DataTests
{
	// the hangar of a first run, the tutorial game switched off in the options; the day-1 reward closed
	static Session Hangar(string folder = null)
	{
		var game = new Session(folder);
		game.Run("tap optionBtn", "tap tutorialBtn", "key escape", "tap gameStartBtn", "wait 1", "tap okBtn");
		return game;
	}

	[Fact]
	public void TheLevelMapSelectsAnUnlockedStageAndSaves()
	{
		// Each run gets a fresh temp folder, so no save from another test can leak in. The folder
		// is deleted only if every assert passes.
		var folder = Path.Combine(Path.GetTempPath(), "cats-test-" + Guid.NewGuid().ToString("N"));
		using (var game = Hangar(folder))
		{
			Assert.Contains("mapPreview/tName: Daylight Skies", game.Screen());
			var screen = game.Run("tap mapPreview", "tap stage1", "screen");	// Dusk Skies: player level 5
			Assert.Contains("mapPanel/stage1/tName: Dusk Skies", screen);
			// The locked stage is not chosen: curStage stays 0 and the error clip plays.
			Assert.Equal(0, Database.Instance().player.curStage);
			Assert.Same(AudioManager.Instance().errorClip, AudioManager.Instance().menuSource.lastPlayed);
			// Level 5 unlocks stage 1, so its required-level label leaves the map.
			Database.Instance().SetPlayerLevel(5);
			Assert.DoesNotContain("stage1/tRequireLevel", game.Run("key escape", "tap mapPreview", "screen"));
			Assert.Contains("mapPreview/tName: Dusk Skies", game.Run("tap stage1", "screen"));	// the hangar's preview too
			Assert.Equal(1, Database.Instance().player.curStage);
			Assert.Null(Object.FindObjectOfType<MapPanel>());	// the map closes
			Assert.Empty(Engine.Exceptions);
		}
		// A second Session on the same folder is the next run, and it must load stage 1 from the
		// save.
		using (var again = new Session(folder))
		{
			var screen = again.Run("tap gameStartBtn", "wait 1", "screen");
			Assert.Contains("mapPreview/tName: Dusk Skies", screen);
			Assert.Contains("mapPreview/tCoins: Coins +100 %", screen);
		}
		Directory.Delete(folder, true);
	}

	[Fact]
	public void StoryModeOpensTheUnlockedPoints()
	{
		using var game = Hangar();
		EnemyManager.Instance().GetStoryLevel(9).missionList[0].SetClear(true);	// chapter 1 finished: endless point 0 opens
		var screen = game.Run("tap storyModeBtn", "wait 1", "tap rightBtn", "tap levelPoints1/btn", "screen");
		Assert.Contains("titleText: Chapter 2", screen);
		// Point 1 of chapter 2 is still locked, so tapping it opens no ready panel.
		Assert.DoesNotContain("StoryModeReadyPanel", screen);
		var menu = MenuSystem.Instance().storyModeMenu;
		Assert.True(menu.levelPoints[0].stars[0].gameObject.activeSelf);
		Assert.False(menu.levelPoints[1].stars[0].gameObject.activeSelf);
		screen = game.Run("tap leftBtn", "tap levelPoints0/btn", "screen");
		Assert.Contains("StoryModeReadyPanel(Clone)/textTitle: 1-1", screen);
		Assert.Contains("missionBoard/textMissions1: Defeat 7 enemies", screen);
		// Only endless point 0 opened with chapter 1, so point 1 leaves the ready panel shut.
		game.Run("key escape", "tap endlessLevelPoints1/btn");
		Assert.False(MenuSystem.Instance().readyPanel.gameObject.activeSelf);
		game.Run("tap endlessLevelPoints0/btn");
		Assert.True(MenuSystem.Instance().readyPanel.gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SaveComesBackInTheNextRun()
	{
		var folder = Path.Combine(Path.GetTempPath(), "cats-test-" + Guid.NewGuid().ToString("N"));
		int[] saved;
		using (var game = Hangar(folder))
		{
			// 55 seconds is long enough for 1-1 to finish, as AFinishedStoryLevelShowsItsResult
			// also relies on.
			game.Run("tap storyModeBtn", "wait 1", "tap levelPoints0/btn", "tap playBtn", "wait 55");
			Database.Instance().ShipUnlock(100001);	// as a purchase, a slot and a chest give them
			Database.Instance().CatUnlock(WeaponType.BeamGun);
			ItemManager.Instance().AddItemToBag(Database.Instance().GetItemData("ITEM_1").item, 2);
			// The snapshot is taken inside the first run. The next run's load must give the same
			// array, element by element.
			saved = Saved();
			Assert.Equal(4, Database.Instance().player.GetStamina());
		}
		// The save file must not hold the word "coins" in readable form, in any case.
		Assert.DoesNotContain("coins", File.ReadAllText(Path.Combine(folder, "naughtykitties3.dat")).ToLower());
		using (var again = new Session(folder))
		{
			var screen = again.Run("tap gameStartBtn", "wait 1", "screen");
			Assert.Contains("menu: readyMenu", screen);
			// A returning player does not get the day-1 reward message again.
			Assert.DoesNotContain("Day 1 reward", screen);
			Assert.Equal(saved, Saved());
			Assert.Empty(Engine.Exceptions);
		}
		Directory.Delete(folder, true);
	}

	// coins, fish, stamina, level, exp, the first tutorial, the first story level's stars, the main mission's progress,
	// the second ship, the beam gun cat, the bag's count of an item
	static int[] Saved()
	{
		var db = Database.Instance();
		var level = EnemyManager.Instance().GetStoryLevel(0);
		return new[] { db.player.GetCoins(), db.player.GetFish(), db.player.GetStamina(), db.GetPlayerLevel(), db.player.GetLevelExp(),
			db.tutorials[0], level.GetMissionCompleteNum(), MissionManager.Instance().GetCurMission().progress, (int)db.ships[1].itemState,
			(int)WeaponManager.Instance().GetState(WeaponType.BeamGun), ItemManager.Instance().GetItemNumInBag("ITEM_1") };
	}

	// the game is played by the reports that it sends (GameManager.GameStart / LevelFinish, Enemy, Ship)
	[Fact]
	public void MissionReportsCountOnlyWhatTheyAskFor()
	{
		using var game = Hangar();
		game.Run("tap storyModeBtn", "wait 1", "tap levelPoints0/btn");
		var mm = MissionManager.Instance();
		// OnGameStart is called by hand, since the level is opened but not played.
		mm.OnGameStart();
		for (int i = 0; i < 7; i++) mm.ReportKillEnemy(EnemyType.EnemyBomb, WeaponType.MachineGun, false);
		mm.ReportCannonFired();
		mm.CheckMissionFinished();
		mm.ReportFinishLevel();
		// The four missions are: finish, kill 7, no cannon fired, the main mission. Seven bomb
		// kills clear the second; the cannon shot breaks the third.
		Assert.Equal(new[] { true, true, false, false }, mm.missions.Select(m => m.IsClear()));
		// The main mission counts the same 7 kills.
		Assert.Equal(7, mm.GetCurMission().progress);
		mm.OnGameStart();	// a new game: what counts in one game starts again, what is cleared stays
		Assert.True(mm.missions[1].IsClear());
		Assert.Equal(7, mm.GetCurMission().progress);
	}

	[Fact]
	public void QuizPaysTheRightAnswerOnly()
	{
		using var game = Hangar();
		// Coins and level are read first, so the right answer is shown to pay fish and exp but no
		// coins.
		int coins = Database.Instance().player.GetCoins(), level = Database.Instance().GetPlayerLevel();
		var screen = game.Run("tap questionBtn", "screen");
		Assert.Contains("questionMenu/questionText: What do the cats defend?", screen);
		screen = game.Run("tap answerBtn0", "screen");
		Assert.Contains("tText: Wrong answer.", screen);
		// A wrong answer leaves the starting 10 fish as they were.
		Assert.Equal(10, Database.Instance().player.GetFish());
		screen = game.Run("tap okBtn", "tap questionBtn", "tap answerBtn1", "screen");
		Assert.Contains("tText: Right answer!", screen);
		// 10 + 5 fish for the right answer.
		Assert.Contains("textFish: 15", screen);
		Assert.Equal((coins, level + 1), (Database.Instance().player.GetCoins(), Database.Instance().GetPlayerLevel()));	// 100 exp: the next level
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnalyticsButtonsReachGoogleAndTheLogger()
	{
		using var game = new Session();
		game.Run("tap GALogBtn", "tap GATransactionLogBtn", "tap GAExceptionLogBtn");
		var ga = Object.FindObjectOfType<GoogleAnalyticsV3>();
		// The hits come in the order the buttons were tapped.
		Assert.Equal(new[] { "event", "transaction", "exception" }, ga.hits.Select(h => h.Key));
		var cloud = File.ReadAllText(Path.Combine(game.SaveFolder, "ParseObjects.json"));
		Assert.Contains("TestEvent", cloud);
		Assert.Contains("PELTARO_LoggerTransaction", cloud);
		Assert.Contains("ExceptionTest", cloud);
		Assert.Empty(Engine.Exceptions);
	}

	// a build that ships no GAConfig: the analytics start from their defaults, writing nothing into the game's assets
	[Fact]
	public void AnalyticsStartWithoutAConfig()
	{
		var config = Path.Combine(AppContext.BaseDirectory, "Resources", "GAConfig.txt");
		// The config is moved rather than deleted, and finally moves it back even when an assert
		// fails, so later tests still find it.
		File.Move(config, config + ".away");
		try
		{
			using var game = new Session();
			game.Run("tap GALogBtn");
			// With no config, each GASDKEnum member gets an SDK entry.
			Assert.Equal(Enum.GetNames(typeof(GASDKEnum)).Length, AnalyticsManager.instance.SDKs.Count);
			Assert.Empty(Engine.Exceptions);
		}
		finally { File.Move(config + ".away", config); }
	}

	// only the SDKs of the config that are active get the call
	[Fact]
	public void AnalyticsDispatchSkipsAnInactiveSdk()
	{
		using var game = new Session();
		// Only the Google SDK is switched off; the logger must still get the event.
		AnalyticsManager.instance.SDKs.First(s => s.Name == "GoogleCISGA").IsActive = false;
		game.Run("tap GALogBtn");
		Assert.Empty(Object.FindObjectOfType<GoogleAnalyticsV3>().hits);
		Assert.Contains("TestEvent", File.ReadAllText(Path.Combine(game.SaveFolder, "ParseObjects.json")));
	}

	// the logger sends one log a frame; what is left waits in PlayerPrefs for the next run
	[Fact]
	public void LoggerQueueSurvivesARestart()
	{
		var folder = Path.Combine(Path.GetTempPath(), "cats-test-" + Guid.NewGuid().ToString("N"));
		using (var game = new Session(folder))
		{
			foreach (var name in new[] { "First", "Second", "Third" }) AnalyticsManager.instance.LogEvent(name);
			// At one log a frame, two frames cannot send all three, so Third is still cached when
			// this run ends.
			game.Host.Frames(2);
			Assert.Contains("Third", PlayerPrefs.GetString("PELTARO_Logger_Cache"));
		}
		using (var again = new Session(folder))
		{
			var cloud = File.ReadAllText(Path.Combine(folder, "ParseObjects.json"));
			// The next run sends the cached logs in their first order and then removes the key.
			Assert.True(cloud.IndexOf("First") < cloud.IndexOf("Second") && cloud.IndexOf("Second") < cloud.IndexOf("Third"));
			Assert.False(PlayerPrefs.HasKey("PELTARO_Logger_Cache"));
		}
		Directory.Delete(folder, true);
	}

	// the start's --debug
	[Fact]
	public void DebugPanelCheatsWhenTheDebugSwitchIsOn()
	{
		using var game = new Session(debug: true);
		game.Run("tap optionBtn", "tap tutorialBtn", "key escape", "tap gameStartBtn", "wait 1", "tap okBtn");
		var screen = game.Run("tap cheatBtn", "tap clearLevel", "screen");
		// 10 starting fish plus the cheat's 1000.
		Assert.Contains("textFish: 1010", screen);
		Assert.Equal(105, Database.Instance().player.GetStamina());
		Assert.True(Database.Instance().GetPlayerLevel() > 1);
		Assert.All(Database.Instance().ships, s => Assert.Equal(ItemState.Bought, s.itemState));
		Assert.All(WeaponManager.Instance().weapons, w => Assert.Equal(ItemState.Bought, w.itemState));
		game.Run("tap cheatBtns0");
		Assert.True(EnemyManager.Instance().GetStoryLevelUnlocked(9));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DebugPanelIsHiddenWhenTheSwitchIsOff()
	{
		using var game = Hangar();
		// Run reports a tap on an inactive object as text instead of throwing. The fish staying at
		// 10 shows that no cheat ran.
		Assert.Contains("no active object cheatBtn", game.Run("tap cheatBtn"));
		Assert.Equal(10, Database.Instance().player.GetFish());
	}
}
