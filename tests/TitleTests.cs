/*
 * Walks the title menu and the first hangar visit through a Session: the boot screen, the
 * more-games and Google Play buttons, the options, the Escape key, the info bar and the hangar
 * buttons. ToHangar gets a fresh save to the hangar with the tutorial switched off. Each test
 * reads the state of singletons such as MenuSystem, Database and PlayerPrefs after its taps. The
 * last test boots twice on one folder, so that the second run loads what the first one saved.
 */
using UnityEngine;
using Xunit;

// J01-J08: boot, the title menu, options, the back key, the info bar and the hangar buttons.
[Collection("start")]
public class TitleTests
{
	[Fact]
	public void BootShowsTheTitleWithItsVersion()
	{
		using var game = new Session();
		var screen = game.Screen();
		Assert.Contains("menu: TitleMenu(Clone)", screen);
		Assert.Contains("tVersion: ver. 1.795", screen);
		Assert.Empty(Engine.Exceptions);
	}

	// From a first run to the hangar: the options switch the tutorial off, Escape closes them and the title starts the hangar.
	static string ToHangar(Session game) =>
		game.Run("tap optionBtn", "tap tutorialBtn", "key escape", "tap gameStartBtn", "wait 3", "screen");

	[Fact]
	public void StartWithTheTutorialOffOpensTheHangarWithItsInfoBar()
	{
		using var game = new Session();
		var screen = ToHangar(game);
		Assert.Equal(0, Database.Instance().tutorials[0]);
		Assert.Contains("menu: readyMenu", screen);
		foreach (var text in new[] { "textFish: 10", "textCoins: 1,500", "textLevel: 1", "textPoint: 0/100", "tStamina: 5", "tRemains: MAX" })
			Assert.Contains("infoMenu/" + text, screen);
		Assert.Contains("Day 1 reward", screen);
		game.Run("tap okBtn");	// the day's reward: OK closes its message and its panel
		Assert.False(MenuSystem.Instance().dailyRewardPanel.gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MoreGamesShowsChartboostAndCachesWhenNothingIsCached()
	{
		using var game = new Session();
		// ChartboostAndroid.MoreAppsShown is static, so the count is compared against the value
		// read before the taps.
		int shown = ChartboostAndroid.MoreAppsShown.Count;
		game.Run("tap moreGamesBtn");
		// The first tap finds nothing cached and leaves nothing cached.
		Assert.False(MoreGamesManager.Instance().hasCachedMoreApps("TitleMenu"));
		game.Run("tap moreGamesBtn", "wait 0.2");
		// The second tap and a short wait leave TitleMenu cached; both taps count as shows.
		Assert.Equal(shown + 2, ChartboostAndroid.MoreAppsShown.Count);
		Assert.True(MoreGamesManager.Instance().hasCachedMoreApps("TitleMenu"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GooglePlayDrawerSlidesOutSignsInAndSlidesBack()
	{
		using var game = new Session();
		var title = MenuSystem.Instance().titleMenu;
		game.Run("tap googlePlayButton", "wait 0.5");
		Assert.True(title.achievementBtn.gameObject.activeSelf);
		// -440 is the slid-out place of the sign-in button; precision 1 allows for rounding at the
		// end of the slide.
		Assert.Equal(-440, title.signInAndOutBtn.transform.localPosition.y, 1);
		var play = GooglePlayGames.PlayGamesPlatform.Instance;
		// The platform's counters persist, so both are read before the taps.
		int boards = play.leaderboardUIShown, achievements = play.achievementsUIShown;
		game.Run("tap signInAndOutBtn", "wait 0.2", "tap leaderboardBtn", "tap achievementBtn");
		Assert.True(title.signOutIcon.gameObject.activeSelf && !title.signInIcon.gameObject.activeSelf);
		Assert.Equal((boards + 1, achievements + 1), (play.leaderboardUIShown, play.achievementsUIShown));
		// The second sign-in tap signs out, and the drawer button slides the buttons back to 100.
		game.Run("tap signInAndOutBtn", "tap googlePlayButton", "wait 0.5");
		Assert.True(title.signInIcon.gameObject.activeSelf && !title.signOutIcon.gameObject.activeSelf);
		Assert.False(title.leaderboardBtn.gameObject.activeSelf);
		Assert.Equal(100, title.leaderboardBtn.transform.localPosition.y, 1);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void OptionsStoreTheVolumesAndTheTutorialAndResetRestoresTheDefaults()
	{
		using var game = new Session();
		var options = MenuSystem.Instance().optionMenu;
		// Each of the first three taps toggles a setting off; the language button opens its panel.
		game.Run("tap optionBtn", "tap sfxBtn", "tap bgmBtn", "tap tutorialBtn", "tap languageBtn");
		// The default of 1 makes the assertion fail if the key was never written.
		Assert.Equal(0f, PlayerPrefs.GetFloat("SFXVol", 1));
		Assert.Equal(0f, PlayerPrefs.GetFloat("BgmVol", 1));
		Assert.Equal(0, Database.Instance().tutorials[0]);
		Assert.True(options.languagePanel.gameObject.activeInHierarchy);
		// Escape closes the language panel before the reset.
		var screen = game.Run("key escape", "tap resetBtn", "tap yesBtn", "screen");
		Assert.Contains("tText: Your data has been reset.", screen);
		Assert.Equal(1, Database.Instance().tutorials[0]);
		// Reset restores the effect volume to 0.3 along with the tutorial flag.
		Assert.Equal(0.3f, AudioManager.Instance().fxVol);
		// Playing the tutorial from the options starts the gameplay stage.
		game.Run("tap okBtn", "tap optionBtn", "tap playTutorialBtn", "wait 3");
		Assert.True(TutorialManager.Instance().InTutorial(TutorialStage.Gameplay));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void EscapeClosesTheNewestPanelThenGoesBackToTitleThenQuits()
	{
		using var game = new Session();
		ToHangar(game);
		Assert.False(MenuSystem.Instance().optionMenu.gameObject.activeSelf);
		game.Run("key escape");	// the reward's message, and its panel with it
		Assert.False(MenuSystem.Instance().dailyRewardPanel.gameObject.activeSelf);
		Assert.Equal(MenuSystem.Instance().readyMenu, MenuSystem.Instance().curMenu);
		// Escape from the hangar goes back to the title, and the wait lets the transition finish.
		game.Run("key escape", "wait 1");
		Assert.Equal(MenuSystem.Instance().titleMenu, MenuSystem.Instance().curMenu);
		Assert.False(Application.isQuitting);
		// With nothing left to close on the title, Escape quits the application.
		game.Run("key escape");
		Assert.True(Application.isQuitting);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void InfoBarButtonsOpenTheShopsAndTheStaminaTimerRuns()
	{
		using var game = new Session();
		ToHangar(game);
		var ui = MenuSystem.Instance();
		// OK first closes the day's reward so the info bar can be tapped.
		game.Run("tap okBtn", "tap coinsBtn");
		Assert.True(ui.coinPanel.gameObject.activeSelf);
		game.Run("key escape", "tap fishBtn");
		Assert.True(ui.fishPanel.gameObject.activeSelf);
		game.Run("key escape", "tap staminaBtn");
		Assert.True(ui.staminaPanel.gameObject.activeSelf);
		// Stamina drops from 5 to 4, so the timer shows just under ten minutes until the next
		// cookie.
		StaminaManager.Instance().DecreaseStamina();
		Assert.Matches(@"tStamina: 4\n(.|\n)*tRemains: Next cookie in 09:[0-5]\d", game.Run("wait 0.1", "screen"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LockedHangarButtonsTellTheMissionsLeft()
	{
		using var game = new Session();
		ToHangar(game);
		game.Run("tap okBtn");
		// Each locked button with the number of missions its message should name.
		foreach (var (button, left) in new[] { ("catsEmptyBtn", 1), ("catSlotEmptyBtn", 3), ("itemEmptyBtn", 4) })
			Assert.Contains($"tText: Complete {left} more missions to unlock this.", game.Run("tap " + button, "screen", "tap okBtn"));
		Database.Instance().tutorials[(int)TutorialStage.Item] = 0;	// as the item tutorial ends: the shop opens in this run
		// Going to story mode and back rebuilds the hangar buttons from the current tutorial
		// stages.
		game.Run("tap storyModeBtn", "wait 2", "key escape", "wait 2");
		Assert.True(MenuSystem.Instance().readyMenu.itemBtn.gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void HangarButtonsOpenTheirMenus()
	{
		// A folder given to Session is not deleted on Dispose, so the second run finds the first
		// run's save.
		var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cats-test-" + System.Guid.NewGuid().ToString("N"));
		using (var first = new Session(folder))
		{
			ToHangar(first);
			var data = Database.Instance();
			System.Array.Clear(data.tutorials);
			data.SetPlayerLevel(3);
			// Save writes the data before the first session quits.
			data.Save();
			PresentManager.Instance().InitPresent(); // the hour of presents, as after a game
		}
		using (var game = new Session(folder))
		{
			var ui = MenuSystem.Instance();
			game.Run("tap gameStartBtn", "wait 3"); // the day's reward was got in the first run
			Assert.False(ui.readyMenu.discountBtn.gameObject.activeSelf);	// no discount from the cloud
			// Each hangar button paired with a check that its panel or menu is showing.
			var opens = new (string, System.Func<bool>)[]
			{
				("bagBtn", () => ui.bagPanel.gameObject.activeSelf), ("readyBtn", () => ui.readyPanel.gameObject.activeSelf),
				("itemBtn", () => ui.itemPanel.gameObject.activeSelf), ("subshipBtn", () => ui.subshipMenu.gameObject.activeSelf),
				("discountBtn2", () => ui.fishPanel.gameObject.activeSelf), ("readyMenu/optionBtn", () => ui.readyMenu.optionMenu.gameObject.activeSelf),
				("presentBtn", () => ui.globalPresentMenu.gameObject.activeSelf), ("catsBtn", () => ui.curMenu == ui.catsMenu),
				("storyModeBtn", () => ui.curMenu == ui.storyModeMenu), ("catSlotBtn", () => ui.curMenu == ui.catSlotMenu),
			};
			foreach (var (button, open) in opens)
			{
				// Each button is tapped from the hangar, so each Escape must bring it back there.
				Assert.Equal(ui.readyMenu, ui.curMenu);
				game.Run("tap " + button, "wait 1");
				Assert.True(open(), button);
				game.Run("key escape", "wait 1");
			}
			Assert.Empty(Engine.Exceptions);
		}
		// The test made this folder itself, so it must delete it.
		System.IO.Directory.Delete(folder, true);
	}
}
