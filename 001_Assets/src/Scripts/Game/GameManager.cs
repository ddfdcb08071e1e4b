/*
 * Runs a play session from start to finish. It builds the ship and cat configuration for a level,
 * then starts a normal or tutorial run by calling GameStart on the camera, player, input, weapon,
 * tutorial, score and enemy singletons that Awake caches. It also handles pause, resume, game
 * over, level finish and daily level finish. Departure goes through SlideToPlay, which checks the
 * team and stamina, then a camera slide that names GameStarting, which runs GameStart. Leaving a
 * run goes through GameFinished and then to the ready, story mode or cat slot menu, chosen by game
 * mode and tutorial flags. catConfig and shipConfig are shared state exposed through HasCat,
 * GetCatLevel and the ship getters, so SetupLevel or TutorialStart must fill them before a run.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UniParseJSON;
using Stats;

[Serializable]
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Cached by Instance() on first lookup; stays null if no GameManager exists in the scene.
	/// </summary>
	private static GameManager instance;
	public ResultMenu resultMenu;
	public DailyLevelResultMenu dailyLevelResultMenu;
	public PauseMenu pauseMenu;
	public CustomButton puaseBtn;

	
	private Database data;
	private CameraController cc;
	private PlayerController player;		
	private InputManager im;
	private EnemyManager em;		
	private ScoreManager sm;
	private WeaponManager wm;
	private AudioManager am;
	private TutorialManager tm;
	
	public AudioSource bgm;
	public AudioClip gameBGM,menuBGM,bossBGM;
	
	public GameObject countDownMenu;
	
	public BGFade bgFade;
	public MissionPanel missionResultMenu;
	
	/// <summary>
	/// Keys are WeaponType names as strings and values are cat levels, so lookups must use
	/// ToString() of the enum.
	/// </summary>
	public Hashtable catConfig;
	/// <summary>
	/// Keys are ship ids as strings and values are ship levels; the getters below read only the
	/// first entry enumerated.
	/// </summary>
	public Hashtable shipConfig;

	public StaminaDisplay staminaDisplay;

    public bool isInGamePlay;

	/// <summary>
	/// Set by LevelFinish before missions are checked, and read by CheckShowPresentMenu to offer a
	/// present after the first clear of levels "1-6" and "2-1".
	/// </summary>
	private bool levelFinishedFirstTime;

	/// <summary>
	/// Searches the scene only while the cached reference is null, so later calls cost a field
	/// read.
	/// </summary>
	public static GameManager Instance()
	{
		if(instance == null)instance = FindObjectOfType(typeof(GameManager)) as GameManager;
		
		return instance;
	}

	
	
	/// <summary>
	/// Caches the other managers' singletons once so the game flow methods below can call them
	/// without repeated lookups.
	/// </summary>
	public virtual void Awake ()
	{
		data = Database.Instance();
		cc = CameraController.Instance();
		player = PlayerController.Instance();
		im = InputManager.Instance();
		em = EnemyManager.Instance();
		sm = ScoreManager.Instance();
		wm = WeaponManager.Instance();
		am = AudioManager.Instance();
		tm = TutorialManager.Instance();
        isInGamePlay = false;
	}	
	public virtual void Start ()
	{
		// Wires the on-screen pause button to GamePause; OnApplicationPause also checks this
		// button's active state.
		puaseBtn.releaseFunc=GamePause;
	}	
	
	/// <summary>
	/// Fills shipConfig and catConfig from the level's JSON strings, or from the player's saved
	/// ship and team when a string is empty, then hands the level to MissionManager.
	/// </summary>
	public virtual void SetupLevel(Level _level)
	{		
		string shipInfo=_level.GetShipInfo();
		string catInfo=_level.GetCatInfo();
		
		int i;
		
		Hashtable assignShip=null;
		// With no ship info, the table gets one entry, for example {"<curShip id>": current
		// level}, which GetCurShipID later parses back to an int.
		if(shipInfo!=string.Empty)assignShip=(Hashtable)JSONHelper.JsonDecode(shipInfo);
		else
		{
			 assignShip=new Hashtable();
			 assignShip.Add(data.player.curShip.ToString(),data.GetCurShip().GetLevel());
		}			
		SetupShipConfig(assignShip);
		     
		CatTeam assignTeam=null;
		Hashtable assignCat=null;
		if(catInfo!=string.Empty)
		{
			assignCat=(Hashtable)JSONHelper.JsonDecode(catInfo);
			
			ShipData s=data.GetShipByID(Instance().GetCurShipID());
			
			
			assignTeam=new CatTeam();				
			assignTeam.weapons=new WeaponType[assignCat.Count];
			
			i=0;
			// Each decoded key must be an exact WeaponType name, or Enum.Parse throws.
			foreach(DictionaryEntry e in assignCat)
			{					
				assignTeam.weapons[i]=(WeaponType)System.Enum.Parse(typeof(WeaponType),(string)e.Key);					
				++i;
			}

			for(;i<assignTeam.weapons.Length;i++)
				assignTeam.weapons[i]=WeaponType.None;
		}
		else
		{
			assignCat=new Hashtable();		
			assignTeam=Database.Instance().GetCurTeam();			
			// Skips empty slots, and a cat slotted twice keeps only its first entry because of the
			// ContainsKey check; its level comes from WeaponManager's weapons indexed by the
			// enum's int value.
			for(i=0;i<assignTeam.weapons.Length;i++)
			{
				if(assignTeam.weapons[i]!=WeaponType.None)
				{				
					if(!assignCat.ContainsKey(assignTeam.weapons[i].ToString()))
						assignCat.Add(assignTeam.weapons[i].ToString(),wm.weapons[(int)assignTeam.weapons[i]].GetLevel());
					
				}
				
				
			}
			
		}   		
		SetupCatConfig(assignCat);
        MissionManager.Instance().LoadMission(_level);
		
	}
	
	public virtual void SetupShipConfig(Hashtable _shipHash)
	{
		shipConfig=_shipHash;
	}
	
	public virtual void SetupCatConfig(Hashtable _catHash)
	{
		catConfig=_catHash;
	}

    public virtual bool HasCat(WeaponType _weapon)
    {
        return catConfig.ContainsKey(_weapon.ToString());
    }
    /// <summary>
    /// A missing key makes the Hashtable indexer return null, and Convert.ToInt32(null) gives 0, so
    /// an absent cat reads as level 0.
    /// </summary>
    public virtual int GetCatLevel(WeaponType _weapon)
    {
        return Convert.ToInt32(catConfig[_weapon.ToString()]);
    }

    /// <summary>
    /// Returns the key of whichever entry enumeration yields first, which is well defined when the
    /// table holds one ship, as the default branch of SetupLevel and TutorialStart build it; an
    /// empty table gives 0.
    /// </summary>
    public virtual int GetCurShipID()
    {
        foreach (DictionaryEntry e in shipConfig)
        {
            return int.Parse((string)e.Key);
        }
        return 0;
    }

    public virtual DictionaryEntry GetCurShip()
    {
        foreach (DictionaryEntry e in shipConfig)
        {
            return e;
        }
        // An empty table returns a default entry whose null Value makes GetCurShipLevel return 0.
        return new DictionaryEntry();
    }
    public virtual int GetCurShipLevel()
    {
        return Convert.ToInt32(GetCurShip().Value);
    }

	public virtual CatTeam GetCatTeam()
	{
		return catTeam;
	}

    /// <summary>
    /// Starts the scripted tutorial run with a fixed ship id "100000" and MachineGun plus
    /// RepairRobot at level 0, on em.levels[3], bypassing SlideToPlay's team and stamina checks.
    /// </summary>
    public virtual void TutorialStart()
    {
        isInGamePlay = true;

        SetupShipConfig(new Hashtable { { "100000", 0 } });
        SetupCatConfig(new Hashtable { { WeaponType.MachineGun.ToString(), 0 }, { WeaponType.RepairRobot.ToString(), 0 } });
        CatTeam team = new CatTeam { weapons = new WeaponType[] { WeaponType.MachineGun, WeaponType.RepairRobot } };
        wm.equipedWeapons.Clear();
        for (int i = 0; i < team.weapons.Length; i++)
            wm.equipedWeapons.Add(team.weapons[i]);
        em.SetupCurLevel(em.levels[3]);
        im.ClearBackFunction() ;
        // The pause button stays hidden here, so OnApplicationPause does not pause the tutorial.
        HidePauseButton();
        am.PlaySound(am.depart2);
        cc.MoveToMenu(Menu.Game);
        cc.FollowPlayer();
		player.GameStart();
        MenuSystem.Instance().GameStart();
		im.GameStart();
		wm.GameStart();
		sm.Reset();
		em.Reset();
        cc.SetStage(em.GetCurLevel().background);
        em.GameStart();
        tm.TutorialStart();

		cc.SetBackground(em.GetCurLevel().background);
        cc.SetDayTime(em.GetCurLevel().dayTime);

        Analytics.LogEvent("PlayTutorial");
    }
	
	/// <summary>
	/// Reached through GameStarting after the departure slide; it assumes EnemyManager already
	/// holds the level chosen for this run.
	/// </summary>
	public virtual void GameStart()
	{ 
        isInGamePlay = true;
		am.PlaySound(am.depart2);
		cc.MoveToMenu(Menu.Game);
		cc.FollowPlayer();
		
		player.GameStart();
		MenuSystem.Instance().GameStart();
		wm.GameStart();		
		im.GameStart();
		tm.GameStart();
		sm.Reset();
		em.DestroyAllEnemies();
		
		
		sm.onStartGame();
		
		cc.SetStage(em.GetCurLevel().background);		
		em.GameStart();
		
		cc.SetBackground(em.GetCurLevel().background);
        cc.SetDayTime(em.GetCurLevel().dayTime);

        // Clearing first makes GamePause the only back-button action during play.
        im.ClearBackFunction();		
		ShowPauseButton();
        im.AddBackFunction(GamePause);
        // Resets and seeds the mission trackers for this run, reporting the ship, cats and weapons
        // already fixed by SetupLevel and SlideToPlay.
        MissionManager.Instance().OnGameStart();
        MissionManager.Instance().ReportShipLevel();
        MissionManager.Instance().ReportNewCat();
        MissionManager.Instance().ReportCatsLevel();
        MissionManager.Instance().ReportNotUseWeapon();
        MissionManager.Instance().InitLessEnemyCrash();
        MissionManager.Instance().InitEnemyRun();
        MissionManager.Instance().InitNoFireCanon();
        MissionManager.Instance().InitNoCatDie();
        MissionManager.Instance().ReportSpecificCat();
        MissionManager.Instance().ReportSpecificShip();
        if (EnemyManager.Instance().GetCurLevel().mode == GameMode.Story)
        {
            string _levelName = EnemyManager.Instance().GetCurLevel().name;
            Analytics.StartLevel(_levelName);
        }
	}	
	
	public virtual void OnApplicationPause (bool pauseStatus)
	{
		// The pause button is active only during a normal run, so backgrounding the app in menus
		// or the tutorial does not open the pause menu.
		if(pauseStatus&&puaseBtn.gameObject.activeInHierarchy)GamePause();
	}
	
	public virtual void GoBackPause()
	{
		pauseMenu.ShowMenu();	
	}
	
	public virtual void ShowPauseButton()
	{		
		puaseBtn.gameObject.SetActive(true);
	}
	
	public virtual void HidePauseButton()
	{		
		puaseBtn.gameObject.SetActive(false);	
	}
	
	
	// Slide to restart game
	public virtual void SlideToRestart()
	{
		am.PlaySound(am.depart);
		// The string names a method on this object; "GotoBase" and "GoToCatSlotMenu" in the next
		// two methods match methods below, so renaming those methods breaks the slides.
		CameraFade.Instance().SlideTo(gameObject,"Restart",1*2f);
	}
	
	public virtual void SlideToGotobase()
	{
		am.PlaySound(am.depart);
		CameraFade.Instance().SlideTo(gameObject,"GotoBase",1*2f);
	}
	
	public virtual void SlideToCatSlotMenu()
	{
		am.PlaySound(am.depart);
		CameraFade.Instance().SlideTo(gameObject,"GoToCatSlotMenu",1*2f);
	}
	
	public virtual void ClearScene()
	{		
		int j;
		// Removes every object tagged "Enemy" currently in the scene.
		GameObject[] enemyList=GameObject.FindGameObjectsWithTag("Enemy");
		for(j=0;j<enemyList.Length;j++)
			Destroy(enemyList[j]);		
	}
    public virtual void GoToCatSlotMenu()
    {
		GameFinished();
        MoveToCatSlotMenu();
	}
    /// <summary>
    /// Tears down the run, then picks the menu: story mode goes to the ready menu when an
    /// UpgradeCat, FeedCat or SlotCat tutorial flag is 1, a new cat exchange is pending or a
    /// present is due, and otherwise to the story mode menu; endless goes to the story mode menu;
    /// any other mode goes to the ready menu.
    /// </summary>
    public virtual void GotoBase()
    {
		GameFinished();	
		if (EnemyManager.Instance().GetCurLevel().mode == GameMode.Story)
		{
			if (data.tutorials[(int)TutorialStage.UpgradeCat] == 1 || data.tutorials[(int)TutorialStage.FeedCat] == 1 || data.tutorials[(int)TutorialStage.SlotCat] == 1 || TutorialManager.Instance().CheckExchangeNewCat()|| CheckShowPresentMenu())
			{
				MoveToReadyMenu();
			}
			else MoveToStoryModeMenu();
		}
		else if (EnemyManager.Instance().GetCurLevel().mode == GameMode.Endless)
        {
			MoveToStoryModeMenu();            
        }
		else MoveToReadyMenu();        
		
    }
    /// <summary>
    /// Shared teardown for leaving a run: it restores Time.timeScale to 1 after any pause, hides
    /// the result and pause menus, resets the camera, player, weapons and enemies, switches the
    /// music to menuBGM and starts a profile sync.
    /// </summary>
    private void GameFinished()
    {
        isInGamePlay = false;
        wm.catsMoodOn = true;
        CameraController.Instance().StopShakeCamera();
		cc.Reset();
        Analytics.HideAdBanner();
        resultMenu.screenShotPanel.DestroyTexture();
        am.PlaySound(am.depart2);                                                                                                
		wm.GameOver();								
		player.Reset();
		Time.timeScale=1;
		pauseMenu.HideMenu();
		resultMenu.gameObject.SetActive(false);
		dailyLevelResultMenu.gameObject.SetActive(false);
		MenuSystem.Instance().storyModeResultMenu.gameObject.SetActive(false);
		countDownMenu.SetActive(false);
		
		Resources.UnloadUnusedAssets();
        cc.ResetLayers();
		em.Reset();
		em.alive=false;
		bgm.clip=menuBGM;		
		bgm.Play();		
		sm.onGameOver();
        
        MissionManager.Instance().onGameEnd();
		Time.timeScale=1;
		ProfileManager.Instance().LaunchSyncTask();
        MenuSystem.Instance().GameEnd();
    }
	private void MoveToReadyMenu()
	{
        // Slides from the story mode menu only when its navigation is showing, and the ready menu
        // is shown either way.
        if (MenuSystem.Instance().storyModeMenu.navigate.activeInHierarchy)
			MenuSystem.Instance().storyModeMenu.SlideTo(MenuSystem.Instance().readyMenu);
		MenuSystem.Instance().readyMenu.ShowMenu();
		MenuSystem.Instance().readyMenu.ShowNav();
		cc.MoveToMenu(Menu.Base);	
		CheckToShowRating();
		if(CheckShowPresentMenu())ShowPresentMenu();
	}
	private void MoveToStoryModeMenu()
	{
		MenuSystem.Instance().storyModeMenu.ShowMenu();
		MenuSystem.Instance().storyModeMenu.ShowNav();
		cc.MoveToMenu(Menu.StoryModeMenu);
		CheckToShowRating();
		if(CheckShowPresentMenu())ShowPresentMenu();
	}
	private void MoveToCatSlotMenu()
	{
		MenuSystem ms=MenuSystem.Instance();
		ms.catSlotMenu.ShowMenu();
		ms.catSlotMenu.ShowNav();
		ms.catSlotMenu.backBtn.releaseFunc=ms.catSlotMenu.SlideToReadyMenu;
		cc.MoveToMenu(Menu.CatSlotMenu);
		InputManager.Instance().ClearBackFunction();
		InputManager.Instance().AddBackFunction(ms.catSlotMenu.SlideToReadyMenu);
		CheckToShowRating();
		if(CheckShowPresentMenu())ShowPresentMenu();
	}		
	
	
	/// <summary>
	/// Handles a lost run: it logs analytics with coins and distance bucketed by
	/// Analytics.GetDataRange in steps of 100, records a failed level, then shows the endless
	/// mission result or, in other modes, either returns to base during the cat tutorials or shows
	/// the story fail menu.
	/// </summary>
	public virtual void GameOver()
	{
		MenuSystem.Instance().inGameUI.OnGameOver();
		HidePauseButton();
		cc.Reset();
		Time.timeScale=1;
        Dictionary<string, System.Object> info = new Dictionary<string, System.Object>();
        int i;
        ShipData curShip = data.GetShipByID(GetCurShipID());
        info.Add("ShipName", curShip.name);
        info.Add("ShipLevel",curShip.level.ToString());
        info.Add("Coin",Analytics.GetDataRange(sm.GetTotalCoins(),100));
        info.Add("Distance", Analytics.GetDataRange(sm.GetDistance(), 100));
        info.Add("Continue", player.continueCount.ToString());
        info.Add("Difficulty", em.difficulty.ToString());
        Analytics.LogEvent("GameOver", info);
        // Drops GamePause from the back button so back cannot pause during the result screens.
        InputManager.Instance().RemoveBackFunction(GamePause);
        ScoreManager.Instance().onGameOver();
        MissionManager.Instance().onGameEnd();
        RecordLevelInfo(false);
		if (EnemyManager.Instance().GetCurLevel().mode == GameMode.Endless)
			StartCoroutine(missionResultMenu.ShowResultMissionMenu());
        else
        {
            string _levelName = EnemyManager.Instance().GetCurLevel().name;
            Analytics.FailLevel(_levelName);
            if (data.tutorials[(int)TutorialStage.UpgradeCat] == 1 || data.tutorials[(int)TutorialStage.FeedCat] == 1 || data.tutorials[(int)TutorialStage.SlotCat] == 1)
                SlideToGotobase();
            else
                MenuSystem.Instance().storyModeFailMenu.ShowMenu();
        }
        
	}
	
	public virtual void QuitGame()
	{
		MenuSystem.Instance().inGameUI.OnGameOver();
		SlideToGotobase();
	}
	
	/// <summary>
	/// Daily levels always record success and show their own result menu instead of going through
	/// mission checks.
	/// </summary>
	public virtual void DailyLevelFinish()
	{
		StartCoroutine(dailyLevelResultMenu.ShowResult());
		cc.Reset();	
		Time.timeScale=1;
		
		HidePauseButton();
		InputManager.Instance().RemoveBackFunction(GamePause);
		
		ScoreManager.Instance().onGameOver();
		
		RecordLevelInfo(true);
	}
	
	public virtual void LevelFinish()
	{
		cc.Reset();
		Time.timeScale = 1;
		InputManager.Instance().RemoveBackFunction(GamePause);
		ScoreManager.Instance().CalculateResult();
		ScoreManager.Instance().onGameOver();
		HidePauseButton();

        string _levelName = EnemyManager.Instance().GetCurLevel().name;
        // Reads whether the level's first mission was already clear before CheckMissionFinished
        // runs, so a true value means this finish is the first clear.
        if (!EnemyManager.Instance().GetCurLevel().missionList[0].IsClear())
            levelFinishedFirstTime = true;
        else
            levelFinishedFirstTime = false;
		MissionManager.Instance().CheckMissionFinished();		
		MissionManager.Instance().ReportFinishLevel();
		MissionManager.Instance().ReportFinishLevelHealthPercentLeft(player.ship.HP / player.ship.maxHP);
		MenuSystem.Instance().storyModeResultMenu.ShowResult();
        RecordLevelInfo(true);
        if (_levelName == "1-1")
            Analytics.LogEvent("FinishLevelOne");
        Analytics.FinishLevel(_levelName);

		
	}
	
	/// <summary>
	/// Freezes gameplay with timeScale 0 and pushes GameResume as a back function, so pressing back
	/// while paused resumes the game.
	/// </summary>
	public virtual void GamePause()
	{		

		pauseMenu.ShowMenu();
		Time.timeScale=0;
		CameraController.Instance().StopShakeCamera();
		im.AddBackFunction(GameResume);
	}
	
	public virtual void GamePauseWithoutMenu()
	{
		Time.timeScale=0;
		CameraController.Instance().StopShakeCamera();
	}
	
	public virtual void GameResume()
	{
		pauseMenu.HideMenu();
		// Restores EnemyManager's time scale rather than 1, so any slow or fast motion from the
		// level survives a pause.
		Time.timeScale=EnemyManager.Instance().GetTimeScale();		
		im.RemoveBackFunction(GameResume);
	}
	public virtual void GameResumeWithoutMenu()
	{
		Time.timeScale=EnemyManager.Instance().GetTimeScale();
	}
	
	[SerializeField]
	private CatTeam catTeam;
	/// <summary>
	/// SlideToPlay reads the team set here, so this must be called before departure.
	/// </summary>
	public virtual void SetupTeam(CatTeam _team)
	{
		catTeam=_team;
	}
	
	/// <summary>
	/// Departure from the ready menu. It adds any team cat missing from catConfig at its current
	/// level (cat is the same table as catConfig) and saves. It then rebuilds equipedWeapons,
	/// counting a use and clearing the new mark for each cat. An empty slot aborts with a tip
	/// message. Otherwise it checks stamina and starts the slide to GameStarting.
	/// </summary>
	public virtual void SlideToPlay()
	{
		Hashtable cat=Instance().catConfig;
		
		Database data=Database.Instance();
		WeaponManager wm=WeaponManager.Instance();
		
		ShipData ship=data.GetShipByID(GetCurShipID());
		CatTeam team=catTeam;		
				
		int i;
		
		
		for(i=0;i<team.weapons.Length;i++)
		{	
			if(!cat.ContainsKey(team.weapons[i].ToString())&&team.weapons[i]!=WeaponType.None)
			{	
                cat.Add(team.weapons[i].ToString(), wm.weapons[(int)team.weapons[i]].GetLevel());
				
			}
		}
		
		data.Save();		
		
		wm.equipedWeapons.Clear();	
		for(i=0;i<team.weapons.Length;i++)
		{
			if(team.weapons[i]==WeaponType.None)
			{								
				am.PlaySound(am.errorClip);
				MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),Language.Get("AssignCatTip","Tip"));
				
				return;
			}
			else
			{
				wm.equipedWeapons.Add(team.weapons[i]);
				//add UseTimes
				wm.weapons[(int)team.weapons[i]].AddUseTimes();
				if(wm.weapons[(int)team.weapons[i]].newGet==1)wm.weapons[(int)team.weapons[i]].newGet=0;
			}
		}
		
		ship.AddUseTimes();
		
		
		// With too little stamina, the message's callback opens the stamina panel and the run does
		// not start.
		if(StaminaManager.Instance().StaminaCheck()==false)
		{
			
			MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),Language.Get("Not enough Stamina !","Menu"),MenuSystem.Instance().staminaPanel.ShowMenu);
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW","Menu"),Language.Get("I SEE","Menu"));
		}
		
		else
		{
			Analytics.LogEvent("Departure");
			if(TutorialManager.Instance().InTutorial(TutorialStage.Departure))
			{
				Analytics.LogEvent("TapGameStartInTutorial");
				TutorialManager.Instance().curTutorial.SaveFinish();
				TutorialManager.Instance().curTutorial.FinishTutorial();
			}
			// Blocks the camera until GameStarting removes the block when the slide ends.
			cc.Block();
			// Players with infinite stamina skip the stamina display, the deduction and
			// WaitStart's one-second delay, and slide immediately.
			if (Database.Instance().player.infiniteStamina == false)
			{
				staminaDisplay.Display();
				StaminaManager.Instance().DecreaseStamina();
				StartCoroutine(WaitStart());
			}
			else
			{
				CameraFade.Instance().SlideTo(gameObject,"GameStarting",2.0f);
				Vector3 boardPosition = MenuSystem.Instance().readyPanel.missionBoard.transform.localPosition;
				// Pushes the mission board back in depth during the slide; the same value is set
				// in WaitStart.
				boardPosition.z = -150.1f;
				MenuSystem.Instance().readyPanel.missionBoard.transform.localPosition = boardPosition;				
				am.PlaySound(am.depart);
			}
			
		}
	}

	public virtual void RequestStamina()
	{
		ShopManager.Instance().RestoreStamina();
	}

	
	
	/// <summary>
	/// Waits one second of scaled time so the stamina display can show the deduction before the
	/// slide starts.
	/// </summary>
	public virtual IEnumerator WaitStart()
	{
		yield return new WaitForSeconds(1.0f);
		am.PlaySound(am.depart);
		CameraFade.Instance().SlideTo(gameObject,"GameStarting",2.0f);
		Vector3 boardPosition = MenuSystem.Instance().readyPanel.missionBoard.transform.localPosition;
		boardPosition.z = -150.1f;
		MenuSystem.Instance().readyPanel.missionBoard.transform.localPosition = boardPosition;
		
	}
	
	/// <summary>
	/// Called only by name from the SlideTo calls in SlideToPlay and WaitStart once the slide
	/// finishes.
	/// </summary>
	private void GameStarting()
	{
		cc.RemoveBlock();
		GameStart();
	}
	
	private void RecordLevelInfo(bool _isSucceed)
	{
		LevelRecord record=new LevelRecord();		
        record.levelName=EnemyManager.Instance().GetCurLevel().name;
        record.levelMode = EnemyManager.Instance().GetCurGameMode().ToString();
		// Passes references to the live config tables rather than copies.
		record.catConfig=catConfig;
		record.shipConfig=shipConfig;
		record.isSucceeded=_isSucceed;
		Analytics.LogLevelFinished(record);
	}	
	
	/// <summary>
	/// Shows the prompt only when the unrated player's playTimes equals a term of the series from
	/// GetShowRatingTimes (5, 8, 13, 21, 34...). For playTimes 13 the loop passes 5 and 8, matches
	/// 13 and shows the prompt; for 10 it stops at 13 without showing it.
	/// </summary>
	private void CheckToShowRating()
	{
		Database db = Database.Instance();
		if(!db.player.rated)
		{
			int playTimes = db.player.playTimes;
			for(int n = 1; n <= 20; n++)
			{
				int showTimes = GetShowRatingTimes(n);
				if(playTimes > showTimes)
					continue;
				if(playTimes == showTimes)
					ShowRating();
				break;
			}
		}
	}
	
	/// <summary>
	/// Each term is the sum of the two before it, starting from 5 and 8, so n=3 gives 13 and n=4
	/// gives 21; the recursion recomputes earlier terms on every call.
	/// </summary>
	private int GetShowRatingTimes(int _n)
	{
		if(_n == 1)
			return 5;
		if(_n == 2)
			return 8;
		return GetShowRatingTimes(_n - 1) + GetShowRatingTimes(_n - 2);
	}
	
	private void ShowRating()
	{
		MessageManager mm= MessageManager.Instance();
		Debug.Log("Show rating");
		// An "app_url" preference missing from PlayerPrefs reads as "0", which stops the prompt
		// before any message is added.
		string appURL = PlayerPrefs.GetString("app_url", "0");
		Debug.Log(appURL);
		string title=Language.Get("RATE_THE_APP","Menu");
		string content=null;
		content=Language.Get(
							 "RATE_TEXT_GOOGLEPLAY",
							 "Menu");		
		
		string btn1=Language.Get("YES_RATE_IT","Menu");
		string btn2=Language.Get("RATE_NO_THANKS","Menu");
		string btn3=Language.Get("RATE_LATER","Menu");
		if(appURL == "0")
			return;
		else mm.AddMessage(title,content,
				() => 
				{ Database.Instance().player.rated = true;
				Database.Instance().Save();
				},
				() => 
				{
				  Application.OpenURL(PlayerPrefs.GetString("app_url"));
				  Database.Instance().player.rated = true;
				  Database.Instance().Save();
				},
				() =>
				{
				});
		mm.SetChooseDisplay(btn1,btn3,btn2);
	}
	
	// Global Present	
	
	private bool CheckShowPresentMenu()
	{
        string _levelName = EnemyManager.Instance().GetCurLevel().name;
        // A present is due if PresentManager has one, a cat present was got, level "1-6" or "2-1"
        // was just cleared for the first time, or PresentShowTime holds.
        return PresentManager.Instance().CheckPresent()
        || PresentManager.Instance().GetCatPresentGot()
        || ((_levelName == "1-6" || _levelName == "2-1")&& levelFinishedFirstTime )
        || PresentShowTime();
	}

    /// <summary>
    /// True from 20 plays on at every tenth play: 20 and 30 qualify, 25 and 10 do not.
    /// </summary>
    private bool PresentShowTime()
    { 
        int playTimes = Database.Instance().player.playTimes;
        bool show = playTimes >= 20;
        if (show)
            show = playTimes % 10 == 0;
        return show;
    }
	
	private void ShowPresentMenu()
	{
		PresentManager.Instance().InitPresent();
		MenuSystem.Instance().globalPresentMenu.ShowMenu();
	}
}
