using System;
using UnityEngine;

[Serializable]
public class ShipBoard : ScrollingList
{
	public GameObject upgradeFX;
	public ShipInfo[] ships;
	/// <summary>
	/// Index into ships of the centered ship; GetShip and MoveIndex set it, and every method that
	/// reads "the current ship" goes through it.
	/// </summary>
	public int shipIndex;
	
	protected AudioManager am;
	
	protected Database data;
	
	public CustomButton upgradeBtn;
	public CustomButton buyBtn;
	public CustomButton cannotbuyBtn;
	public CustomButton buyNowBtn;
	public CustomButton getNowBtn;
	
	public CustomButton leftButton;
	public CustomButton rightButton;
	public CustomButton freeUpgradeBtn;
	
	public exSpriteFont textBuy;
	public exSpriteFont textBuyNow;
	public exSpriteFont fishBuyNow;
	
	public ShipDetailPanel detailPanel;
	
	public exSpriteFont tBuyCoins;
	public exSpriteFont tBuyFish;
	public exSpriteFont tGetShip;
	
	public GameObject sNewGet;
	public CatSelectBar catSelectBarForShip;
	/// <summary>
	/// When non-null, it is coerced to a Boo ICallable and called with shipIndex as its only
	/// argument, after SelectShip and after BuyShip.
	/// </summary>
	public object changedFunc;

	/// <summary>
	/// Clears ships so that the next Show or Update call runs GetShip and builds fresh previews.
	/// </summary>
	public override void Awake()
	{
		data = Database.Instance();
		am = AudioManager.Instance();
		ships = null;
	}

	public override void Start()
	{
		base.Start();
		
		// Ending a drag snaps to the nearest ship, and the arrow buttons step one slot, so all
		// three paths finish in MoveIndex.
		releaseFunc = EndScrolling;
		
		leftButton.releaseFunc = Left;
		rightButton.releaseFunc = Right;
	}

	public virtual void Show ()
	{
		GetShip();
		// Ships sit 600 units apart, so the last of six is at x 3000 and the scroll size becomes
		// 3400. GetShip must have filled ships first.
		UpdateSize(ships[ships.Length-1].transform.localPosition.x + 400);
	}

	public virtual void Left()
	{
		// At either end, Clamp returns the current index, so MoveIndex only re-centers that ship
		// instead of stepping past the end.
		MoveIndex(Mathf.Clamp(shipIndex-1, 0, ships.Length-1));
	}

	public virtual void Right()
	{
		MoveIndex(Mathf.Clamp(shipIndex+1, 0, ships.Length-1));
	}

	public virtual ShipData GetCurShip()
	{
		return ships[shipIndex].shipData;
	}

	/// <summary>
	/// Builds the six previews once, skipping this while in gameplay, then refreshes each one and
	/// chooses which ship to center.
	/// </summary>
	public virtual void GetShip()
	{
		int i;
		if(ships == null  && !GameManager.Instance().isInGamePlay)
		{
			ships = new ShipInfo[6];
			// Slot i loads the prefab "GamePlay/ship" + shipArt[i] + "_Previews", so the slot
			// order differs from the prefab numbering.
			int[] shipArt = new int[6]{6, 1, 2, 3, 4, 5};
			for(i=0; i<ships.Length; i++)
			{
				GameObject shipObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GamePlay/ship"+shipArt[i]+"_Previews", typeof(GameObject)));
				ShipInfo shipInfo = (ShipInfo)shipObj.GetComponent("ShipInfo");
				shipInfo.shipBoard = this;
				shipInfo.catSelectBar = catSelectBarForShip;

				// Previews are children of target, so moving target scrolls them all together.
				shipObj.transform.parent = target.transform;
				
				shipInfo.Init();
				ships[i] = shipInfo;
				// The 600-unit spacing matches the 600 used in Update, so a ship one slot away
				// drops to the minimum scale. For example, slot 3 sits at x 1800.
				shipObj.transform.localPosition = new Vector3(i*600, 0, 0);
				// This starting scale holds only until the next Update, which rescales every ship
				// each frame.
				if(i==0)
					shipObj.transform.localScale = new Vector3(1, 1, 1);
				else
					shipObj.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			}
		}
		
		for(i=0; i<ships.Length; i++)
		{
			ships[i].UpdateInfo();
			
			// If CheckNewShip is true, the ship flagged newGet is centered; otherwise the player's
			// current ship is. Each match overwrites shipIndex, so the last match wins. With no
			// match, shipIndex and target stay as they were.
			if(Database.Instance().CheckNewShip())
			{
				if(ships[i].shipData.newGet)
				{
					shipIndex = i;
					SelectShip();
					// Negating the ship's local x brings it to the board center: a ship at 1200
					// puts target at -1200.
					float posx = -ships[shipIndex].transform.localPosition.x;
					
					target.transform.localPosition = new Vector3(posx, target.transform.localPosition.y, target.transform.localPosition.z);
				}
			}
			else
			{
				if(ships[i].id == data.player.curShip)
				{
					shipIndex = i;
					SelectShip();
					float posx = -ships[shipIndex].transform.localPosition.x;
					
					
					target.transform.localPosition = new Vector3(posx, target.transform.localPosition.y, target.transform.localPosition.z);
				}
			}
		}
	}
	
	public override void Update()
	{
		base.Update();
		if(ships != null)
		for(int i=0; i<ships.Length; i++)
		{
			// InverseLerp clamps, so closeness is 1 at the center and 0 at 600 or more units away.
			// A ship 300 away gets 0.5, giving scale 0.6 and z -0.5.
			float closeness = Mathf.InverseLerp(600, 0, Mathf.Abs(transform.InverseTransformPoint(ships[i].transform.position).x));
			float scale = Mathf.Lerp(0.4f, 0.8f, closeness);
			ships[i].transform.localScale = new Vector3(scale, ships[i].transform.localScale.y, ships[i].transform.localScale.z);
			// Copies the new x scale into y so the preview scales uniformly.
			scale = ships[i].transform.localScale.x;
			ships[i].transform.localScale = new Vector3(ships[i].transform.localScale.x, scale, ships[i].transform.localScale.z);
			
			ships[i].transform.localPosition = new Vector3(ships[i].transform.localPosition.x, ships[i].transform.localPosition.y, Mathf.Lerp(0, -1, closeness));
		}
		else
			GetShip();
	}

	/// <summary>
	/// Picks the ship whose local x is nearest the board center. Because the comparison is strict,
	/// a tie keeps the lower index.
	/// </summary>
	public virtual void EndScrolling()
	{
		int newIndex = 0;
		for(int i=0; i<ships.Length; i++)
			if( Mathf.Abs(transform.InverseTransformPoint( ships[i].transform.position ).x) < Mathf.Abs(transform.InverseTransformPoint( ships[newIndex].transform.position ).x) )
				newIndex = i;

		MoveIndex(newIndex);
	}

	/// <summary>
	/// Reloads shipData from Database by id, and makes a bought ship the player's current ship.
	/// MoveIndex reaches this method through iTween's "oncomplete" by name, so renaming it breaks
	/// the snap callback.
	/// </summary>
	public virtual void SelectShip ()
	{
		ships[shipIndex].shipData = data.GetShipByID(ships[shipIndex].id);
		if(ships[shipIndex].shipData.itemState == ItemState.Bought)
			data.player.curShip = ships[shipIndex].id;
		UpdateText();
		if(changedFunc != null)
			((Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(changedFunc, typeof(Boo.Lang.ICallable))).Call(new object[]{shipIndex});
	}

	public virtual void UpdateText()
	{
		MenuSystem ms = MenuSystem.Instance();

		detailPanel.UpdateDetail(ships[shipIndex].shipData, 0);
		
		tGetShip.gameObject.SetActive(false);
		
		freeUpgradeBtn.releaseFunc = FreeUpgradeWithVideo;
		
		// The free-upgrade button is hidden unless CanShowFreeButton passes. Then
		// WatchVideoManager's status chooses the blue button, the gray button or hiding it.
		// PlayVideoToUpgrade repeats this same logic.
		if(!CanShowFreeButton())
			HideFreeButton();
		else{
			if(WatchVideoManager.Instance().GetFreeButtonStatus(Placement.shipUpgrade) == FreeButtonStatus.show)
				ShowFreeButton();
			else if(WatchVideoManager.Instance().GetFreeButtonStatus(Placement.shipUpgrade) == FreeButtonStatus.gray)
				GrayFreeButton();
			else
				HideFreeButton();
		}
            
		if(ships[shipIndex].shipData.itemState == ItemState.Bought)
		{
			cannotbuyBtn.gameObject.SetActive(false);
			upgradeBtn.releaseFunc = ((ShipUpgradeMenu)ms.shipUpgradeMenu).ShowMenu;
			buyBtn.releaseFunc = null;
			tGetShip.gameObject.SetActive(false);
			buyBtn.gameObject.SetActive(false);
			// The upgrade, buy and locked branches all use this same gate: the UpgradeShip
			// tutorial entry is 0 or that tutorial is running.
			if(Database.Instance().tutorials[(int)TutorialStage.UpgradeShip] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip))
			{
				// A ship at or past its max level hides the upgrade button and its effect.
				if(ships[shipIndex].shipData.GetLevel() >= ships[shipIndex].shipData.GetMaxLevel())
				{
					upgradeBtn.SetEnabled(false);
					upgradeBtn.gameObject.SetActive(false);
					upgradeFX.SetActive(false);
				}
				else{
					upgradeBtn.SetEnabled(true);
					upgradeBtn.gameObject.SetActive(true);
					upgradeFX.SetActive(true);
				}

			}
			else{
				upgradeBtn.SetEnabled(false);
				upgradeBtn.gameObject.SetActive(false);
				upgradeFX.SetActive(false);
			}
			
			buyNowBtn.releaseFunc = null;
			buyNowBtn.gameObject.SetActive(false);
			getNowBtn.gameObject.SetActive(false);
		}
		else if(ships[shipIndex].shipData.itemState == ItemState.OnSale)
		{
			if(Database.Instance().tutorials[(int)TutorialStage.UpgradeShip] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip))
			{
				cannotbuyBtn.gameObject.SetActive(false);
				buyBtn.releaseFunc = ShowBuyShip;
				upgradeBtn.releaseFunc = null;
				upgradeBtn.gameObject.SetActive(false);
				buyBtn.gameObject.SetActive(true);
				textBuy.text = Language.Get("BUY", "Menu");
				buyNowBtn.releaseFunc = null;
				buyNowBtn.gameObject.SetActive(false);
				getNowBtn.gameObject.SetActive(false);
				// "n0" formats with group separators and no decimals, so 5000 coins shows as 5,000
				// in an invariant-style culture.
				tBuyCoins.text = ships[shipIndex].shipData.coins.ToString("n0");
				tBuyFish.text = ships[shipIndex].shipData.fish.ToString();
				tBuyCoins.gameObject.SetActive(true);
				tBuyFish.gameObject.SetActive(true);
				// A zero price hides its label, so a ship costing only fish shows just the fish
				// amount.
				if(ships[shipIndex].shipData.coins == 0)
					tBuyCoins.gameObject.SetActive(false);

				if(ships[shipIndex].shipData.fish == 0)
					tBuyFish.gameObject.SetActive(false);
			}
			else
			{
				cannotbuyBtn.gameObject.SetActive(true);
				// The tip's placeholder gets newMission - curMission; with curMissionIndex 0 that
				// is 2.
				cannotbuyBtn.releaseFunc = delegate(){
					int curMission = MissionManager.Instance().curMissionIndex;
					int newMission = 2;
					string tipFormat = Language.Get("UnlockTip1", "Tip");
					MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(tipFormat, newMission - curMission));

				};
				buyBtn.releaseFunc = null;
				upgradeBtn.releaseFunc = null;
				upgradeBtn.gameObject.SetActive(false);
				buyBtn.gameObject.SetActive(false);
				buyNowBtn.releaseFunc = null;
				buyNowBtn.gameObject.SetActive(false);
				getNowBtn.gameObject.SetActive(false);
				tBuyCoins.gameObject.SetActive(false);
				tBuyFish.gameObject.SetActive(false);
			}
		}
		else if(ships[shipIndex].shipData.itemState == ItemState.Locked)
		{
			cannotbuyBtn.gameObject.SetActive(false);
			upgradeBtn.releaseFunc = null;
			upgradeBtn.gameObject.SetActive(false);
			buyBtn.gameObject.SetActive(false);
			
			// When the gate passes, only buyNowBtn is hidden here; getNowBtn keeps whatever state
			// it already had.
			if(Database.Instance().tutorials[(int)TutorialStage.UpgradeShip] == 0 || TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip))
			{
				buyNowBtn.gameObject.SetActive(false);
			}
			else
			{
				getNowBtn.gameObject.SetActive(false);
				buyNowBtn.gameObject.SetActive(false);
				cannotbuyBtn.gameObject.SetActive(true);
				cannotbuyBtn.releaseFunc = delegate(){
					int curMission = MissionManager.Instance().curMissionIndex;
					int newMission = 2;
					string tipFormat = Language.Get("UnlockTip1", "Tip");
					MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(tipFormat, newMission - curMission));
				};
			}
		
		}
	}

	/// <summary>
	/// Refreshes each ship's info before unlocking it.
	/// </summary>
	public virtual void UnlockAll()
	{
		for(int i=0; i<ships.Length; i++)
		{
			ships[i].UpdateInfo();
			ships[i].Unlock();
		}
	}

	/// <summary>
	/// Touches only the centered ship and tolerates a null ships array, unlike RefreshShips.
	/// </summary>
	public virtual void RefreshShip()
	{
		if(ships != null)
		if(ships[shipIndex] != null)
		{
			ships[shipIndex].UpdateInfo();
		}
	}
	
	public virtual void RefreshShips()
	{
		for(int i=0; i<ships.Length; i++)
		{
			ships[i].UpdateInfo();
		}
	}

	/// <summary>
	/// Setting ships to null makes the next Update call GetShip and rebuild all previews.
	/// </summary>
	public virtual void DestroyShips()
	{
		if(ships != null)
			for(int i=0; i<ships.Length; i++)
				Destroy(ships[i].gameObject);
		ships = null;
	}

	/// <summary>
	/// Out-of-range indices are ignored. The same index gets a 0.1 s re-centering tween with no
	/// sound and no reselect. A new index also plays a sound and calls SelectShip when the tween
	/// ends.
	/// </summary>
	void MoveIndex(int newIndex)
	{
		
		if(newIndex < 0 || newIndex > ships.Length-1)
			return;

		if(newIndex == shipIndex)
		{
			iTween.MoveTo(target.gameObject, iTween.Hash(
																"islocal", true,
																"x", -ships[shipIndex].transform.localPosition.x,
																"time", 0.1f,
																"easetype", iTween.EaseType.easeOutQuad
																 ));
		}
		else
		{
			// The ship being scrolled away from loses its newGet flag before shipIndex changes.
			if(ships[shipIndex].shipData.newGet)
				ships[shipIndex].shipData.newGet = false;
				
			shipIndex = newIndex;
			iTween.MoveTo(target.gameObject, iTween.Hash(
																"islocal", true,
																"x", -ships[shipIndex].transform.localPosition.x,
																"time", 0.1f,
																"easetype", iTween.EaseType.easeOutQuad,
																"oncompletetarget", gameObject,
																"oncomplete", "SelectShip"
																 ));

			am.PlaySound(am.menuPush);
		}
	}

	/// <summary>
	/// For any ship id other than 100005, a coin price above 0 asks for confirmation in coins,
	/// otherwise a fish price above 0 asks in fish, otherwise the ship is bought at once. Id 100005
	/// is always bought without a prompt, because the final else pairs with the id check.
	/// </summary>
	void ShowBuyShip()
	{
		int price = ships[shipIndex].shipData.coins;
		int fish = ships[shipIndex].shipData.fish;

		if(ships[shipIndex].shipData.id != 100005)
			if(price > 0)
			MessageManager.Instance().AddMessage(Language.Get("BUY", "Menu"), string.Format(Language.Get("BuyShipTip", "Tip"), price.ToString(), Language.Get("COINS", "Menu")), BuyShip);
		     else if(fish > 0)
			MessageManager.Instance().AddMessage(Language.Get("BUY", "Menu"), string.Format(Language.Get("BuyShipTip", "Tip"), fish.ToString(), Language.Get("fish", "Menu")), BuyShip);
		     else
			BuyShip();
		else
			BuyShip();
	}

	/// <summary>
	/// Refreshes every ship after buying and notifies changedFunc, but does not call UpdateText
	/// itself.
	/// </summary>
	void BuyShip()
	{
		ships[shipIndex].Buy();
		RefreshShips();
		if(changedFunc != null)
			((Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(changedFunc, typeof(Boo.Lang.ICallable))).Call(new object[]{shipIndex});
	}
	
	void BuyShip6()
	{
		ShopManager.Instance().BuyShip();
	}
	
	void ShowUnlockShip4Now()
	{
		
		// The amount shown is the fixed text "25", not read from shipData; confirming calls
		// UnlockShipNow.
		MessageManager.Instance().AddMessage(Language.Get("BUY", "Menu"), string.Format(Language.Get("BuyShipTip", "Tip"), "25", Language.Get("fish", "Menu")), UnlockShipNow);
	}
	
	void ShowUnlockShip3Now()
	{
		// Same as the method above, but with the fixed amount "40".
		MessageManager.Instance().AddMessage(Language.Get("BUY", "Menu"), string.Format(Language.Get("BuyShipTip", "Tip"), "40", Language.Get("fish", "Menu")), UnlockShipNow);
		
	}
	
	void UnlockShipNow()
	{
		ships[shipIndex].PayToUnlock();
	}
	
	#region FreeUpgrade about
	
	/// <summary>
	/// Asks for confirmation first; only on confirm does PlayVideoToUpgrade start the video.
	/// </summary>
	public virtual void FreeUpgradeWithVideo()
	{
		MessageManager.Instance ().AddMessage (Language.Get ("Message", "Menu"), Language.Get ("VideoAdAskUpgrade", "Tip"),PlayVideoToUpgrade);
	}
	
	public virtual void PlayVideoToUpgrade()
	{
		// Of the four callbacks, the second shows a success message that upgrades on OK, and the
		// fourth re-evaluates the free button exactly as UpdateText does.
		WatchVideoManager.Instance ().Play (() => {
		}, () => {
			MessageManager.Instance ().AddOKMessage (Language.Get ("Message", "Menu"), Language.Get ("VideoAdShipUpgradeSuccess", "Tip"), () => {
				// shipIndex is read when OK is pressed, not when the video starts, so scrolling in
				// between upgrades whichever ship is centered then.
				ships[shipIndex].FreeUpgrade();
			});
		}, () => {
			
		}, () => {
			if (!CanShowFreeButton())
				HideFreeButton();
			else{
				if(WatchVideoManager.Instance().GetFreeButtonStatus(Placement.shipUpgrade) == FreeButtonStatus.show)
					ShowFreeButton();
				else if(WatchVideoManager.Instance().GetFreeButtonStatus(Placement.shipUpgrade) == FreeButtonStatus.gray)
					GrayFreeButton();
				else
					HideFreeButton();
			}
		},Placement.shipUpgrade);
	}

	public virtual void ShowFreeButton()
	{
		Database database = Database.Instance ();
		freeUpgradeBtn.gameObject.SetActive (true);
		freeUpgradeBtn.releaseFunc = FreeUpgradeWithVideo;
		// The blue border comes from Database and pairs with the action that plays a video.
		freeUpgradeBtn.GetComponent<exSpriteBorder> ().SetBorder (database.blueBorder.guiBorder, database.blueBorder.atlas, database.blueBorder.index);
	}

	public virtual void HideFreeButton(){
		freeUpgradeBtn.gameObject.SetActive (false);
	}

	public virtual void GrayFreeButton()
	{
		Database database = Database.Instance ();
		freeUpgradeBtn.gameObject.SetActive (true);
		// The gray button only shows the no-video message instead of offering an upgrade.
		freeUpgradeBtn.releaseFunc = NoVideo;
		freeUpgradeBtn.GetComponent<exSpriteBorder> ().SetBorder (database.grayBorder.guiBorder, database.grayBorder.atlas, database.grayBorder.index);
	}

	public virtual void NoVideo()
	{
		MessageManager.Instance ().AddMessage (Language.Get ("Message", "Menu"), Language.Get ("VideoAdNoVideo", "Tip"));
	}

	/// <summary>
	/// The level-up cost must be in one currency only and within the video reward. For example, 300
	/// coins, 0 fish and videoGoldValue 500 passes, while 300 coins plus 5 fish fails both tests.
	/// The ship must also be bought and below max level, and the UpgradeShip tutorial entry must
	/// not be 1.
	/// </summary>
	public virtual bool CanShowFreeButton(){
		int goldCost = ships [shipIndex].shipData.GetLevelupCost ().coins;
		int fishCost = ships [shipIndex].shipData.GetLevelupCost ().fish;
		bool canShow = goldCost <= WatchVideoManager.Instance().videoGoldValue && goldCost > 0 && fishCost ==0;
		if (!canShow)
			canShow = fishCost <= WatchVideoManager.Instance().videoFishValue && fishCost > 0 && goldCost == 0;
					
		if (canShow) {
			if (ships[shipIndex].shipData.itemState != ItemState.Bought)
				canShow = false;
			else if (ships [shipIndex].shipData.GetLevel () >= ships [shipIndex].shipData.GetMaxLevel ())
				canShow = false;
			else if (Database.Instance ().tutorials [(int)TutorialStage.UpgradeShip] == 1)
				canShow = false;
		}
		
		 
		return canShow;
	}

	public virtual bool CanUseFreeButton(){
					
		return false;
	}
	
	#endregion
}
