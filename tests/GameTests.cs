/*
 * Tests that drive a running game session with scripted commands (tap, wait, key, pause, screen)
 * and then check the game's singletons through the static properties below. Hangar brings a
 * session to the hangar with all tutorials skipped. Play builds on Hangar: it picks a ship by
 * stepping right on the board, sets the ship skill and the team, then departs. Crash moves a new
 * enemy onto the ship. Most tests end with an empty Engine.Exceptions, so any exception thrown in
 * the frames they ran fails them. The tests share the xUnit "start" collection, so they run one
 * after another and never in parallel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J25-J35 in game: departing, the tutorial game, flight and enemies, ship skills, cats, enemy weapons, pause, chests,
// death and continue, game over and result, the story win; then the rules they rest on (damage, death, combo).
[Collection("start")]
public class GameTests
{
	/// <summary>
	/// Each access calls Instance() again, so these properties read the instance of the current
	/// session and never one cached from an earlier test.
	/// </summary>
	static Database Data => Database.Instance();
	static PlayerController Player => PlayerController.Instance();
	static ScoreManager Score => ScoreManager.Instance();
	static MenuSystem Menus => MenuSystem.Instance();

	// a player past the tutorials, in the hangar (the day-1 reward message closed)
	static Session Hangar()
	{
		var game = new Session();
		// Each tutorial entry is set to 0, the value TheFirstRunPlaysTheTutorialGame finds for the
		// gameplay tutorial once it has been played. The start then goes straight to the hangar,
		// where "tap okBtn" closes the day-1 reward.
		for (int i = 0; i < Data.tutorials.Length; i++) Data.tutorials[i] = 0;
		game.Run("tap gameStartBtn", "wait 1", "tap okBtn");
		return game;
	}

	// departed from the ready panel (the endless level) with the ship chosen on the board; the ship flies after the slide
	static Session Play(ShipSkillType item = ShipSkillType.None, params WeaponType[] team) => Play(0, item, team);

	/// <summary>
	/// ship is the number of steps right on the ship board. For example, ship 2 unlocks ids 100001
	/// and 100002 and taps rightButton twice. team fills the current team from slot 0; later slots
	/// keep the default team's cats.
	/// </summary>
	static Session Play(int ship, ShipSkillType item, params WeaponType[] team)
	{
		var game = Hangar();
		// Each ship is unlocked before the step that shows it, and the half-second wait lets the
		// board move before the next tap.
		for (int i = 1; i <= ship; i++) { Data.ShipUnlock(100000 + i); game.Run("tap rightButton", "wait 0.5"); }
		Data.player.item = item;
		// Three uses are set so that a test can see one use spent, as 3 becomes 2 in
		// FireAndSkillButtonsFireOnceUntilTheyCoolDown.
		if (item != ShipSkillType.None) Data.shipSkills[(int)item].count = 3;
		for (int i = 0; i < team.Length; i++) { Data.CatUnlock(team[i]); Data.GetCurTeam().weapons[i] = team[i]; }
		// The final wait of 6 seconds covers the slide after departing, so the ship is already
		// flying when the test continues.
		game.Run("tap readyBtn", "wait 1", "tap playBtn", "wait 6");
		return game;
	}

	// an enemy crashes into the ship
	static void Crash(Session game)
	{
		// The enemy is spawned and then placed exactly on the ship. The 0.2-second wait gives the
		// frames needed for the collision to register.
		var enemy = EnemyManager.Instance().GenerateEnemy(EnemyType.EnemyBomb, Vector3.zero, EnemyPath.Straight, true, 0, 1);
		enemy.transform.position = Player.ship.transform.position;
		game.Run("wait 0.2");
	}

	[Fact]
	public void DepartTakesACookieAndStartsTheGame()
	{
		using var game = Hangar();
		int cookies = Data.player.GetStamina();
		// With no game running, pausing leaves the time scale at 1.
		game.Run("pause on");	// no game: nothing to pause
		Assert.Equal(1, Time.timeScale);
		game.Run("pause off");
		game.Run("tap readyBtn", "wait 1", "tap playBtn", "wait 8");
		Assert.Equal(cookies - 1, Data.player.GetStamina());
		Assert.True(GameManager.Instance().isInGamePlay);
		Assert.Equal(100000, Player.ship.id);
		Assert.True(GameManager.Instance().puaseBtn.gameObject.activeSelf);
		Assert.NotEmpty(EnemyManager.Instance().GetEnemyList());
		// With no team set by the test, the default team's two cats are equipped. The sort makes
		// the check independent of slot order.
		Assert.Equal(new[] { WeaponType.BarrageLauncher, WeaponType.RepairRobot }, InputManager.Instance().equipSlots.Select(s => s.weapon.type).OrderBy(t => t));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DepartNeedsAFullTeamAndACookie()
	{
		using var game = Hangar();
		Data.GetCurTeam().weapons[1] = WeaponType.None;
		Assert.Contains("Put a cat", game.Run("tap readyBtn", "wait 1", "tap playBtn", "screen"));
		Data.GetCurTeam().weapons[1] = WeaponType.RepairRobot;
		Data.player.SetStamina(0);
		// Slot 1 has been refilled, so the team check passes. With 0 stamina and the recharge ten
		// minutes away, the play tap must fail on the cookie check instead.
		Data.player.nextRechargeTime = System.DateTime.Now.AddMinutes(10);
		Assert.Contains("Not enough cookies to play!", game.Run("tap okBtn", "tap playBtn", "screen"));
		game.Run("tap yesBtn", "wait 1");
		Assert.True(Menus.staminaPanel.gameObject.activeSelf);
		Assert.False(GameManager.Instance().isInGamePlay);
		Assert.Equal(0, Data.player.GetStamina());
		Assert.Empty(Engine.Exceptions);
	}

	// the tutorial game, then the departure tutorial in the hangar: it comes back after a restart, and leads to the story
	[Fact]
	public void TheFirstRunPlaysTheTutorialGame()
	{
		// A fresh temp folder holds this test's save. The second session reads it back, and the
		// folder is deleted at the end.
		var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cats-test-" + System.Guid.NewGuid().ToString("N"));
		using (var game = new Session(folder))
		{
			Assert.Contains("Enemies are coming!", game.Run("tap gameStartBtn", "wait 3", "screen"));
			Assert.Equal(new[] { WeaponType.MachineGun, WeaponType.RepairRobot }, WeaponManager.Instance().equipedWeapons);
			// 1440 is the tutorial ship's maximum HP, not the ship chosen on the board.
			Assert.Equal(1440, Player.ship.maxHP);	// the tutorial's ship
			Assert.Contains("Tap the fire button", game.Run("wait 3", "screen"));
			Assert.Contains("Well done!", game.Run("tap fireBtn", "wait 1", "screen"));
			var screen = game.Run("wait 9", "screen");
			Assert.Contains("menu: readyMenu", screen);
			Assert.Contains("Tap Story Mode", screen);
			// After the tutorial game, the gameplay tutorial's entry reads 0.
			Assert.Equal(0, Data.tutorials[(int)TutorialStage.Gameplay]);
			Assert.Contains("Tap the first level.", game.Run("tap storyModeBtn", "wait 2", "screen"));
			Assert.Same(Menus.storyModeMenu, Menus.curMenu);
			Assert.Empty(Engine.Exceptions);
		}
		// A second session on the same folder shows the departure prompt again, so its progress
		// was kept across the restart.
		using (var again = new Session(folder))
			Assert.Contains("Tap Story Mode", again.Run("tap gameStartBtn", "wait 3", "screen"));
		System.IO.Directory.Delete(folder, true);
	}

	[Fact]
	public void EnemiesComeAndTheCatsShootThemDown()
	{
		using var game = Play();
		// Tapping an enemy by its object name makes it the target of every slot's cat.
		game.Run("wait 2", "tap EnemyBomb(Clone)");
		var target = EnemyManager.Instance().GetEnemyList().First(e => e.name == "EnemyBomb(Clone)").ent;
		Assert.All(InputManager.Instance().equipSlots, s => Assert.Same(target, s.cat.target));
		game.Run("wait 6");
		Assert.True(Score.killCount > 0);
		Assert.True(Score.score > 0 && Score.coins > 0);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FireAndSkillButtonsFireOnceUntilTheyCoolDown()
	{
		using var game = Play(ShipSkillType.Shield);
		game.Run("tap fireBtn", "tap skillBtn");
		// One fire tap puts the fire out of its ready state. The skill tap raises the shield and
		// spends one of the three uses.
		Assert.False(Player.ship.fire.Ready);
		Assert.True(Player.shielding);
		Assert.Equal(2, Data.shipSkills[(int)ShipSkillType.Shield].count);
		// A second skill tap while the skill is still active spends nothing: the count stays at 2.
		game.Run("tap skillBtn", "wait 1");
		Assert.Equal(2, Data.shipSkills[(int)ShipSkillType.Shield].count);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CatsOfTheTeamFightAndRepair()
	{
		using var game = Play(ShipSkillType.None, WeaponType.RichCat, WeaponType.RepairCat);
		// Starting from 50 HP, any heal from the repair cat shows as HP above 50.
		Player.ship.HP = 50;
		game.Run("wait 8");
		Assert.True(Score.killCount > 0);
		Assert.True(Player.ship.HP > 50);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PauseShowsTheMissionsResumeAndHome()
	{
		using var game = Play();
		var screen = game.Run("wait 4", "tap puaseBtn", "wait 1", "screen");
		Assert.Contains("pauseMenu/missionPanel/textMission: Defeat 10 enemies", screen);
		Assert.DoesNotContain("storyLevelInfo", screen);	// an endless game
		// While paused, the mission panel's progress equals the kill count, which is also shown
		// against the goal of 10.
		Assert.Equal(Score.killCount, MissionManager.Instance().GetCurMission().progress);
		Assert.Contains("pauseMenu/missionPanel/textProgress: " + Score.killCount + "/10", screen);
		Assert.Equal(0, Time.timeScale);
		game.Run("tap resumeBtn", "wait 1");
		Assert.Equal(1, Time.timeScale);
		// The host's pause then resume leaves the game at time scale 0. The in-game pause stays
		// until resumeBtn is tapped.
		game.Run("pause on", "pause off");
		Assert.Equal(0, Time.timeScale);
		game.Run("tap homeBtn", "wait 4");
		Assert.False(GameManager.Instance().isInGamePlay);
		Assert.Same(Menus.storyModeMenu, Menus.curMenu);
		Assert.Empty(Engine.Exceptions);
	}

	// a new player's endless game: the boss of the first stage comes after the waves, stays ahead of the ship and fires
	// missiles that burst on it; the team and the cannon bring it down, its chest opens after the game
	[Fact]
	public void AnEndlessBossFightsAheadOfTheShipAndItsChestOpensAfterTheGame()
	{
		using var game = new Session();
		game.Run("tap optionBtn", "tap tutorialBtn", "key escape", "tap gameStartBtn", "wait 1", "tap okBtn", "tap readyBtn", "wait 1", "tap playBtn", "wait 6");
		Enemy boss = null;
		// The fire button is tapped once a second for at most 60 seconds, until an enemy flagged
		// as a boss is in the list.
		for (int t = 0; t < 60 && boss == null; t++)
		{
			game.Run("tap fireBtn", "wait 1");
			boss = EnemyManager.Instance().GetEnemyList().FirstOrDefault(e => e.boss);
		}
		Assert.Equal(EnemyType.EnemyBoss01, boss.type);
		Assert.True(Player.bossBattle);
		Assert.True(EnemyManager.Instance().warningBox.stage > 0);
		float hurt = Score.hurt;
		// For at most 150 seconds, while the boss is still present, each second checks that it
		// stays more than 500 units ahead of the player in x.
		for (int t = 0; t < 150 && boss != null; t++)
		{
			game.Run("tap fireBtn", "wait 1");
			if (boss != null) Assert.True(boss.transform.position.x > Player.transform.position.x + 500);
		}
		Assert.True(boss == null);	// killed, not rammed
		Assert.True(Score.hurt > hurt);
		Assert.Contains("chestNumText: x1", game.Run("wait 2", "screen"));
		// The session keeps running, one second at a time for at most 200 seconds, until the
		// player's ship is no longer alive.
		for (int t = 0; t < 200 && Player.ent.alive; t++) game.Run("wait 1");	// on until the ship falls
		game.Run("wait 8", "tap missionResultMenu/okBtn", "wait 2");	// the first mission was cleared: its show, then OK
		Assert.True(Menus.openChestMenu.gameObject.activeSelf);
		var chest = ChestManager.Instance().GetChest(0);
		int had = Has(chest);
		game.Run("tap openChestBtn", "wait 3");
		// Coin and fish chests add GetNum to the matching total, and an item chest adds one to
		// that item's bag count. For example, 500 coins and a coin chest of 100 give 600.
		Assert.Equal(had + (chest.GetChestType() == ChestType.Item ? 1 : chest.GetNum()), Has(chest));
		Assert.Contains("resultMenu/tCoins", game.Run("tap backToMenuBtn", "wait 1", "screen"));
		Assert.False(ChestManager.Instance().HasChest());
		Assert.Empty(Engine.Exceptions);
	}

	// the beam boss (Endless2, chosen on the level map) swings across the ship's height wherever it came in, and its
	// beam hurts the ship
	[Fact]
	public void TheBeamBossSwingsAcrossTheShipAndItsBeamHurtsIt()
	{
		using var game = Hangar();
		Data.SetPlayerLevel(5);
		game.Run("tap mapPreview", "tap stage1", "tap readyBtn", "wait 1", "tap playBtn", "wait 6");
		Player.ship.maxHP = Player.ship.HP = 100000;	// outlives the stage's waves
		Enemy boss = null;
		for (int t = 0; t < 80 && boss == null; t++)
		{
			game.Run("wait 1");
			boss = EnemyManager.Instance().GetEnemyList().FirstOrDefault(e => e.boss);
		}
		Assert.Equal(EnemyType.EnemyBoss03_Beam, boss.type);
		// The extremes start inverted, so the first sample sets both top and bottom.
		float top = float.MinValue, bottom = float.MaxValue, beamHurt = 0;
		for (int t = 0; t < 240 && boss != null; t++)
		{
			float hurt = Score.hurt;
			// This is read before the wait, so the hurt of a step counts for the beam only when
			// the boss is the sole enemy and its positron is showing. This keeps damage from other
			// enemies out of beamHurt.
			bool beamAlone = EnemyManager.Instance().GetEnemyList().Count == 1 && boss.positronGun.positron.gameObject.activeInHierarchy;
			game.Run("wait 0.25");
			if (boss == null) break;
			// The boss's height is measured relative to the ship. A top above 100 and a bottom
			// below -100 mean it swung both above and below the ship.
			float height = boss.transform.position.y - Player.ship.transform.position.y;
			(top, bottom) = (Mathf.Max(top, height), Mathf.Min(bottom, height));
			if (beamAlone) beamHurt += Score.hurt - hurt;
		}
		Assert.True(top > 100 && bottom < -100);
		Assert.True(beamHurt > 0);
		Assert.Empty(Engine.Exceptions);
	}

	// the positron guns (the Fishbone's, the beam boss's) fire for their time, then fade out and close once
	[Fact]
	public void PositronGunsCloseOnceTheirTimeIsUp()
	{
		// Ship 2's fire is a positron gun, hence the cast. Its high HP keeps the ship alive
		// through both guns' runs.
		using var game = Play(2, ShipSkillType.None, WeaponType.MachineGun, WeaponType.RepairRobot, WeaponType.RichCat);
		Player.ship.maxHP = Player.ship.HP = 100000;
		var gun = (PositronGunController)Player.ship.fire;
		game.Run("tap fireBtn");
		// The range 0 to 1 lets a gun fire for at most one frame after its duration is reached.
		Assert.InRange(FramesFiredPastTheTime(game, () => gun.stage, () => gun.toggle >= gun.positron.duration), 0, 1);
		var boss = EnemyManager.Instance().GenerateEnemy(EnemyType.EnemyBoss03_Beam, Vector3.zero, EnemyPath.Boss01, true, 0, 1);
		var enemyGun = boss.positronGun;
		Assert.InRange(FramesFiredPastTheTime(game, () => enemyGun.stage, () => enemyGun.toggle >= enemyGun.positron.duration), 0, 1);
		Assert.Empty(Engine.Exceptions);
	}

	// frame by frame from now until the gun has fired and is closed again: the frames it still fired past its time
	static int FramesFiredPastTheTime(Session game, System.Func<int> stage, System.Func<bool> timeUp)
	{
		int late = 0;
		bool fired = false;
		// Frames of 0.03 seconds run until the gun has reached stage 2 and come back to stage 0,
		// or at most 600 frames (18 seconds). Stage 2 is treated as firing and 0 as closed.
		for (int f = 0; f < 600 && !(fired && stage() == 0); f++)
		{
			game.Run("wait 0.03");
			fired |= stage() == 2;
			// A late frame is one where the gun is still at stage 2 while timeUp already reports
			// the duration as passed.
			if (stage() == 2 && timeUp()) late++;
		}
		Assert.True(fired && stage() == 0);
		return late;
	}

	// the chest menu names the item of a boss's item chest, and tells it, as the Item sheet does
	[Fact]
	public void TheChestMenuNamesAndTellsTheItemOfAnItemChest()
	{
		using var game = Hangar();
		var chests = ChestManager.Instance();
		// Boss chests are random, so the chest list is cleared and a chest added again until the
		// first one holds ITEM_2.
		do { chests.ClearChests(); chests.AddChestByEnemyBoss(EnemyType.EnemyBoss03_Beam); } while (chests.GetChest(0).GetItemID() != "ITEM_2");
		// ShowResult opens the chest menu before the result, so openChestBtn is on screen.
		Menus.resultMenu.ShowResult();	// a game's end: its chests first
		var screen = game.Run("tap openChestBtn", "wait 3", "screen");
		Assert.Contains("openChestMenu/descriptionTitle: Boost", screen);
		Assert.Contains("openChestMenu/descriptionDetail: Speeds up the cats' attacks for a while.", screen);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Has returns the total a chest adds to: coins, fish, or the bag count of the chest's item.
	/// </summary>
	static int Has(Chest chest) => chest.GetChestType() == ChestType.Coin ? Data.player.GetCoins()
		: chest.GetChestType() == ChestType.Fish ? Data.player.GetFish() : ItemManager.Instance().GetItemNumInBag(chest.GetItemID());

	[Fact]
	public void DeathCountsDownAndRevivesForFish()
	{
		using var game = Play();
		// Three fish leave enough for the first revive and for a check that exactly 1 is spent.
		Data.player.SetFish(3);	// more than the first revive's 1 fish
		Player.ship.HP = 1;
		Crash(game);
		Assert.Contains("countDownMenu/countDownText: Continue?", game.Run("wait 2", "screen"));
		Assert.True(Menus.countDownMenu.countDownYesBtn.gameObject.activeSelf);
		int fish = Data.player.GetFish();
		game.Run("tap countDownYesBtn", "wait 3");
		Assert.Equal(fish - 1, Data.player.GetFish());
		Assert.Equal(Player.ship.maxHP, Player.ship.HP);
		Assert.True(Player.ent.alive);
		Player.ship.HP = 1;
		Crash(game);
		// The second death uses the free continue, so fish stay at the amount left after the first
		// revive and continueCount reaches 2.
		Assert.Contains("Your ship is back in the fight!", game.Run("wait 3", "tap countDownFreeBtn", "wait 2", "screen"));
		game.Run("tap okBtn", "wait 3");
		Assert.True(Player.ent.alive);
		Assert.Equal(2, Player.continueCount);
		Assert.Equal(fish - 1, Data.player.GetFish());
		Player.ship.HP = 1;
		Crash(game);
		// A third death refused with No ends the game and opens the mission result menu.
		game.Run("wait 3", "tap countDownNoBtn", "wait 3");
		Assert.True(GameManager.Instance().missionResultMenu.gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void GameOverShowsTheMissionThenTheResultAndGoesBack()
	{
		using var game = Play();
		game.Run("wait 6");
		int coins = Data.player.GetCoins();
		Player.ship.HP = 1;
		Crash(game);
		var screen = game.Run("wait 3", "tap countDownNoBtn", "wait 3", "screen");
		Assert.Contains("missionResultMenu/textMission: Defeat 10 enemies", screen);
		screen = game.Run("tap missionResultMenu/okBtn", "wait 3", "screen");
		Assert.Contains("resultMenu/tCoins: " + Score.GetTotalCoins(), screen);
		game.Run("tap resultMenu/okBtn", "wait 4");
		Assert.Same(Menus.storyModeMenu, Menus.curMenu);
		// After going back, exactly two OptionPanel objects exist: the ones made again, with none
		// left from the game.
		Assert.Equal(2, Engine.Live().Count(g => g.name.StartsWith("OptionPanel")));	// the option panels made again, none left over
		// The game's total coins are added to the player's coins only after the result.
		Assert.Equal(coins + Score.GetTotalCoins(), Data.player.GetCoins());
		Assert.Empty(Engine.Exceptions);
	}

	// a level reached in the result: the first Escape closes its panel over the result, the next goes to base
	[Fact]
	public void EscapeClosesTheLevelUpPanelBeforeItLeavesTheResult()
	{
		using var game = Play();
		// 99 exp plus a main mission at its goal lead to the Lv.2 panel shown over the result.
		Data.AddLevelExp(99);
		var mission = MissionManager.Instance().GetCurMission();
		mission.SetProgress(mission.goal);
		Player.ship.HP = 1;
		Crash(game);
		game.Run("wait 3", "tap countDownNoBtn", "wait 6", "tap missionResultMenu/okBtn", "wait 3");
		Assert.Contains("levelUpPanel/textLevel: Lv.2", game.Screen());
		game.Run("key escape", "wait 1");
		Assert.False(Menus.levelUpPanel.gameObject.activeSelf);
		Assert.True(Menus.resultMenu.gameObject.activeSelf);
		game.Run("key escape", "wait 4");
		Assert.Same(Menus.storyModeMenu, Menus.curMenu);
		Assert.False(Menus.levelUpPanel.gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	// a new player's 1-1: the result with its missions (finish, kill 7, no cannon fired, the main mission), then the
	// hangar, whose story button opens the story menu again, and back
	[Fact]
	public void AFinishedStoryLevelShowsItsResult()
	{
		using var game = new Session();
		game.Run("tap optionBtn", "tap tutorialBtn", "key escape", "tap gameStartBtn", "wait 1", "tap okBtn");
		// The 55-second wait lets level 1-1 run to its end and show its result.
		var screen = game.Run("tap storyModeBtn", "wait 1", "tap levelPoints0/btn", "wait 1", "tap playBtn", "wait 55", "screen");
		Assert.Contains("StoryModeResultMenu(Clone)/textLevel: 1-1", screen);
		var missions = MissionManager.Instance().missions;
		Assert.True(missions[0].IsClear());
		for (int i = 0; i < missions.Count; i++)
			Assert.Equal(missions[i].IsClear(), Menus.storyModeResultMenu.missionBoard.stars[i].activeSelf);
		game.Run("tap StoryModeResultMenu(Clone)/okBtn", "wait 5");
		Assert.Same(Menus.readyMenu, Menus.curMenu);
		Assert.True(EnemyManager.Instance().GetStoryLevelFinished(0));
		game.Run("tap storyModeBtn", "wait 2");
		Assert.Same(Menus.storyModeMenu, Menus.curMenu);
		game.Run("tap StoryModeMenu(Clone)/backBtn", "wait 2");
		Assert.Same(Menus.readyMenu, Menus.curMenu);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AStoryGameLostShowsTheFailMenu()
	{
		using var game = Hangar();
		game.Run("tap storyModeBtn", "wait 1", "tap levelPoints0/btn", "wait 1", "tap playBtn", "wait 6");
		Player.ship.HP = 1;
		Crash(game);
		game.Run("wait 3", "tap countDownNoBtn", "wait 2");
		Assert.True(Menus.storyModeFailMenu.gameObject.activeSelf);
		Assert.False(EnemyManager.Instance().GetStoryLevelFinished(0));
		game.Run("tap storyModeFailMenu/okBtn", "wait 4");
		Assert.Same(Menus.storyModeMenu, Menus.curMenu);
		Assert.Empty(Engine.Exceptions);
	}

	// the rules under them: damage, death, combo

	[Fact]
	public void AnEnemyIsKilledOnceAndOnlyAKillPays()
	{
		using var game = Play();
		var em = EnemyManager.Instance();
		var e = em.GenerateEnemy(EnemyType.EnemyMSGun, Vector3.zero, EnemyPath.Straight, true, 0, 1);
		int kills = Score.killCount, coins = Score.coins;
		// Damage of HP - 1 leaves exactly 1 HP. The freeze hurt type also sets the freezing state.
		e.Hurt(e.HP - 1, HurtType.Freeze, WeaponType.FrozenGun);
		Assert.True(e.GetIsFreezing());
		Assert.Equal(1, e.HP);
		// The first shell kills the enemy. The second hits an enemy that is already dead and must
		// not count or pay again, so kills rise by one and coins by e.coins.
		e.Hurt(5, HurtType.Shell, WeaponType.MachineGun);
		e.Hurt(5, HurtType.Shell, WeaponType.MachineGun);
		Assert.Equal(kills + 1, Score.killCount);
		Assert.Equal(coins + e.coins, Score.coins);
		Assert.DoesNotContain(e, em.GetEnemyList());
		var crashed = em.GenerateEnemy(EnemyType.EnemyMSGun, Vector3.zero, EnemyPath.Straight, true, 0, 1);
		// A suicide hurt, an enemy crashing, removes the enemy without counting a kill or paying
		// coins.
		crashed.Hurt(crashed.HP, HurtType.Suicide, WeaponType.None);
		Assert.Equal(kills + 1, Score.killCount);
		Assert.DoesNotContain(crashed, em.GetEnemyList());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CrashesHurtTheShipButNotThroughTheShield()
	{
		using var game = Play(ShipSkillType.Shield);
		Crash(game);
		Assert.Equal(1, Score.hurtCount);
		Assert.True(Player.ship.HP < Player.ship.maxHP);
		// With the shield up, a second crash leaves hurtCount at 1.
		game.Run("tap skillBtn");
		Crash(game);
		Assert.Equal(1, Score.hurtCount);
		// After 6 seconds the shield is gone, so a crash at 1 HP kills the ship.
		game.Run("wait 6");
		Player.ship.HP = 1;
		Crash(game);
		Assert.False(Player.ent.alive);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ThreeOfAKindPowerUpAndBreakingThemPowersDown()
	{
		using var game = Play(1, ShipSkillType.None, WeaponType.MachineGun, WeaponType.RepairRobot, WeaponType.RichCat);
		Data.SetPlayerLevel(3);	// the combo ship comes from level 3
		var slots = InputManager.Instance().equipSlots;
		Assert.Equal(3, slots.Length);
		// Three slots with the same cat make a combo: combo becomes 1, and the reinforcement type
		// becomes that cat's.
		foreach (var slot in slots) slot.SetWeapon(WeaponManager.Instance().weapons[(int)WeaponType.MachineGun]);
		Assert.Equal(1, Score.combo);
		Assert.Equal(WeaponType.MachineGun, ComboReinforcementMgr.Instance().curType);
		// Breaking the three of a kind resets combo to 0, counts one combo in comboCount, and
		// clears the reinforcement type.
		slots[0].SetWeapon(WeaponManager.Instance().weapons[(int)WeaponType.RepairRobot]);
		Assert.Equal(0, Score.combo);
		Assert.Equal(1, Score.comboCount);
		Assert.Equal(WeaponType.None, ComboReinforcementMgr.Instance().curType);
		// three Robots aboard: the lightning hits twice as hard
		var robots = WeaponManager.Instance().weapons[(int)WeaponType.Robot];
		slots[0].SetWeapon(robots);
		var robot = (RobotController)slots[0].weaponObj.GetComponentInChildren(typeof(RobotController));
		var enemy = EnemyManager.Instance().GenerateEnemy(EnemyType.EnemyMSGun, Vector3.zero, EnemyPath.Straight, true, 0, 1);
		enemy.HP = 1000000;
		robot.target = enemy;
		robot.Fire();
		// single is the damage of one robot shot with no combo active. The enemy's high HP keeps
		// it alive through both shots.
		float single = 1000000 - enemy.HP;
		slots[1].SetWeapon(robots);
		slots[2].SetWeapon(robots);
		Assert.Equal(WeaponType.Robot, ComboReinforcementMgr.Instance().curType);
		float hp = enemy.HP;
		robot.Fire();
		// The comparison uses 2 decimal places, since the damage is a float.
		Assert.Equal(2 * single, hp - enemy.HP, 2);
		Assert.Empty(Engine.Exceptions);
	}
}
