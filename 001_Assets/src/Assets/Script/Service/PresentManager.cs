/*
 * Tracks which of seven gift packs the player has claimed, keeps that record as a bitmask in the
 * player's saved data, and grants each pack's rewards. GetPresent sends index 0 straight to
 * PresentGot and every other index to the shop's special-pack purchase. PresentGot grants contents
 * only on first claim, sets the flag, saves the mask and refreshes the present menus. The count
 * and lookup methods reload the mask on each call, but PresentGot reads presentGot directly, so
 * LoadPresentInfo must have run first. Cat packs pick three cats and hand them one at a time to
 * the slot panel through ShowCatSlot.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PresentManager : MonoBehaviour {
	
	[System.NonSerialized]
	private static PresentManager instance;
	
	public string[] presentText;
	
	public bool PopUpAtStart = false;
	public bool PopUpInLevel = false;
	public bool ShowInResult = false;
	
	/// <summary>
	/// Start of the one-hour offer window. It stays DateTime.MinValue until Start loads it or
	/// InitPresent sets it, so CheckPresent returns false before then.
	/// </summary>
	public System.DateTime presentStartTime;
	
    [HideInInspector]
	public int MAX_PRESENT_NUM;
	
    [HideInInspector]
	public int FREE_PRESENT_INDEX;
    
    [HideInInspector]
	public int NEWBIE_PRESENT_INDEX;
    
    [HideInInspector]
	public int CAT_PRESENT_INDEX;
    
    [HideInInspector]
	public int SHIP_PRESENT_INDEX;
	
    [HideInInspector]
	public int DEFAULT_CAT_LEVEL;
	
	/// <summary>
	/// Null until LoadPresentInfo builds it from the saved mask.
	/// </summary>
	private bool[] presentGot = null;
	
	/// <summary>
	/// Filled by GetThreeRandomCats and read in order by ShowCatSlot; catSlotIndex is the next
	/// entry to show.
	/// </summary>
	private List<CatSlotInfo> catSlotInfoList;
	private int catSlotIndex;
	
	/// <summary>
	/// Looks up the first PresentManager in the scene on first use and caches it. The result stays
	/// null while no such object exists.
	/// </summary>
	public static PresentManager Instance(){
		if(instance == null){
			instance = FindObjectOfType(typeof(PresentManager)) as PresentManager;
		}
		return instance;
	}
	
	// Use this for initialization
	public virtual void Start () {
		MAX_PRESENT_NUM = 7;
		FREE_PRESENT_INDEX = 0;
		NEWBIE_PRESENT_INDEX = 1;
		CAT_PRESENT_INDEX = 2;
		SHIP_PRESENT_INDEX = 4;
		DEFAULT_CAT_LEVEL = 0;

		// GetString returns an empty string when the key is missing, so parsing is skipped. A
		// failed parse leaves the time at MinValue.
		string presentStartTimeStr = PlayerPrefs.GetString("PresentStartTime");
		if(presentStartTimeStr != string.Empty)
		System.DateTime.TryParse(presentStartTimeStr, out presentStartTime);
	}

	// Update is called once per frame
	public virtual void Update () {
	
	}
	
	/// <summary>
	/// Rebuilds the flags from the database, then counts the set ones. For example, a mask of 5
	/// (binary 101) marks presents 0 and 2, so this returns 2.
	/// </summary>
	public virtual int GetPresentGotNum(){
		bool got = true;
		int result = 0;
		int i = 0;
		
		LoadPresentInfo();
		
		for(i=0; i<MAX_PRESENT_NUM; i++)
		if(presentGot[i]==got)
        result++;
		
		return result;
	}
	
	public virtual int GetPresentNotGotNum(){
		int result = 0;
		int i = 0;
		
		LoadPresentInfo();
		
		for(i=0; i<MAX_PRESENT_NUM; i++)
		if(!presentGot[i])
		result++;
		
		return result;
	}
	
	public virtual bool GetPresentGot(PresentType _type){
		LoadPresentInfo();
		
		// Clamping maps out-of-range enum values onto 0..6, so a value of 9 reads slot 6 instead
		// of throwing.
		int index = Mathf.Clamp((int)_type, 0, MAX_PRESENT_NUM-1);
		
		return presentGot[index];
	}
	
	public virtual bool GetShipPresentGot(){
		return GetPresentGot((PresentType)SHIP_PRESENT_INDEX);
	}
	
	public virtual bool GetCatPresentGot(){
		return GetPresentGot((PresentType)CAT_PRESENT_INDEX);
	}
	
	/// <summary>
	/// The clamped index is passed to the shop, so an out-of-range type buys pack 6.
	/// </summary>
	public virtual void GetPresent(PresentType _type){
		int index = Mathf.Clamp((int)_type, 0, MAX_PRESENT_NUM-1);
		
		//可免费领取
		if(index == 0){
			PresentGot(PresentType.Free);
		}
		//其他都要收费
		else{
			ShopManager.Instance().BuySpecialPack(index);
		}
	}
	
	public virtual void PresentGot(PresentType _type){
		
		MenuSystem mSys = MenuSystem.Instance();
		int index = Mathf.Clamp((int)_type,0,MAX_PRESENT_NUM-1);
        ItemManager itemManager = ItemManager.Instance();
		Database db = Database.Instance();

		DebugMgr.Log("index: " + index);
		DebugMgr.Log("presentGot[index]: " + presentGot[index]);


		// The sound and the pack contents run only while the flag is unset. A repeat call still
		// reaches the tutorial check, the save and the menu refresh below.
		if(presentGot[index] != true){
			AudioManager.Instance().PlaySound(AudioManager.Instance().upgradeClip);
			
			switch(index){
			
			//================
			//the free pack
			case 0:
					itemManager.AddItemToBag(db.GetItemData("ITEM_1").item,5);
					itemManager.AddItemToBag(db.GetItemData("ITEM_0").item,5);

					ShowPresentContent((PresentType)index);
				break;
				
			//================
			//the newbie pack
			case 1:
					db.AddFish(50);
					db.AddCoins(50000);
					
					itemManager.AddItemToBag(db.GetItemData("ITEM_2").item,2);
					itemManager.AddItemToBag(db.GetItemData("ITEM_3").item,2);
					itemManager.AddItemToBag(db.GetItemData("ITEM_0").item,5);
					
					ShowPresentContent((PresentType)index);
				break;
				
			//================
			//the cat pack
			case 2:
					DebugMgr.Log("case 2: GetThreeRandomCats");
					
					GetThreeRandomCats();
					// The cat message is deferred until the slot panel hides, so it appears after
					// the three-cat reveal and not on top of it.
					mSys.slotPanel.afterHideMenuFunc = ShowPresentContentFunc((PresentType)index);
				break;
				
			//================
			//the starter pack
			case 3:
					GetThreeRandomCats();
					mSys.slotPanel.afterHideMenuFunc = ShowPresentContentFunc((PresentType)index);
					
					//==========
					
					db.AddFish(200);
					db.AddCoins(10000);
					
					itemManager.AddItemToBag(db.GetItemData("ITEM_1").item,15);
					
				break;
				
			//================
			//the ship pack
			case 4:
					db.ShipUnlock(100001);
					
					db.AddFish(300);
					
					itemManager.AddItemToBag(db.GetItemData("ITEM_1").item,30);
					itemManager.AddItemToBag(db.GetItemData("ITEM_0").item,10);
					
					ShowPresentContent((PresentType)index);
				break;
				
			//================
			//the starter pack plus
			case 5:
					db.AddFish(500);
					
					itemManager.AddItemToBag(db.GetItemData("ITEM_1").item,10);
					itemManager.AddItemToBag(db.GetItemData("ITEM_0").item,10);
					
					ShowPresentContent((PresentType)index);
				break;
				
			//================
			//the fish pack
			case 6:
					// The fish pack shows its own purchase message and swaps the first fish shop
					// button for its grey version, instead of calling ShowPresentContent.
					db.AddFish(12);
					
					AudioManager.Instance().PlaySound( AudioManager.Instance().upgradeClip );
					string tipStr1 = Language.Get("BuySucessTip","Tip");
					string itemName1 = Language.Get("fish","Menu");
					MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),string.Format(tipStr1, "12", itemName1));
					
					MenuSystem.Instance().fishPanel.shopItemBtns[0].gameObject.SetActive(false);
					MenuSystem.Instance().fishPanel.greyBtn.gameObject.SetActive(true);
				break;
			}
			
			// Set only after the contents are granted. It reaches the database through
			// SavePresentInfo below.
			presentGot[index] = true;
		}
		
		// Claiming the free pack during the GetGift tutorial stage advances the tutorial and
		// points the present menu at the newbie pack. This runs even when the pack was already
		// claimed.
		if(index == 0 && TutorialManager.Instance().InTutorial(TutorialStage.GetGift)){
            Stats.Analytics.LogEvent("GetFreePresentInTutorial");

			TutorialManager.Instance().curTutorial.NextStage();
			mSys.presentMenu.SetIndex(NEWBIE_PRESENT_INDEX);
		}
		
		SavePresentInfo();
		mSys.presentMenu.RefreshMenu();
		mSys.singlePresentMenu.AfterGetPresent();
    }
	
	/// <summary>
	/// Encodes flag i as 2^i. For example, flags 0, 1 and 4 give 1 + 2 + 16 = 19, which replaces
	/// presentInfo before the database is saved.
	/// </summary>
	public virtual void SavePresentInfo(){
		bool got = true;
		Database db = Database.Instance();
		int result = 0;
		int i = 0;
		
		for(i=0; i<MAX_PRESENT_NUM; i++)
		if(presentGot[i]==got)
		result+=(int)Mathf.Pow(2, (float)i);
		
		db.player.presentInfo = result;
		
		db.Save();
	}
					  
	/// <summary>
	/// Rebuilds a fresh array on every call, dropping any unsaved flag changes, and decodes from
	/// the highest bit down.
	/// </summary>
	public virtual void LoadPresentInfo(){
        Database db = Database.Instance();
		int rawNum = 0;
		int i;
		
		presentGot = new bool[MAX_PRESENT_NUM];
		rawNum = db.player.presentInfo;
		
		// Tracing 19: i=4 takes 16 and leaves 3, i=1 takes 2 and leaves 1, and i=0 takes 1. Flags
		// 4, 1 and 0 are set. A saved value of 128 or more sets every flag.
		for(i=MAX_PRESENT_NUM-1; i>=0; i--)
		if(rawNum >= Mathf.Pow(2, (float)i)){
			rawNum -= (int)Mathf.Pow(2, (float)i);
			presentGot[i] = true;
		}
	}
	
	public virtual void InitPresent(){
		// Stored with the current culture's ToString format, and Start reads it back with
		// DateTime.TryParse.
		presentStartTime = System.DateTime.Now;
		PlayerPrefs.SetString("PresentStartTime", presentStartTime.ToString());
	}
	
	/// <summary>
	/// True while 60 minutes or less have passed since the start time. For example, 59.5 minutes
	/// gives true and 61 minutes gives false.
	/// </summary>
	public virtual bool CheckPresent(){
		//60 minutes
		return (GetPresentTime().TotalMinutes > 60) ? false : true;
	}
	
	public virtual System.TimeSpan GetPresentTime(){
        return (System.DateTime.Now - presentStartTime);
	}
	
	public virtual System.TimeSpan GetPresentTimeLeft(){
		System.TimeSpan timeChecker = new System.TimeSpan(1,0,0); //1hour
		System.TimeSpan currentTime = System.DateTime.Now - presentStartTime;
		// Goes negative once the hour has passed. For example, 70 minutes elapsed gives minus 10
		// minutes.
		return timeChecker - currentTime;
	}

	//================================================
	//沒擁有貓咪裡隨機取出三隻
	//沒有三隻 就補等級0
	private void GetThreeRandomCats(){
		DebugMgr.Log("GetThreeRandomCats");
		
		// Rebuilds the reveal list and resets the reveal position, so an earlier pack's entries
		// are discarded.
		MenuSystem mSys = MenuSystem.Instance();
		
		WeaponManager wpMgr = WeaponManager.Instance();
		List<int> notGotCatIndex = new List<int>();
		int tempIndex;
        WeaponType catType;

		catSlotInfoList = new List<CatSlotInfo>();
		catSlotIndex = 0;
		
		// Checks only weapon types 0 through 14 and collects those not yet bought.
		for(int i=0; i<15; i++){
			if(wpMgr.GetState((WeaponType)i) != ItemState.Bought){
				notGotCatIndex.Add(i);
			}
		}
		
		for(int i=0; i<3; i++){
			//操過     隨機給獎
			if(notGotCatIndex.Count == 0){
				tempIndex = Random.Range(0,wpMgr.weapons.Length);
				catType = wpMgr.weapons[tempIndex].type;
				
				for(int j=0; j<7; j++){
					ItemManager.Instance().AddItemToBag(
						ItemManager.Instance().GetItemInfoFromCatType(catType)
					);
				}
				
				catSlotInfoList.Add( new CatSlotInfo(catType,true) );
			}
			//尚未操過 沒擁有的補0級
			else{
				// Draws an unowned cat, unlocks it at DEFAULT_CAT_LEVEL and flags it as new.
				// Removing it from the list prevents repeats, so with one unowned cat the first
				// draw gets it and the other two fall into the branch above.
				tempIndex = Random.Range(0,notGotCatIndex.Count);
				catType = (WeaponType)notGotCatIndex[tempIndex];
				
				catSlotInfoList.Add( new CatSlotInfo(catType,WeaponManager.Instance().GetState(catType) == ItemState.Bought) );
				
				WeaponManager.Instance().weapons[(int)catType].SetLevel(DEFAULT_CAT_LEVEL);
				WeaponManager.Instance().weapons[(int)catType].itemState = ItemState.Bought;
				WeaponManager.Instance().weapons[(int)catType].newGet = 1;
				
				MenuSystem.Instance().catsMenu.SetCat(catType);
				
				notGotCatIndex.RemoveAt(tempIndex);
			}
		}
		
		// Saves once, after all three grants.
		Database.Instance().Save();
		
		//================================================
		// tenGacha
		
		mSys.slotPanel.isTenGacha = true;
		// The slot panel reveals three cats and calls ShowCatSlot for each next one. The first is
		// shown right away.
		mSys.slotPanel.times = 3;
		mSys.slotPanel.showNewItemFunc = ShowCatSlot;
		
		ShowCatSlot();
		
	}
	
	//================================================
	// ten gacha
	// 逐一顯示貓咪
	
	public virtual void ShowCatSlot(){
		DebugMgr.Log ("ShowCatSlot");

		MenuSystem mSys = MenuSystem.Instance();
		// Reads the current entry and then advances. A call after all three entries are shown
		// indexes past the list and throws.
		CatSlotInfo catSlot = catSlotInfoList [catSlotIndex];
		mSys.slotPanel.ShowNewCat(catSlot.weaponType,catSlot.isOwned);
		
		catSlotIndex ++;
	}
	//================================================
	
	private void ShowPresentContent(PresentType _type){
		int index = (int)_type;
		
		// Only the cat pack type produces a message; every other type shows nothing here.
		if(_type==PresentType.Cat){
			string title = Language.Get("Congratulations","Menu");
			string message = Language.Get("YouHaveGot","Tip") + "\n" + Language.Get("Present_Cat_Description","Menu");
			MessageManager.Instance().AddMessage(title,message);

		}
	}
	
	
	private System.Action ShowPresentContentFunc(PresentType _type){
		// Copies the type into a local so the returned delegate can show the message later, when
		// the slot panel runs it.
		int index = (int)_type;
		
		return delegate{
			ShowPresentContent((PresentType)index);
		};
	}
}
