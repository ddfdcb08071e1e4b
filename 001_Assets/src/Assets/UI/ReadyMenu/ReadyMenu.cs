/*
 * Pre-mission hub menu, built on GameMenu. Awake caches the singletons, and Start binds each
 * button's release callback. Every ShowMenu runs the tutorial checks and puts the back key on the
 * fade to the title. It then shows or hides each feature button by tutorial progress and ship
 * state, and refreshes the badges. Update runs every frame to drive the present countdown and to
 * place the leaderboard button. The ship board reports scrolling through ScrollingChanged, which
 * Init hooks up on each ShowMenu.
 */
using System;
using UnityEngine;
using Stats;

[Serializable]
public class ReadyMenu : GameMenu {
	public CustomButton catsBtn;
	
	
	public CustomButton shipsBtn;
	public CustomButton itemBtn;
	public CustomButton bagBtn;
	public CustomButton catSlotBtn;
	public CustomButton bLevel;
	public CustomButton leaderboardBtn;
	public CustomButton dailyMissionBtn;
	public CustomButton discountBtn;
	
	public CustomButton readyBtn;
	public CustomButton backBtn;
	public CustomButton synBtn;
	
	public CustomButton subshipBtn;
	
	public CustomButton presentBtn;
	public CustomButton optionBtn;
	
	public GameObject liBaoObj;
		
	public CustomButton catsEmptyBtn;
	public CustomButton shipsEmptyBtn;
	public CustomButton itemEmptyBtn;
	public CustomButton catSlotEmptyBtn;
	
	public CustomButton discountBtn2;
	
	public CustomButton storyModeBtn;
	
	public ShipBoard shipSelectBoard;
	public BagPanel bagPanel;
	public MapPreview mapPreview;
	public DiscountPanel discountPanel;
	public DailyMissionPanel dailyMissionPanel;
	public OptionPanel optionMenu;
	
	public GameObject sNewCat;
	public GameObject sNewShip;
	public GameObject sNewLevel;
	
	public UIButtonNum presentBtnNum;	
	public exSpriteFont presentTimeText;
	
	public UIButtonNum dailyMissionBtnNum;
	
	public GameObject bagBtnNew;
	public GameObject bagBtnFlag;
	
	/// <summary>
	/// Counts start-up present pop-ups, so the pop-up appears on the first qualifying ShowMenu
	/// only.
	/// </summary>
	int showTimes;
	
	AudioManager am;
	Database data;
	WeaponManager wm;
	MenuSystem ui;
	
	// Use this for initialization
	public override void Awake () {
		am = AudioManager.Instance();
		data = Database.Instance();
		wm = WeaponManager.Instance();
		ui = MenuSystem.Instance();
		showTimes = 0;
	}
	
	public override void Start () {
		// Shadows the ui field with the same singleton, so Start doesn't depend on Awake having
		// filled it.
		MenuSystem ui = MenuSystem.Instance();
		catsBtn.releaseFunc = this.SlideToCatMenu;
		// Several buttons open panels owned by other menus through MenuSystem, so those references
		// must exist by the time Start runs.
		itemBtn.releaseFunc = ui.itemPanel.ShowMenu;
		bagBtn.releaseFunc = bagPanel.ShowMenu;
		catSlotBtn.releaseFunc = this.SlideToCatSlotMenu;
		readyBtn.releaseFunc = ui.readyPanel.ShowMenu;		
		backBtn.releaseFunc = this.FadeToTitleMenu;
		optionBtn.releaseFunc = optionMenu.ShowMenu;
		catsEmptyBtn.releaseFunc = this.ShowCatsUnlock;
		shipsEmptyBtn.releaseFunc = this.ShowShipsUnlock;
		itemEmptyBtn.releaseFunc = this.ShowItemUnlock;
		catSlotEmptyBtn.releaseFunc = this.ShowCatSlotUnlock;
		bLevel.releaseFunc = ConfigHelper.Instance().CallRequestDialyLevel;
		subshipBtn.releaseFunc = ui.subshipMenu.ShowMenu;
		leaderboardBtn.releaseFunc = this.ShowLeaderboard;
		discountBtn2.releaseFunc = ui.fishPanel.ShowMenu;
		storyModeBtn.releaseFunc = this.SlideToStoryModeMenu;
		// Hidden from the start; Update still repositions it each frame.
		leaderboardBtn.gameObject.SetActive(false);
		
		
		
	}
	
	public virtual void ActiveDailyMissionPanel(){
		dailyMissionPanel.gameObject.SetActive(true);
		// DoRequestDateTime is an iterator, so it has to run through StartCoroutine on this
		// MonoBehaviour to execute at all.
		StartCoroutine(ConfigHelper.Instance().DoRequestDateTime());
	}
	
	public virtual void ShowCatsUnlock(){
		var curIndex = MissionManager.Instance().curMissionIndex;
		var catMenuIndex = 1;
		var message = Language.Get("UnlockTip1","Tip");		
		// The tip gets the count of missions left, catMenuIndex minus curMissionIndex, e.g.
		// mission 0 gives 1.
		MessageManager.Instance().AddMessage(Language.Get("Message","Menu"), string.Format(message, catMenuIndex - curIndex));
	}
	
	
	public virtual void ShowCatSlotUnlock(){
		var curIndex = MissionManager.Instance().curMissionIndex;
		var catSlotMenuIndex = 3;
		var message = Language.Get("UnlockTip1","Tip");
		MessageManager.Instance().AddMessage(Language.Get("Message","Menu"), string.Format(message, catSlotMenuIndex - curIndex));
	}
	
	public virtual void ShowShipsUnlock(){
		var curIndex = MissionManager.Instance().curMissionIndex;
		var shipMenuIndex = 4;
		var message = Language.Get("UnlockTip1","Tip");
		// E.g. curMissionIndex 1 gives 4 - 1 = 3 in the tip.
		MessageManager.Instance().AddMessage(Language.Get("Message","Menu"), string.Format(message, shipMenuIndex - curIndex));
	}
	
	public virtual void ShowItemUnlock(){
		var curIndex = MissionManager.Instance().curMissionIndex;
		var shipMenuIndex = 4;
		var message = Language.Get("UnlockTip1","Tip");
		MessageManager.Instance().AddMessage(Language.Get("Message","Menu"), string.Format(message, shipMenuIndex - curIndex));
	}
	
	public virtual void ShowLeaderboard(){
	}
	
	public virtual void SlideToCatMenu(){
		// Opens when the UpgradeCat entry is 0 or that tutorial is in progress, the same test
		// ShowMenu uses to show catsBtn.
		if(Database.Instance().tutorials[(int)TutorialStage.UpgradeCat] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat)){
			SlideTo(ui.catsMenu);
			Analytics.LogEvent("TapCatMenuInTutorial");
		}else{
			var curIndex = MissionManager.Instance().curMissionIndex;
			var catMenuIndex = 1;
			var message = Language.Get("UnlockTip1","Tip");
			MessageManager.Instance().AddMessage(Language.Get("Message","Menu"), string.Format(message, catMenuIndex - curIndex));
		}		
	}
	
	
	
	public virtual void SlideToCatSlotMenu(){
		// Reverse form of the cat menu test: the tip appears only when the SlotCat entry is
		// non-zero and that tutorial isn't running.
		if(Database.Instance().tutorials[(int)TutorialStage.SlotCat] != 0 && !TutorialManager.Instance().InTutorial(TutorialStage.SlotCat)){
			var curIndex = MissionManager.Instance().curMissionIndex;
			var catSlotMenuIndex = 3;
			var message = Language.Get("UnlockTip1","Tip");
			MessageManager.Instance().AddMessage(Language.Get("Message","Menu"), string.Format(message, catSlotMenuIndex - curIndex));
		}else{
			var ui = MenuSystem.Instance();
			// Rebound before every slide, so the slot menu's back button slides back here.
			ui.catSlotMenu.backBtn.releaseFunc = ui.catSlotMenu.SlideToReadyMenu;
			SlideTo(ui.catSlotMenu);
		}
	}
	
	public virtual void SlideToStoryModeMenu()
	{
		if(TutorialManager.Instance().InTutorial(TutorialStage.Departure) || TutorialManager.Instance().InTutorial(TutorialStage.SelectNewCat))
		{
			Analytics.LogEvent("TapSelectLevelInTutorial");
			// The tutorial advances before the slide starts, while the tap is being handled.
			TutorialManager.Instance().curTutorial.NextStage();
		}
		SlideTo(ui.storyModeMenu);
	}
			
	public override void HideMenu()
	{
		base.HideMenu();
	}
	
	void Init(){
		// Runs on every ShowMenu, so the board's callback is always this menu's ScrollingChanged.
		shipSelectBoard.changedFunc = ScrollingChanged;
	}
	
	public override void ShowMenu()
	{	
		
		Database.Instance().UpdateCatsMood();
		var tutorial = TutorialManager.Instance();
		// Checks run in order and stop at the first that passes; only ExchangeNewCat starts a flow
		// here.
		if(tutorial.CheckTutorialDeparture()){
			
		}else if(tutorial.CheckTutorialUpgradeCat()){
			
		}else if(tutorial.CheckTutorialFeedCat()){
			
		}else if(tutorial.CheckTutorialUpgradeShip()){
			
		}else if(tutorial.CheckTutorialSlotCat()){
			
		}else if(tutorial.CheckTutorialSelectNewCat()){
			
		}else if(tutorial.CheckExchangeNewCat()){
			tutorial.curTutorial = tutorial.flows[(int)TutorialStage.ExchangeNewCat];
			tutorial.curTutorial.StartTutorial();	
		}
		else if(tutorial.CheckTutorialItem()){
			
		}
		// lastMenu still names the menu being left, because SlideTo and SwitchTo set it before
		// this runs; the checks below rely on that.
		base.ShowMenu();
		InputManager.Instance().ClearBackFunction();
		// Cleared first, so the back key has exactly one handler: the fade to the title menu.
		InputManager.Instance().AddBackFunction(this.FadeToTitleMenu);
		Init();

		// Ads are tried only when arriving from a menu other than the title or this one, and
		// outside tutorials.
		if(ui.lastMenu != ui.titleMenu && ui.lastMenu != ui.readyMenu && !TutorialManager.Instance().InTutorial()){
			if(Analytics.ShowAds(ECBLocation._onMenu) == false){
				if(Analytics.adsOn == true && UnityEngine.Random.value < 0.3f){
				}
			}
		}
		if(ui.lastMenu == ui.titleMenu && !TutorialManager.Instance().InTutorial()){			
		}
		if(ui.lastMenu == ui.readyMenu && !TutorialManager.Instance().InTutorial()){
		}
		// Each feature pairs a real button with an empty placeholder: when the feature is open the
		// real button shows and the placeholder's collider is off; otherwise the placeholder takes
		// taps and shows the unlock tip.
		if(Database.Instance().tutorials[(int)TutorialStage.UpgradeCat] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat)){
			catsBtn.gameObject.SetActive(true);
			catsEmptyBtn.gameObject.collider.enabled = false;
		}else{
			catsBtn.gameObject.SetActive(false);
			catsEmptyBtn.gameObject.collider.enabled = true;
		}
		
		if(!TutorialManager.Instance().InTutorial()){
			if(DailyRewardManager.Instance().LocalCheckDailReward()){
				if(Analytics.DEBUG) Debug.Log("check daily reward");
				DailyRewardManager.Instance().RequestDateTime();
			}
				
			// Limited by showTimes, so the start pop-up opens at most once while this object
			// lives.
			if(PresentManager.Instance().PopUpAtStart && showTimes == 0){
				showTimes++;
				ui.singlePresentMenu.ShowMenuAtStart();
			}
		}
		
		if(Database.Instance().tutorials[(int)TutorialStage.UpgradeShip] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip)){
			shipsEmptyBtn.gameObject.collider.enabled = false;
		}else
			shipsBtn.gameObject.SetActive(false);
		
		if(Database.Instance().tutorials[(int)TutorialStage.SlotCat] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.SlotCat)){
			catSlotBtn.gameObject.SetActive(true);
			catSlotEmptyBtn.gameObject.collider.enabled = false;
		}else{
			catSlotBtn.gameObject.SetActive(false);
			catSlotEmptyBtn.gameObject.collider.enabled = true;
		}
		
		if(Database.Instance().tutorials[(int)TutorialStage.Item] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.Item)){
			itemBtn.gameObject.SetActive(true);
			itemEmptyBtn.gameObject.collider.enabled = false;
		}else{
			itemBtn.gameObject.SetActive(false);
			itemEmptyBtn.gameObject.collider.enabled = true;
		}
		
		shipSelectBoard.Show();
		UpdateAllButtons();
		if(WeaponManager.Instance().CheckNew())
			sNewCat.SetActive(true);
		else
			sNewCat.SetActive(false);
		
		if(Database.Instance().CheckNewLevel())
			sNewLevel.SetActive(true);
		else
			sNewLevel.SetActive(false);
		
		// Hidden below player level 5.
		if(Database.Instance().GetPlayerLevel() < 5)
		{	bLevel.gameObject.SetActive(false);}
		
		// Same rule as ScrollingChanged: the current ship must be bought and the player at least
		// level 3.
		if(data.GetCurShip().itemState != ItemState.Bought || Database.Instance().GetPlayerLevel() < 3)
		{	subshipBtn.gameObject.SetActive(false);}else{subshipBtn.gameObject.SetActive(true);}			
	}
	
	public override void Update()
	{
		base.Update();
		
		PresentManager pm = PresentManager.Instance();
		TimeSpan ts = pm.GetPresentTimeLeft();
				
		if(pm.CheckPresent() && !pm.GetCatPresentGot()){
			presentBtn.gameObject.SetActive(true);
			// Minutes and seconds aren't zero-padded, e.g. 5 min 7 s shows "5:7".
			presentTimeText.text = string.Format("{0}:{1}", ts.Minutes, ts.Seconds);
		}else{
			presentBtn.gameObject.SetActive(false);
		}
		// Moves the leaderboard to y 70 while the present button shows, and to 270 when it is
		// hidden.
		if(presentBtn.gameObject.activeInHierarchy){
			leaderboardBtn.transform.localPosition = new Vector3(leaderboardBtn.transform.localPosition.x, 70, leaderboardBtn.transform.localPosition.z);
		}else{
			leaderboardBtn.transform.localPosition = new Vector3(leaderboardBtn.transform.localPosition.x, 270, leaderboardBtn.transform.localPosition.z);
		}
	}
	
	public virtual void UpdateAllButtons()
	{
		UpdatePresentBtn();
		// The daily mission button is hidden on every refresh.
		dailyMissionBtn.gameObject.SetActive(false);
		UpdateBagBtn();
	}
	
	
	
	public virtual void FadeToTitleMenu(){
		FadeTo(ui.titleMenu);
	}

	public virtual void ScrollingChanged(int _index){
		// Story mode is offered only for a bought ship, checked against the board's current ship.
		if(shipSelectBoard.GetCurShip().itemState == ItemState.Bought){
			storyModeBtn.gameObject.SetActive(true);
		}else{
			storyModeBtn.gameObject.SetActive(false);
		}
		
		if(shipSelectBoard.GetCurShip().itemState == ItemState.Bought && Database.Instance().GetPlayerLevel() >= 3){
			subshipBtn.gameObject.SetActive(true);
		}else{
			subshipBtn.gameObject.SetActive(false);
		}
	}
	
	public virtual void UpdatePresentBtn()
	{
		// Always opens the global present menu and shows the timer text instead of a count.
		presentBtn.releaseFunc = ui.globalPresentMenu.ShowMenu;
		presentBtnNum.gameObject.SetActive(false);
		presentTimeText.gameObject.SetActive(true);
	}
	
	public virtual void UpdateBagBtn(){
		
		bool itemIsNew = false;
		bool fossilCanExchange = false;
		
		// One pass sets both flags: any new item lights the new badge, and any fossil with num at
		// least redeemNum that isn't yet owned lights the flag, e.g. num 3 with redeemNum 3.
		for(int i = 0; i < Database.Instance().itemsDataList.Count; ++i){
			if(Database.Instance().itemsDataList[i].isNew)
				itemIsNew = true;
			if(Database.Instance().itemsDataList[i].type == ItemType.Fossil 
				&& Database.Instance().itemsDataList[i].num >= Database.Instance().itemsDataList[i].redeemNum
				&& !Database.Instance().ItemIsOwned(Database.Instance().itemsDataList[i].itemID))
				fossilCanExchange = true;
		}
		
		if(itemIsNew)
			bagBtnNew.SetActive(true);
		else
			bagBtnNew.SetActive(false);
		
		if(fossilCanExchange)
			bagBtnFlag.SetActive(true);
		else
			bagBtnFlag.SetActive(false);
	}
}
