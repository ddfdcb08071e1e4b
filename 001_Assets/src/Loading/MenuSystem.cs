/*
 * Holds references to the game's menus and panels, reached through the lazily found Instance
 * singleton. Awake instantiates the title, story-mode, background, mission and option menus from
 * Resources prefabs and picks the global ready panel. GameStart hides and destroys those menus,
 * turns on the in-game menu and frees memory. GameEnd reloads them, shows the menus again and
 * clears the stage and screenshot data. Callables queued in actionList run through the
 * PerformActions coroutine, which pauses while isSliding is true.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[Serializable]
public class MenuSystem : MonoBehaviour
{
	[NonSerialized]
	private static MenuSystem instance;

	/// <summary>
	/// While true, PerformActions holds back the next queued action.
	/// </summary>
	public bool isSliding = false;
	
	public Transform fixedTransform;	
	public InfoMenu infoMenu;
	public TitleMenu titleMenu;
	public ReadyMenu readyMenu;
	public ReadyPanel readyPanel;	
	public ReadyPanel readyPanelChina;
	public ReadyPanel readyPanelGlobal;
	public CatsMenu catsMenu;
	public GameObject inGameMenu;
	public FishPanel fishPanel;
	public CoinPanel coinPanel;
	public StaminaPanel staminaPanel;
	public DailyRewardPanel dailyRewardPanel;
	public CatSlotMenu catSlotMenu;
	public CatDetailMenu catDetailMenu;
	public WaitingPanel waitingPanel;
	public SharePanel sharePanel;
	public DiscountPanel discountPanel;
	public DailyLevelPanel levelPanel;
	public SkillPanel itemPanel;
	public CountDownMenu countDownMenu;
	public ResultMenu resultMenu;
	public OpenChestMenu openChestMenu;
	public InGameUI inGameUI;
	public BagPanel bagPanel;
	public ShipUpgradeMenu shipUpgradeMenu;
	public CatUpgradeMenu catUpgradeMenu;
	public MenuBackground menuBackground;
	public SlotPanel slotPanel;
	public StoryModeMenu storyModeMenu;
	public StoryModeReadyPanel storyModeReadyPanel;
	public StoryMissionPanel storyMissionPanel;
	public StoryModeResultMenu storyModeResultMenu;
	public LevelupPanel levelUpPanel;
	public PresentMenu presentMenu;
	public SinglePresentMenu singlePresentMenu;
	public OptionPanel optionMenu;
	public OptionPanel optionMenuChina;
	public RemoveAdsPanel removeAdsPanel;
	public FloatingPanel floatingPanel;
	public DailyMissionPanel dailyMissionPanel;
	public SubshipMenu subshipMenu;
	public SubshipIntroMenu subshipIntroMenu;
	public ChineseAboutMenu chineseAboutMenu;
	public StoryModeFailMenu storyModeFailMenu;
	
	public GlobalPresentMenu globalPresentMenu;
	
	public GameMenu curMenu = null;
	public GameMenu lastMenu = null;
	
	/// <summary>
	/// Callables that PerformActions runs in FIFO order.
	/// </summary>
	public Queue<Boo.Lang.ICallable> actionList;
	
	public static MenuSystem Instance()
	{
		// The scene is searched only while the cached reference is null, so the first MenuSystem
		// found is reused. The result is null if there is none.
		if(instance == null)
			instance = FindObjectOfType(typeof(MenuSystem)) as MenuSystem;
			
		return instance;
	} 
	
	virtual public void Awake()
	{
		LoadMenu();
		
		// Replaces any readyPanel set in the Inspector with readyPanelGlobal on every Awake.
		readyPanel = readyPanelGlobal;
	}
	
	virtual public void Start()
	{
		titleMenu.ShowMenu();
	}
	
	virtual public void GameStart()
	{
		// HideMenu must come before UnloadMenu, because it calls into titleMenu, storyModeMenu,
		// menuBackground and storyModeReadyPanel, which UnloadMenu then destroys.
		HideMenu();
		UnloadMenu();
		inGameMenu.SetActive(true);
		inGameUI.OnGameStart();
		readyMenu.shipSelectBoard.DestroyShips();
		
		// Runs after the menus and ships are destroyed, so their assets are no longer referenced.
		FreeMemory();
	}
	
	virtual public void GameEnd()
	{
		// LoadMenu recreates only the menus whose fields compare null, i.e. those UnloadMenu
		// destroyed. It also destroys the story result menu used during the game.
		LoadMenu();
		ShowMenu();
		Instance().inGameMenu.SetActive(false);
		CameraController.Instance().DestroyStage();
		resultMenu.screenShotPanel.DestroyTexture();
		Database.Instance().DestroyShotScreen();
		FreeMemory();
	}

	public virtual IEnumerator PerformActions() {
		// Drains the queue until it is empty. While isSliding is true it yields one frame at a
		// time, so no action is dequeued during a slide. Each action is called with an empty
		// argument array.
		while (actionList.Count > 0) {
			while (isSliding) yield return null;
			Boo.Lang.ICallable func = actionList.Dequeue();
			func.Call(new object[0]);
		}
	}
	
	virtual public void ShowFloatingWindow(string _text, Transform _trsfrm, Vector3 _offSet)
	{
		floatingPanel.Show(_text, _trsfrm, _offSet);
	}
	
	void LoadMenu()
	{
		// A menu is instantiated only if its field is null, so a reference set in the Inspector or
		// still alive is kept. The first two go under this transform, the rest under
		// fixedTransform.
		if(storyModeMenu == null) 			storyModeMenu = LoadUIMenu("StoryModeMenu") as StoryModeMenu;
		if(titleMenu == null) 				titleMenu = LoadUIMenu("TitleMenu") as TitleMenu;
		if(storyModeReadyPanel == null)		storyModeReadyPanel = LoadUIFixedMenu("StoryModeReadyPanel") as StoryModeReadyPanel;
		if(menuBackground == null)			menuBackground = LoadUIFixedMenu("MenuBackground") as MenuBackground;
		if(storyMissionPanel == null)		storyMissionPanel = LoadUIFixedMenu("StoryMissionPanel") as StoryMissionPanel;
		if(optionMenu == null)				optionMenu = LoadUIFixedMenu("OptionPanel") as OptionPanel;
		// The component type is OptionPanel, but the prefab loaded is OptionPanelChina.
		if(optionMenuChina == null)			optionMenuChina = LoadUIFixedMenu("OptionPanel", "OptionPanelChina") as OptionPanel;
		
		// The story result menu exists only between UnloadMenu, which creates it, and the next
		// LoadMenu, which destroys it.
		if(storyModeResultMenu != null)
			Destroy(storyModeResultMenu.gameObject);
	}
	
	void UnloadMenu()
	{
		if(storyModeResultMenu == null)		storyModeResultMenu = LoadUIFixedMenu("StoryModeResultMenu") as StoryModeResultMenu;
		
		if(titleMenu != null)			Destroy(titleMenu.gameObject);
		if(storyModeMenu != null)		Destroy(storyModeMenu.gameObject);	
		if(storyModeReadyPanel != null)	Destroy(storyModeReadyPanel.gameObject);
		if(menuBackground != null)		Destroy(menuBackground.gameObject);
		if(storyMissionPanel != null)	Destroy(storyMissionPanel.gameObject);
		if(optionMenu != null)			Destroy(optionMenu.gameObject);
		if(optionMenuChina != null)		Destroy(optionMenuChina.gameObject);
	}
	
	void ShowMenu()
	{
		menuBackground.gameObject.SetActive(true);
		InputManager im = InputManager.Instance();
		// Passes QuitApp to InputManager as the back function while the menus are shown.
		im.AddBackFunction(im.QuitApp);
		infoMenu.ShowMenu();
	}
	
	void HideMenu()
	{
		menuBackground.gameObject.SetActive(false);
		
		infoMenu.HideMenu();
		titleMenu.HideMenu();
		readyMenu.HideMenu();
		storyModeMenu.HideMenu();
		
		readyPanel.HideImmediately();
		
		levelPanel.HideImmediately();
		
		storyModeReadyPanel.HideImmediately();
	}
	
	void FreeMemory()
	{
		// Unloads assets nothing references any more, then forces a garbage collection.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	Component LoadUIMenu(string _type)
	{
		return LoadUIMenu(_type, _type);
	}
	
	Component LoadUIMenu(string _type, string _prefabName)
	{
		Component kPrefab = null;
		kPrefab = LoadUIComponent(_type, _prefabName);
		
		// Parented under this transform at its local origin; LoadUIFixedMenu does the same under
		// fixedTransform.
		kPrefab.transform.parent = transform;
		kPrefab.transform.localPosition = Vector3.zero;
		
		return kPrefab;
	}
	
	Component LoadUIFixedMenu(string _type)
	{
		return LoadUIFixedMenu(_type, _type);
	}
	
	Component LoadUIFixedMenu(string _type, string _prefabName)
	{
		Component kPrefab = null;
		kPrefab = LoadUIComponent(_type, _prefabName);
		
		kPrefab.transform.parent = fixedTransform;
		kPrefab.transform.localPosition = Vector3.zero;
		
		return kPrefab;
	}
	
	Component LoadUIComponent(string _type, string _prefabName)
	{								
		GameObject kResObj = null;
		GameObject kInstObj = null;
		// _prefabName picks the asset under Resources/UI and _type names the component returned
		// from the new instance, e.g. ("OptionPanel", "OptionPanelChina") loads
		// UI/OptionPanelChina and returns its OptionPanel.
		kResObj = (GameObject)Resources.Load("UI/" + _prefabName, typeof(GameObject));
		kInstObj = (GameObject)Instantiate(kResObj);
		
		return kInstObj.GetComponent(_type);
	}
}
