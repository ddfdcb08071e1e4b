/*
 * Runs the cat slot (gacha) menu, which offers three paid draws and a video-funded free draw. A
 * normal draw costs coins, an advance draw costs fish, and a crazy draw costs ten times the
 * advance fish price for eleven draws. Each draw sets slotType, starts the matching slot machine
 * animation, then calls GetCat. GetCat rolls the rewards, grants them at once, and queues one
 * SlotInfo per reward in slotInfos. slotPanel then calls ShowGetCat through showNewItemFunc, and
 * each call displays and removes the front entry. UpdateAdvanceSlot must run before any purchase,
 * because it sets the advanceFish and normalCoins prices that the payment checks read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CatSlotMenu : GameMenu
{
	public CustomButton backBtn;
	public CustomButton normalSlotBtn;
	public CustomButton advanceSlotBtn;
	public CustomButton crazySlotBtn;

	public CustomButton freeBtn;
	public CustomButton freeSlotBtn;

	/// <summary>
	/// Current prices. Both are zero until UpdateAdvanceSlot copies in NORMAL_SLOT_COIN and
	/// ADVANCE_SLOT_FISH, which ShowMenu does before the menu appears.
	/// </summary>
	private int normalCoins;
	private int advanceFish;
	
	public exSpriteFont tNormalFish;
	public exSpriteFont tAdvanceFish;
	public exSpriteFont tCrazyFish;
	public exSprite uiFish;

	public exSpriteFont tNormalTimeCount;
	public exSpriteFont tCrazyTextForSMS;

	private List<Weapon> slotWeapons;
	private AudioManager am;

	public SlotPanel slotPanel;
	/// <summary>
	/// Set to 1 when a draw starts and back to 0 at the top of GetCat. SlideToCatsMenu reads it to
	/// decide whether the back button may leave the menu.
	/// </summary>
	private int stage;
	public CatSlotMachine slotMachine;
	public CatSlotMachineChina slotMachineChina;
	public GameObject normalBtnInfo;
	public exSpriteFont normalFreeText;

	/// <summary>
	/// Selects the reward table in GetCat: 0 is normal, 1 is advance and 2 is crazy. The same
	/// number is passed to SlotCat on either machine.
	/// </summary>
	public int slotType;

	public GameObject advanceFX;
	public exSpriteFont textFree;

	[Serializable]
	public enum SlotItemType
	{
		Cat,
		Ship,
		Fish,
		Item,
		Coin,
	}

	/// <summary>
	/// One queued reward. For cats, showText is true when the cat was already owned and was turned
	/// into items. For items, num is the number of copies granted.
	/// </summary>
	[Serializable]
	public class SlotInfo
	{
		public string itemID;
		public int num;
		public bool showText;
		public SlotItemType type;

		public SlotInfo()
		{
			itemID = String.Empty;
			num = 0;
			showText = false;
			type = SlotItemType.Item;
		}

		public SlotInfo(string _itemID, int _num, bool _showText, SlotItemType _type)
		{
			itemID = _itemID;
			num = _num;
			showText = _showText;
			type = _type;
		}
	}

	/// <summary>
	/// Level given to a newly unlocked cat through SetLevel. Every draw entry point sets it to 0
	/// before GetCat runs.
	/// </summary>
	private int catLevel = 0;

	private Database data;
	/// <summary>
	/// When true, the next normal draw is free. The free path writes a timestamp and clears this
	/// flag.
	/// </summary>
	private bool canFreeNormalSlot;

	private List<SlotInfo> slotInfos;

	private int ADVANCE_SLOT_FISH = 6;
	private int NORMAL_SLOT_COIN = 4000;
	private int CRAZY_SLOT_FISH = 240;
	
	/// <summary>
	/// Caches the audio manager in Awake, so the insufficient-funds paths can play the error clip.
	/// </summary>
	public override void Awake()
	{		
		am = AudioManager.Instance();		
	}
	
	public override void Start () 
	{	
		crazySlotBtn.gameObject.SetActive(true);
		tCrazyTextForSMS.gameObject.SetActive(false);
		tCrazyFish.gameObject.SetActive(true);
		// Shows the crazy price before any refresh: 6 fish × 10 gives "x60".
		tCrazyFish.text = string.Format("x{0}", (ADVANCE_SLOT_FISH * 10).ToString());
		freeSlotBtn.gameObject.SetActive(false);
		freeSlotBtn.releaseFunc = FreeSlot;
		// Three-way free button state, repeated in ShowMenu and in the video callback. It is
		// hidden when the SlotCat tutorial flag equals 1, shown with a blue border when a video is
		// available, and gray otherwise.
		if(Database.Instance().tutorials[(int)TutorialStage.SlotCat] == 1)
		{
			HideFreeButton();
		}
		else
		{
			if(WatchVideoManager.Instance().GetFreeButtonStatus(Placement.catSlot) == FreeButtonStatus.show)
			{
				ShowFreeButton();
			}
			else
			{
				GrayFreeButton();
			}
		}
		normalSlotBtn.releaseFunc = NormalSlot;
		advanceSlotBtn.releaseFunc = AdvanceSlot;
		crazySlotBtn.releaseFunc = CrazySlot;		
		
		slotWeapons = new List<Weapon>();
		
		freeBtn.releaseFunc = OfferwallManager.Instance().ShowOfferwall;
	}
	
	public override void Update () 
	{
	}
	
	public override void ShowMenu()
	{
		// Refreshes prices and labels before the menu appears, so the first purchase compares
		// against real prices and not zero.
		UpdateAdvanceSlot();
		
		base.ShowMenu();
		
		// Replaces any earlier back handler, so the back button only routes to SlideToCatsMenu
		// while this menu is open.
		InputManager.Instance().ClearBackFunction();
		InputManager.Instance().AddBackFunction(SlideToCatsMenu);

		// Chinese language shows the alternate machine. Each draw method makes the same choice
		// when it calls SlotCat.
		if(Language.CurrentLanguage() == LanguageCode.ZH)
		{
			slotMachine.gameObject.SetActive(false);
			slotMachineChina.gameObject.SetActive(true);
		}
		else
		{
			slotMachine.gameObject.SetActive(true);
			slotMachineChina.gameObject.SetActive(false);
		}
		
		freeSlotBtn.releaseFunc = FreeSlot;
		if(Database.Instance().tutorials[(int)TutorialStage.SlotCat] == 1)
		{
			HideFreeButton();
		}
		else
		{
			if(WatchVideoManager.Instance().GetFreeButtonStatus(Placement.catSlot) == FreeButtonStatus.show)
			{
				ShowFreeButton();
			}
			else
			{
				GrayFreeButton();
			}
		}
	}

	/// <summary>
	/// Asks the player to confirm and hands off to RequestCrazySlot. The fish check and payment
	/// happen only after confirmation.
	/// </summary>
	public virtual void CrazySlot()
	{
		WeaponManager wm = WeaponManager.Instance();
		int catCount = wm.GetCatCount();
		int leftSlotCount = wm.weapons.Length - catCount;
		
		string coinString = Language.Get("CrazySlotTip1", "Tip");
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), coinString, RequestCrazySlot);
	}

	public virtual void FreeSlot()
	{
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("VideoAdAskSlot", "Tip"), PlayVideoToNormalSlot);
	}

	/// <summary>
	/// The second callback shows a success message whose OK button calls ConfirmNormalSlot
	/// directly, so the coin check in UseCoinsToNormalSlot is skipped. The fourth callback
	/// recomputes the free button state.
	/// </summary>
	public virtual void PlayVideoToNormalSlot()
	{
		WatchVideoManager.Instance().Play(
			()=>{},
			()=>MessageManager.Instance().AddOKMessage(Language.Get("Message", "Menu"), Language.Get("VideoAdSlotSuccess", "Tip"), ()=>ConfirmNormalSlot()),
			()=>{},
			()=>
			{
				if(Database.Instance().tutorials[(int)TutorialStage.SlotCat] == 1)
				{
					HideFreeButton();
				}
				else
				{
					if(WatchVideoManager.Instance().GetFreeButtonStatus(Placement.catSlot) == FreeButtonStatus.show)
					{
						ShowFreeButton();
					}
					else
					{
						GrayFreeButton();
					}
				}
			},
			Placement.catSlot
		);
	}

	/// <summary>
	/// Blue state: the button is clickable and reassigns FreeSlot, because GrayFreeButton may have
	/// replaced the handler with NoVideo.
	/// </summary>
	public virtual void ShowFreeButton()
	{
		Database data = Database.Instance();
		freeSlotBtn.gameObject.SetActive(true);
		freeSlotBtn.releaseFunc = FreeSlot;
		freeSlotBtn.GetComponent<exSpriteBorder>().SetBorder(data.blueBorder.guiBorder,
																data.blueBorder.atlas,
																data.blueBorder.index);
	}

	public virtual void HideFreeButton()
	{
		freeSlotBtn.gameObject.SetActive(false);
	}

	/// <summary>
	/// Gray state: the button stays visible, but a press only reports that no video is available.
	/// </summary>
	public virtual void GrayFreeButton()
	{
		Database data = Database.Instance();
		freeSlotBtn.gameObject.SetActive(true);
		freeSlotBtn.releaseFunc = NoVideo;
		freeSlotBtn.GetComponent<exSpriteBorder>().SetBorder(data.grayBorder.guiBorder,
																data.grayBorder.atlas,
																data.grayBorder.index);
	}

	public virtual void NoVideo()
	{
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("VideoAdNoVideo", "Tip"));
	}

	/// <summary>
	/// The crazy price is advanceFish × 10, so with the current prices the player needs at least 60
	/// fish. If fish is short, the message's accept action opens the fish panel and no draw
	/// happens.
	/// </summary>
	public virtual void RequestCrazySlot()
	{
		if (Database.Instance().player.GetFish() < advanceFish * 10)
		{
			am.PlaySound(am.errorClip);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"), MenuSystem.Instance().fishPanel.ShowMenu);
			MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		}
		else
		{
			Database.Instance().AddFish(-advanceFish * 10);
			Stats.Analytics.LogEventCount("SpendFish", advanceFish * 10, "Item", "SlotCrazy");
			catLevel = 0;
			PerformCrazySlot();
		}
	}
	
	public virtual void BuyCrazySlotCat()
	{
		catLevel = 0;
		ShopManager.Instance().CrazySlotCat();
	}

	/// <summary>
	/// Paid path: confirms with the coin price formatted into the tip. Free path: skips the dialog
	/// and goes straight to the draw.
	/// </summary>
	public virtual void NormalSlot()
	{
		if(!canFreeNormalSlot)
		{
			string coinString = String.Format(Language.Get("NormalSlotTipCoin1", "Tip"), normalCoins);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), coinString, UseCoinsToNormalSlot);
		}
		else
		{
			UseCoinsToNormalSlot();
		}

		catLevel = 0;	
	}
	
	/// <summary>
	/// During the SlotCat tutorial the confirmation dialog is skipped. ConfirmAdcanceSlot then also
	/// skips payment.
	/// </summary>
	public virtual void AdvanceSlot()
	{
		WeaponManager wm = WeaponManager.Instance();
		int catCount = wm.GetCatCount();
		int leftSlotCount = wm.weapons.Length - catCount;

		if(TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
		{
			ConfirmAdcanceSlot();
		}
		else
		{
		string fishString = String.Format(Language.Get("AdvanceSlotTipFish1", "Tip"), (advanceFish));
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), fishString, ConfirmAdcanceSlot);
		}
		catLevel = 0;
	}

	/// <summary>
	/// Every branch of the cascade below assigns ADVANCE_SLOT_FISH, so the advance price is 6 and
	/// the crazy label reads "x60". The advance and crazy labels are rewritten only when the cat
	/// count is not 3; the normal coin label is always rewritten.
	/// </summary>
	public virtual void UpdateAdvanceSlot()
	{
		WeaponManager wm = WeaponManager.Instance();
		int catCount = wm.GetCatCount();
		int leftSlotCount = wm.weapons.Length - catCount;

		advanceFish = ADVANCE_SLOT_FISH;
		normalCoins = NORMAL_SLOT_COIN;

		// In the tutorial the fish price label and icon are swapped for the free label, matching
		// the free advance draw.
		if(TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
		{
			textFree.gameObject.SetActive(true);
			tAdvanceFish.gameObject.SetActive(false);
			uiFish.gameObject.SetActive(false);
		}
		else
		{
			textFree.gameObject.SetActive(false);
			tAdvanceFish.gameObject.SetActive(true);
			uiFish.gameObject.SetActive(true);
		}

		// With no empty weapon slots left, the FX and the advance button are switched on.
		if(catCount == 3)
		{
			advanceFish = ADVANCE_SLOT_FISH;
		}
		else
		{
			if(leftSlotCount == 0)
			{
				advanceFish = ADVANCE_SLOT_FISH;
				advanceFX.SetActive(true);
				advanceSlotBtn.gameObject.SetActive(true);
			}
			else
			{
				if(leftSlotCount > 3)
				{
					advanceFish = ADVANCE_SLOT_FISH;
				}
				else
				{
					advanceFish = ADVANCE_SLOT_FISH;
				}
				advanceFX.SetActive(true);
			}
			
			tAdvanceFish.text = string.Format("x{0}", advanceFish.ToString());
			tCrazyFish.text = string.Format("x{0}", (advanceFish * 10).ToString());
		}

		tNormalFish.text = string.Format("x{0}", normalCoins.ToString());
	}
	
	/// <summary>
	/// Paid path: if coins are short, shows a message linked to the coin panel and returns without
	/// drawing. Otherwise it deducts the coins and logs the spend.
	/// </summary>
	public virtual void UseCoinsToNormalSlot()
	{
		if(!canFreeNormalSlot)
		{
			if (Database.Instance().player.GetCoins() < normalCoins)
			{
				am.PlaySound(am.errorClip);
				MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient coins.", "Menu"), MenuSystem.Instance().coinPanel.ShowMenu);
				MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
				return;
			}
			else
			{
				Database.Instance().AddCoins(-normalCoins);
				Stats.Analytics.LogEventCount("SpendCoins", normalCoins, "Item", "SlotNormal");
			}
		}
		else
		{
			// Free path: stores the UTC time under "SignT" as comma-separated year, month, day,
			// hour and minute, with no zero padding. It then restores the normal price info and
			// clears the flag so the next draw is paid.
			DateTime dt = DateTime.UtcNow;
			PlayerPrefs.SetString("SignT", dt.Year + "," + dt.Month + "," + dt.Day + "," + dt.Hour + "," +dt.Minute);
			PlayerPrefs.Save();

			normalBtnInfo.SetActive(true);
			normalFreeText.gameObject.SetActive(false);
			canFreeNormalSlot = false;
		}

		ConfirmNormalSlot();
	}
	
	/// <summary>
	/// Fills slotWeapons with every weapon, then runs reward table 0.
	/// </summary>
	public virtual void ConfirmNormalSlot()
	{
		WeaponManager wm = WeaponManager.Instance();
		
		slotWeapons.Clear();
		
		for (int i = 0; i < wm.weapons.Length; i ++)
		{
			slotWeapons.Add(wm.weapons[i]);
		}
		if(Language.CurrentLanguage() == LanguageCode.ZH)
		{
			slotMachineChina.SlotCat(0);
		}
		else
		{
			slotMachine.SlotCat(0);
		}
		slotType = 0;
		
		stage = 1;
		
		GetCat();
	}
	
	/// <summary>
	/// Recomputes prices first, then builds the slotWeapons candidate list and runs reward table 1.
	/// </summary>
	public virtual void PerformAdvanceSlot()
	{
		UpdateAdvanceSlot();

		WeaponManager wm = WeaponManager.Instance();
		int catCount = wm.GetCatCount();
		
		slotWeapons.Clear();
		
		int leftSlotCount = 0;
		// When exactly three cats are owned, the candidates are the fixed weapon indices 0, 2, 7
		// and 8. Otherwise the candidates are all weapons not in the Bought state.
		if(catCount == 3)
		{
			slotWeapons.Add(wm.weapons[0]);
			slotWeapons.Add(wm.weapons[2]);
			slotWeapons.Add(wm.weapons[7]);
			slotWeapons.Add(wm.weapons[8]);
		}
		else
		{
			for (int i = 0; i < wm.weapons.Length; i ++)
			{
				if (wm.weapons[i].itemState != ItemState.Bought)
					slotWeapons.Add(wm.weapons[i]);
			}
		}
		
		if(Language.CurrentLanguage() == LanguageCode.ZH)
		{
			slotMachineChina.SlotCat(1);
		}
		else
		{
			slotMachine.SlotCat(1);
		}
		slotType = 1;
		
		stage = 1;
		
		// Advances the tutorial and saves it as finished before GetCat rolls.
		if(TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
		{
			TutorialManager.Instance().curTutorial.NextStage();
			TutorialManager.Instance().curTutorial.SaveFinish();
		}

		GetCat();
	}

	/// <summary>
	/// Fish are deducted only outside the tutorial. Short fish show a message linked to the fish
	/// panel and return before PerformAdvanceSlot.
	/// </summary>
	public virtual void ConfirmAdcanceSlot()
	{
		if(!TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
		{
			if (Database.Instance().player.GetFish() < advanceFish)
			{
				am.PlaySound(am.errorClip);
				MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"), MenuSystem.Instance().fishPanel.ShowMenu);
				MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
				return;
			}
			else
			{
				Database.Instance().AddFish(-advanceFish);
				Stats.Analytics.LogEventCount("SpendFish", advanceFish, "Item", "SlotAdvance");
			}
		}
		PerformAdvanceSlot();
	}
	
	/// <summary>
	/// Tells the panel to expect eleven results, matching the eleven rolls GetCat makes for
	/// slotType 2.
	/// </summary>
	public virtual void PerformCrazySlot()
	{
		slotPanel.times = 11;

		if(Language.CurrentLanguage() == LanguageCode.ZH)
		{
			slotMachineChina.SlotCat(2);
		}
		else
		{
			slotMachine.SlotCat(2);
		}
		slotType = 2;

		stage = 1;

		GetCat();
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound. For example, (3, 18) picks an index from 3
	/// to 17 of the pool. The chosen item is added _times times, but only one SlotInfo is queued,
	/// with num set to _times.
	/// </summary>
	public virtual void GetSpecialGift(int _randomLeft, int _randomRight, string[] _itemPool, int _times)
	{
		int poolIndex = UnityEngine.Random.Range(_randomLeft, _randomRight);
		ItemData data = Database.Instance().GetItemData(_itemPool[poolIndex]);
		for(int i = 0; i < _times; i++)
		{
			ItemManager.Instance().AddItemToBag(data.item);
		}
		slotInfos.Add(new SlotInfo(_itemPool[poolIndex], _times, false, SlotItemType.Item));
		Database.Instance().Save();
	}

	/// <summary>
	/// Grants everything immediately and queues display entries. slotInfos is replaced here, so any
	/// entries not yet shown are discarded.
	/// </summary>
	public virtual void GetCat()
	{
		stage = 0;
		string[] pool = null;
		string[] specialitempool = null;
		WeaponManager wm = WeaponManager.Instance();
		bool showText = false;
		string _result = null;
		ItemData item = null;
		WeaponType categoryCat;
		int randomResult;
		int count;
		int i;
		int j;
		int k;
		int catIndex;
		int chanceSum;
		
		slotPanel.showNewItemFunc = ShowGetCat;

		slotInfos = new List<SlotInfo>();

		if(slotType == 0)
		{
			pool = new string[]{"One", "Two", "Eight"};
			specialitempool = new string[]{"ITEM_100", "ITEM_101", "ITEM_102", "ITEM_300", "ITEM_301", "ITEM_302", "ITEM_303", "ITEM_304", "ITEM_305", "ITEM_306", "ITEM_309", "ITEM_312", "ITEM_313", "ITEM_314", "ITEM_200", "ITEM_201", "ITEM_202", "ITEM_203"};

			count = 100;
			chanceSum = 0;
			// The roll is 0 to 100 inclusive, giving 101 outcomes. The cumulative sums are 70, 85
			// and 100. A roll of 0–70 gives One, 71–85 gives Two, and 86–100 gives Eight. The last
			// sum is 100, so a result is always found.
			randomResult = UnityEngine.Random.Range(0, count+1);
			Debug.Log(randomResult);
			for (i=0;i<pool.Length;i++)
			{
				if(i == 0)
				{
					chanceSum += 70;
				}
				else if(i == 1)
				{
					chanceSum += 15;

				}
				else
				{
					chanceSum += 15;
				}
				
				if (chanceSum >= randomResult)
				{
					_result = pool [i];
					break;
				}
			}
			// One and Two give 1 or 2 copies of an entry from index 3 to 17. Eight gives 8 copies
			// of one of the first three entries.
			if(_result == pool[0])
			{
				GetSpecialGift(3, 18, specialitempool, 1);
			}
			else if(_result == pool[1])
			{
				GetSpecialGift(3, 18, specialitempool, 2);
			}
			else
			{
				GetSpecialGift(0, 3, specialitempool, 8);
			}
		}
		else if(slotType == 1)
		{
			pool = new string[]{"One", "Two", "Five", "ITEM_NEWCAT"};
			specialitempool = new string[]{"ITEM_300", "ITEM_301", "ITEM_302", "ITEM_303", "ITEM_304", "ITEM_305", "ITEM_306", "ITEM_307", "ITEM_308", "ITEM_309", "ITEM_310", "ITEM_311", "ITEM_312", "ITEM_313", "ITEM_314", "ITEM_200", "ITEM_201", "ITEM_202", "ITEM_203", "ITEM_204", "ITEM_205"};

			count = 100;
			chanceSum = 0;
			// Cumulative sums are 15, 50, 85 and 100. A roll of 0–15 gives One, 16–50 gives Two,
			// 51–85 gives Five, and 86–100 gives ITEM_NEWCAT. For example, a roll of 60 passes 15
			// and 50 and stops at 85, so the result is Five.
			randomResult = UnityEngine.Random.Range(0, count+1);
			for (i=0;i<pool.Length;i++)
			{
				if(i == 0)
				{
					chanceSum += 15;
				}
				else if(i == 1)
				{
					chanceSum += 35;
				}
				else if(i == 2)
				{
					chanceSum += 35;
				}
				else
				{
					chanceSum += 15;
				}
				
				if (chanceSum >= randomResult)
				{
					_result = pool [i];
					break;
				}
			}

			// While the SlotCat tutorial flow is active, the result is forced to the cat outcome.
			// The branch at 622 then always grants ITEM_303.
			if(TutorialManager.Instance().curTutorial == TutorialManager.Instance().flows[(int)TutorialStage.SlotCat])
			{
				_result = "ITEM_NEWCAT";
			}

			if(_result == pool[0])
			{
				GetSpecialGift(0, 21, specialitempool, 1);
			}
			else if(_result == pool[1])
			{
				GetSpecialGift(0, 21, specialitempool, 2);
			}
			else if(_result == pool[2])
			{
				GetSpecialGift(0, 21, specialitempool, 5);
			}
			else if(TutorialManager.Instance().curTutorial == TutorialManager.Instance().flows[(int)TutorialStage.SlotCat])
			{
				_result = "ITEM_303";
				item = Database.Instance().GetItemData(_result);
				
				slotInfos.Add(new SlotInfo(_result, 1, false, SlotItemType.Cat));

				WeaponManager.Instance().weapons[(int)item.item.catType].SetLevel(catLevel);
				Database.Instance().CatUnlock(item.item.catType);

				WeaponManager.Instance().weapons[(int)item.item.catType].newGet = 1;

				MenuSystem.Instance().catsMenu.SetCat(item.item.catType);
				
				Database.Instance().Save();
			}
			else
			{
				// A cat is drawn from indices 0–14 of the pool, which are the ITEM_3xx entries.
				// Indices 15–20 can only come out as item rewards.
				catIndex = UnityEngine.Random.Range(0, 15);
				_result = specialitempool[catIndex];
				item = Database.Instance().GetItemData(_result);

				// A duplicate cat is turned into 7 copies of its item and queued with showText
				// true. A new cat is unlocked at catLevel, marked newGet, and selected in the cats
				// menu.
				if(Database.Instance().ItemIsOwned(_result))
				{
					slotInfos.Add(new SlotInfo(_result, 1, true, SlotItemType.Cat));

					for (k = 0; k < 7; k++)
					{
						ItemManager.Instance().AddItemToBag(item.item);
					}

					Database.Instance().Save();
				}
				else
				{
					item = Database.Instance().GetItemData(_result);

					slotInfos.Add(new SlotInfo(_result, 1, false, SlotItemType.Cat));

					WeaponManager.Instance().weapons[(int)item.item.catType].SetLevel(catLevel);
					Database.Instance().CatUnlock(item.item.catType);

					WeaponManager.Instance().weapons[(int)item.item.catType].newGet = 1;

					MenuSystem.Instance().catsMenu.SetCat(item.item.catType);
					
					Database.Instance().Save();
				}
			}
		}
		else if(slotType == 2)
		{
			// The crazy draw rolls eleven times. Rolls 0–9 use the advance odds and item pool.
			// Roll 10 always yields a cat, with the same duplicate and unlock handling.
			slotPanel.isTenGacha = true;
			for(int m = 0; m < 11; m++)
			{
				pool = new string[]{"One", "Two", "Five", "ITEM_NEWCAT"};
				specialitempool = new string[]{"ITEM_300", "ITEM_301", "ITEM_302", "ITEM_303", "ITEM_304", "ITEM_305", "ITEM_306", "ITEM_307", "ITEM_308", "ITEM_309", "ITEM_310", "ITEM_311", "ITEM_312", "ITEM_313", "ITEM_314", "ITEM_200", "ITEM_201", "ITEM_202", "ITEM_203", "ITEM_204", "ITEM_205"};
				if(m == 10)
				{
					catIndex = UnityEngine.Random.Range(0, 15);
					_result = specialitempool[catIndex];
					if(Database.Instance().ItemIsOwned(_result))
					{
						item = Database.Instance().GetItemData(_result);
						Debug.Log("CAT_TYPE: " + item.item.catType);
						slotInfos.Add(new SlotInfo(_result, 1, true, SlotItemType.Cat));
						for (j = 0; j < 7; j++)
						{
							ItemManager.Instance().AddItemToBag(item.item);
						}
						Database.Instance().Save();
					}
					else
					{
						item = Database.Instance().GetItemData(_result);

						slotInfos.Add(new SlotInfo(_result, 1, false, SlotItemType.Cat));

						WeaponManager.Instance().weapons[(int)item.item.catType].SetLevel(catLevel);
						Database.Instance().CatUnlock(item.item.catType);

						WeaponManager.Instance().weapons[(int)item.item.catType].newGet = 1;

						MenuSystem.Instance().catsMenu.SetCat(item.item.catType);

						Database.Instance().Save();
					}
				}
				else
				{
					count = 100;
					chanceSum = 0;
					randomResult = UnityEngine.Random.Range(0, count+1);
					Debug.Log(randomResult);
					for (i=0;i<pool.Length;i++)
					{
						if(i == 0)
						{
							chanceSum += 15;
						}
						else if(i == 1)
						{
							chanceSum += 35;
						}
						else if(i == 2)
						{
							chanceSum += 35;
						}
						else
						{
							chanceSum += 15;
						}
						
						if (chanceSum >= randomResult)
						{
							_result = pool [i];
							break;
						}
					}
					
					if(_result == pool[0])
					{
						GetSpecialGift(0, 21, specialitempool, 1);
					}
					else if(_result == pool[1])
					{
						GetSpecialGift(0, 21, specialitempool, 2);
					}
					else if(_result == pool[2])
					{
						GetSpecialGift(0, 21, specialitempool, 5);
					}
					else
					{
						catIndex = UnityEngine.Random.Range(0, 15);
						_result = specialitempool[catIndex];
						item = Database.Instance().GetItemData(_result);
						if(Database.Instance().ItemIsOwned(_result))
						{
							slotInfos.Add(new SlotInfo(_result, 1, true, SlotItemType.Cat));
							for (k = 0; k < 7; k++)
							{
								ItemManager.Instance().AddItemToBag(item.item);
							}
							Database.Instance().Save();
						}
						else
						{
							item = Database.Instance().GetItemData(_result);
							slotInfos.Add(new SlotInfo(_result, 1, false, SlotItemType.Cat));
							WeaponManager.Instance().weapons[(int)item.item.catType].SetLevel(catLevel);
							Database.Instance().CatUnlock(item.item.catType);
							WeaponManager.Instance().weapons[(int)item.item.catType].newGet = 1;
							MenuSystem.Instance().catsMenu.SetCat(item.item.catType);
							Database.Instance().Save();
						}
					}
				}
			}
		}

		// The cat count may have changed, so prices and labels are refreshed before the final
		// save.
		UpdateAdvanceSlot();

		Database.Instance().Save();
	}

	/// <summary>
	/// Called by slotPanel once per reward. It shows the front entry and removes it, so repeated
	/// calls walk the queue in grant order. With an empty queue it does nothing.
	/// </summary>
	public virtual void ShowGetCat()
	{
		if(slotInfos.Count == 0)
		{
			return;
		}
		string itemID = slotInfos[0].itemID;
		int num = slotInfos[0].num;
		bool owned = slotInfos[0].showText;
		SlotItemType type = slotInfos[0].type;
		ItemData _item = null;
		if(type == SlotItemType.Item)
		{
			_item = Database.Instance().GetItemData(itemID);
			slotPanel.ShowNewItem(_item, num);
		}
		else if(type == SlotItemType.Cat)
		{
			_item = Database.Instance().GetItemData(itemID);
			// For cats, showText carries the already-owned flag to the panel.
			slotPanel.ShowNewCat(_item.item.catType, owned);
		}
		else if(type == SlotItemType.Coin)
		{
			slotPanel.ShowNewCoins(num);
		}
		else if(type == SlotItemType.Fish)
		{
			slotPanel.ShowNewFish(num);
		}
		else if(type == SlotItemType.Ship)
		{
			// Ship entries always display the fixed value 4, whatever their num is.
			slotPanel.ShowNewShip(4);
		}

		slotInfos.RemoveAt(0);

		UpdateAdvanceSlot();
	}

	public virtual void SlideToReadyMenu()
	{
		SlideTo(MenuSystem.Instance().readyMenu);
	}
	
	/// <summary>
	/// Back-button handler. While stage is not 0 it registers itself again and does not leave, so
	/// the next back press is still handled here.
	/// </summary>
	public virtual void SlideToCatsMenu()
	{
		if(stage != 0)
		{
			InputManager.Instance().ClearBackFunction();
			InputManager.Instance().AddBackFunction(SlideToCatsMenu);
		}
		else
		{
			SlideTo(MenuSystem.Instance().catsMenu);
		}
	}
}
