/*
 * Title screen controller. Awake caches singletons and writes the bundle version; Start binds
 * every button and collapses the Google Play sub-buttons; ShowMenu resets that collapsed state
 * whenever the screen appears. Tapping start logs an event, frees memory, plays a random cat voice
 * and fades the camera, which then calls GotoReadyMenu by name to enter either the tutorial or the
 * base menu. The logo prefab is reloaded to match the current language.
 */
using UnityEngine;

[System.Serializable]
public class TitleMenu : GameMenu
{
	public CustomButton optionBtn; // btn
	public CustomButton gameStartBtn; // btn new
	public exSpriteFont tVersion; // text

	public GameObject logo; // prefab
	public CustomButton bLevel; // new

	public CustomButton googlePlayButton; // new google
	public CustomButton leaderboardBtn; // new google
	public CustomButton achievementBtn; // new google
	public CustomButton signInAndOutBtn; // new google
	public exSprite signInIcon; // new google
	public exSprite signOutIcon; // new google

	public CustomButton moreGamesBtn; // new
	public CustomButton chineseMoreGamesBtn; // new

	/// <summary>
	/// True while the Google Play sub-buttons are expanded. TooglePanel flips it, and Start and
	/// ShowMenu reset it to collapsed.
	/// </summary>
	private bool googlePlayBtnshowed = false;

	private Database data;
	private WeaponManager wm;
	private PlayerController player;

	public override void Awake()
	{
		data = Database.Instance();
		wm = WeaponManager.Instance();
		player = PlayerController.Instance();
		tVersion.text = string.Format("ver. {0}", ConfigHelper.Instance().GetBundleVersion());
	}

	public override void Start()
	{
		optionBtn.releaseFunc = MenuSystem.Instance().optionMenu.ShowMenu;
		gameStartBtn.releaseFunc = FadeToMainMenu;
		bLevel.releaseFunc = ConfigHelper.Instance().CallRequestDialyLevel;
		googlePlayBtnshowed = false;
		googlePlayButton.releaseFunc = TooglePanel;
		leaderboardBtn.releaseFunc = ShowLeaderboard;
		achievementBtn.releaseFunc = ShowAchievement;
		signInAndOutBtn.releaseFunc = SignInAndOut;
		moreGamesBtn.releaseFunc = ShowMoreGames;

		// Initial state: the Google Play toggle and the more games button are visible, while the
		// sub-buttons and chineseMoreGamesBtn are hidden.
		googlePlayButton.gameObject.SetActive(true);
		signInAndOutBtn.gameObject.SetActive(false);
		leaderboardBtn.gameObject.SetActive(false);
		achievementBtn.gameObject.SetActive(false);
		moreGamesBtn.gameObject.SetActive(true);
		chineseMoreGamesBtn.gameObject.SetActive(false);
		UpdateLogo();
	}

	public override void ShowMenu()
	{
		base.ShowMenu();
		MenuSystem.Instance().infoMenu.HideMenu();
		InputManager.Instance().ClearBackFunction();
		// On this screen the back key is bound only to quitting the app, replacing any earlier
		// back handlers.
		InputManager.Instance().AddBackFunction(InputManager.Instance().QuitApp);

		googlePlayBtnshowed = false;
		// Snaps the sub-buttons to the collapsed y of 100, the same target TooglePanel tweens to
		// when hiding, so a reopened screen starts collapsed.
		float y = 100;
		var position = leaderboardBtn.transform.localPosition;
		position.y = y;
		leaderboardBtn.transform.localPosition = position;
		position = achievementBtn.transform.localPosition;
		position.y = y;
		achievementBtn.transform.localPosition = position;
		position = signInAndOutBtn.transform.localPosition;
		position.y = y;
		signInAndOutBtn.transform.localPosition = position;

		signInAndOutBtn.gameObject.SetActive(false);
		leaderboardBtn.gameObject.SetActive(false);
		achievementBtn.gameObject.SetActive(false);

		// The daily level button appears only from player level 5 upward.
		if (Database.Instance().GetPlayerLevel() < 5)
			bLevel.gameObject.SetActive(false);
		else
			bLevel.gameObject.SetActive(true);
	}

	public override void Update()
	{
		// Checked every frame so the sign-in or sign-out icon tracks the current Google Play
		// sign-in state.
		if (GooglePlayServicesMgr.Instance().isSignedIn())
		{
			signInIcon.gameObject.SetActive(false);
			signOutIcon.gameObject.SetActive(true);
		}
		else
		{
			signInIcon.gameObject.SetActive(true);
			signOutIcon.gameObject.SetActive(false);
		}
	}

	// Fix the logo with the latest language.
	public virtual void UpdateLogo()
	{
		// Clear the logo
		if (logo != null)
			Destroy(logo);
		// Maps the current language to a prefab suffix; for example, KR loads Resources
		// UI/Logo/Logo_kr. Any language other than CN, KR and JA falls back to en.
		string region = null;
		// Load inheritor based on latest language.
		if (Language.CurrentLanguage() == LanguageCode.CN)
			region = "cn";
		else if (Language.CurrentLanguage() == LanguageCode.KR)
			region = "kr";
		else if (Language.CurrentLanguage() == LanguageCode.JA)
			region = "jp";
		else
			region = "en";
		logo = (GameObject)Object.Instantiate((GameObject)Resources.Load("UI/Logo/Logo_" + region, typeof(GameObject)));
		logo.transform.parent = transform;
		logo.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
	}

	public override void ChangedLanguage(LanguageCode _code)
	{
		UpdateLogo();
	}

	public virtual void FadeToMainMenu()
	{
		AudioManager mAudioManager = AudioManager.Instance();
		Stats.Analytics.LogEvent("TapStartInTitleMenu");
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		mAudioManager.PlayVoice(mAudioManager.catAngry[Random.Range(0, mAudioManager.catAngry.Length)]);
		// The string must match the GotoReadyMenu method name, because the fade invokes it on this
		// object after 0.2.
		CameraFade.Instance().FadeTo(gameObject, "GotoReadyMenu", 0.2f);
	}

	public virtual void GotoReadyMenu()
	{
		// A tutorial flag of 1 for the gameplay stage sends the player into the tutorial instead
		// of the base and ready menus. CheckUpdateBonus runs on both paths.
		if (data.tutorials[(int)TutorialStage.Gameplay] == 1) // go to tutorial
		{
			HideMenu();
			GameManager.Instance().TutorialStart();
		}
		else
		{
			HideMenu();
			CameraController.Instance().MoveToMenu(Menu.Base);
			InputManager.Instance().ClearBackFunction();
			gameObject.SetActive(false);
			MenuSystem.Instance().infoMenu.ShowMenu();
			MenuSystem.Instance().readyMenu.ShowMenu();
		}
		Database.Instance().CheckUpdateBonus();
	}

	// Google method
	public virtual void ShowLeaderboard()
	{
		LeaderboardsManager.Instance().ShowLeaderboards();
	}

	public virtual void ShowAchievement()
	{
		AchievementsManager.Instance().ShowAchievements();
	}

	public virtual void TooglePanel()
	{
		if (googlePlayBtnshowed)
		{
			googlePlayBtnshowed = false;
			// Collapsing tweens all three buttons back to y 100 over 0.1. Only the leaderboard
			// tween carries the AfterHideGooglePanel callback, which deactivates the buttons once
			// that tween finishes.
			iTween.MoveTo(leaderboardBtn.gameObject, iTween.Hash("y", 100, "islocal", true, "time", 0.1f, "oncomplete", "AfterHideGooglePanel", "oncompletetarget", gameObject));
			iTween.MoveTo(achievementBtn.gameObject, iTween.Hash("y", 100, "islocal", true, "time", 0.1f));
			iTween.MoveTo(signInAndOutBtn.gameObject, iTween.Hash("y", 100, "islocal", true, "time", 0.1f));
		}
		else
		{
			// Expanding activates the buttons before tweening so they stay visible during the
			// move, stacking them 180 units apart at y -80, -260 and -440.
			leaderboardBtn.gameObject.SetActive(true);
			achievementBtn.gameObject.SetActive(true);
			signInAndOutBtn.gameObject.SetActive(true);
			googlePlayBtnshowed = true;
			iTween.MoveTo(leaderboardBtn.gameObject, iTween.Hash("y", -80, "islocal", true, "time", 0.1f));
			iTween.MoveTo(achievementBtn.gameObject, iTween.Hash("y", -260, "islocal", true, "time", 0.1f));
			iTween.MoveTo(signInAndOutBtn.gameObject, iTween.Hash("y", -440, "islocal", true, "time", 0.1f));
		}
	}

	public virtual void AfterHideGooglePanel()
	{
		leaderboardBtn.gameObject.SetActive(false);
		achievementBtn.gameObject.SetActive(false);
		signInAndOutBtn.gameObject.SetActive(false);
	}

	public virtual void ShowMoreGames()
	{
		// Both branches show the more apps view. When nothing is cached for this location, it also
		// requests a cache.
		var location = "TitleMenu";
		if (MoreGamesManager.Instance().hasCachedMoreApps(location))
		{
			MoreGamesManager.Instance().ShowMoreApps(location);
		}
		else
		{
			MoreGamesManager.Instance().ShowMoreApps(location);
			MoreGamesManager.Instance().CacheMoreApps(location);
		}
	}

	public virtual void SignInAndOut()
	{
		if (GooglePlayServicesMgr.Instance().isSignedIn())
			GooglePlayServicesMgr.Instance().SignOut();
		else
			GooglePlayServicesMgr.Instance().Authenticate();
	}
}
