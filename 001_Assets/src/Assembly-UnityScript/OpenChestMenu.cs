/*
 * Runs a chest-opening sequence whose phase is held in stage. In stage 0, the panel waits for the
 * big chest animation after the open button is pressed. In stage 1, it starts one slot animation
 * every OPEN_INTERVAL, paging forward as slots fill. Stage 2 is the finished state, with browsing
 * and selection enabled. Chests are spread over pages of slotLength slots, isOpened tracks which
 * chests have been revealed, and per-slot animation callbacks mark chests opened and advance the
 * page or finish the sequence. ShowMenu must run first, because it sets the counts, pages and
 * isOpened that the other steps read.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class OpenChestMenu : MonoBehaviour
{
	public ChestItemSlot[] chestSlots;

	public CustomButton openChestBtn;

	public CustomButton backToMenuBtn;

	public CustomButton leftBtn;

	public CustomButton rightBtn;

	public UIPage uiPage;

	public exSprite coinSprite;

	public exSprite fishSprite;

	public exSprite chestSprite;

	public GameObject bigChest;

	public GameObject bigChestPtc;

	public GameObject chestsMenu;

	public Animator bigChestAnim;

	public exSpriteFont descriptionTitle;

	public exSpriteFont descriptionDetail;

	private int stage;

	private int page;

	private int maxPage;

	/// <summary>
	/// Start wires this many slots, so chestSlots needs at least this many entries. ShowMenu then
	/// replaces the value with chestSlots.Length.
	/// </summary>
	private int slotLength = 15;

	private int chestsNum;

	private int openIndex;

	private float timePassed;

	/// <summary>
	/// Holds one bool per chest, indexed by the chest's global index rather than its slot.
	/// </summary>
	private UnityScript.Lang.Array isOpened;

	/// <summary>
	/// -1 means no selection; ChestUpdate then clears the description texts.
	/// </summary>
	private int selectedChestIndex = -1;

	private bool chestIsOpening;

	private float OPEN_INTERVAL = 0.25f;

	private float BIG_CHEST_ANIM_TIME = 3f;

	public OpenChestMenu()
	{
        isOpened = new UnityScript.Lang.Array();
    }

	public virtual void Start()
	{
		leftBtn.releaseFunc = new CallableAction(LeftPage);
		rightBtn.releaseFunc = new CallableAction(RightPage);
		openChestBtn.releaseFunc = new CallableAction(ShowBigChestAnim);
		backToMenuBtn.releaseFunc = new CallableAction(BackToMenu);
		int i = 0;
		while (i < slotLength)
		{
			// ChestSelectedFunc captures i as a parameter, giving each slot its own index; a
			// delegate capturing i directly would see the loop's final value.
			chestSlots[i].btn.releaseFunc = ChestSelectedFunc(i);
			i++;
		}
	}

	public virtual void Update()
	{
		switch (stage)
		{
			case 0:
			{
				if (chestIsOpening)
				{
					timePassed += Time.deltaTime;
					// Once more than BIG_CHEST_ANIM_TIME seconds have passed, OpenChests switches
					// to stage 1.
					if (!(timePassed <= BIG_CHEST_ANIM_TIME))
					{
						timePassed = 0;
						chestIsOpening = false;
						OpenChests();
					}
				}
				break;
			}
			case 1:
			{
				timePassed += Time.deltaTime;
				if (!(timePassed <= OPEN_INTERVAL))
				{
					// Waits while the next chest is on a later page. With 15 slots on page 0,
					// openIndex 15 gives 15 / 15 = 1 > 0, so it waits until AfterAnimFunction
					// advances the page and then plays slot 15 - 15 * 1 = 0.
					if (openIndex / slotLength <= page && openIndex < chestsNum)
					{
						Debug.Log("playAnim" + openIndex);
						// The timer resets only when an animation starts, so after a wait the next
						// animation starts on the first allowed frame.
						timePassed = 0;
						chestSlots[openIndex - slotLength * page].PlayAnim();
						chestSlots[openIndex - slotLength * page].afterOpenAnim = AfterOpenAnimFunction(openIndex);
						chestSlots[openIndex - slotLength * page].afterAnim = AfterAnimFunction(openIndex);
						openIndex++;
					}
				}
				break;
			}
			case 2:
			{
				break;
			}
		}
	}

	public virtual void ShowMenu()
	{
		timePassed = 0;
		openIndex = 0;
		stage = 0;
		page = 0;
		chestIsOpening = false;
		selectedChestIndex = -1;
		slotLength = chestSlots.Length;
		chestsNum = ChestManager.Instance().GetLength();
		// Ceiling division by integer arithmetic: 15 chests on 15 slots gives 14 / 15 + 1 = 1
		// page, and 16 gives 2. Zero chests also gives 1, since -1 / 15 truncates to 0.
		maxPage = (chestsNum - 1) / slotLength + 1;
		uiPage.Init(maxPage);
		uiPage.SetIndex(page);
		// Rebuilds isOpened with one false per chest, so every chest starts out closed.
		isOpened.Clear();
		int i = 0;
		while (i < chestsNum)
		{
			isOpened.Add(false);
			i++;
		}
		int j = 0;
		while (j < slotLength)
		{
			// Slot buttons stay disabled until OpenChestsFinish, so selection cannot happen during
			// the animations.
			chestSlots[j].SetButtonEnabled(false);
			j++;
		}
		gameObject.SetActive(true);
		chestsMenu.SetActive(false);
		bigChest.SetActive(true);
		bigChestPtc.SetActive(false);
		backToMenuBtn.gameObject.SetActive(false);
		openChestBtn.gameObject.SetActive(true);
		leftBtn.gameObject.SetActive(false);
		rightBtn.gameObject.SetActive(false);
		ChestUpdate();
	}

	public virtual void ShowBigChestAnim()
	{
		openChestBtn.gameObject.SetActive(false);
		bigChestAnim.SetTrigger("OpenChest");
		chestIsOpening = true;
	}

	public virtual void OpenChests()
	{
		Debug.Log("OpenChestMenu.OpenChests");
		stage = 1;
		page = 0;
		bigChest.SetActive(false);
		chestsMenu.SetActive(true);
		ChestUpdate();
		uiPage.SetIndex(page);
		// The UI is switched to the slot grid on page 0 before ChestManager opens the chests.
		ChestManager.Instance().OpenChests();
	}

	public virtual void OpenChestsFinish()
	{
		backToMenuBtn.gameObject.SetActive(true);
		PageBtnUpdate();
		for (int i = 0; i < slotLength; i++)
			chestSlots[i].SetButtonEnabled(true);
		// Selects slot 0 of the page that is showing when the sequence ends.
		selectedChestIndex = 0;
		ChestUpdate();
		InputManager.Instance().ClearBackFunction();
		// Clears earlier back handlers so the back input only returns to the result menu.
		InputManager.Instance().AddBackFunction(new CallableAction(BackToMenu));
	}

	public virtual void BackToMenu()
	{
		selectedChestIndex = -1;
		for (int i = 0; i < slotLength; i++)
			chestSlots[i].SetButtonEnabled(false);
		MenuSystem.Instance().resultMenu.ShowResult();
		gameObject.SetActive(false);
	}

	public virtual void GotoBase()
	{
	}

	public virtual void LeftPage()
	{
		// Paging is ignored in stage 1, where the page is driven by the animation callbacks.
		if (stage != 1)
		{
			if (page > 0)
				page--;
			uiPage.SetIndex(page);
			PageBtnUpdate();
			// Each page change selects the first slot on the new page.
			selectedChestIndex = 0;
			ChestUpdate();
		}
	}

	public virtual void RightPage()
	{
		if (stage != 1)
		{
			if (page < maxPage - 1)
				page++;
			uiPage.SetIndex(page);
			PageBtnUpdate();
			selectedChestIndex = 0;
			ChestUpdate();
		}
	}

	private void PageBtnUpdate()
	{
		if (page == 0)
		{
			leftBtn.gameObject.SetActive(false);
		}
		else
		{
			leftBtn.gameObject.SetActive(true);
		}
		if (page == maxPage - 1)
		{
			rightBtn.gameObject.SetActive(false);
		}
		else
		{
			rightBtn.gameObject.SetActive(true);
		}
	}

	private Boo.Lang.ICallable AfterOpenAnimFunction(int _index)
	{
		System.Action value = delegate
		{
			Debug.Log("open" + _index);
			// Marks the chest opened so ChestUpdate draws its contents instead of the closed
			// chest.
			isOpened[_index] = true;
			ChestUpdate();
		};
		return new CallableAction(value);
	}

	private Boo.Lang.ICallable AfterAnimFunction(int _index)
	{
		System.Action value = delegate
		{
			Debug.Log("anim" + _index);
			// The last chest moves to stage 2 and finishes. Otherwise, with 15 slots, chest 14
			// gives (14 + 1) / 15 = 1 > page 0, so the page advances before chest 15 is played.
			if (_index == chestsNum - 1)
			{
				stage = 2;
				OpenChestsFinish();
			}
			else if ((_index + 1) / slotLength > page)
			{
				page++;
				ChestUpdate();
				uiPage.SetIndex(page);
			}
		};
		return new CallableAction(value);
	}

	private void ChestUpdate()
	{
		// Description text is written only for a selected slot holding an opened coin, fish or
		// found item; otherwise the previous text stays.
		if (selectedChestIndex == -1)
		{
			descriptionTitle.text = string.Empty;
			descriptionDetail.text = string.Empty;
		}
		for (int i = 0; i < slotLength; i++)
		{
			if (i != selectedChestIndex)
				chestSlots[i].SetSelected(false);
			// Converts slot to chest index: on page 1 with 15 slots, slot 3 is chest 18.
			int chestIndex = slotLength * page + i;
			// Slots past the last chest show neither icon nor number.
			if (chestIndex >= chestsNum)
			{
				chestSlots[i].SetIconVisible(false);
				chestSlots[i].SetNumVisible(false);
				continue;
			}
			Chest chest = ChestManager.Instance().GetChest(chestIndex);
			// Opened coin and fish chests show their icon and amount, and items show their graphic
			// without a number. Any other type leaves the slot as it was.
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(isOpened[chestIndex]))
			{
				ChestType chestType = chest.GetChestType();
				if (chestType == ChestType.Coin)
				{
					chestSlots[i].SetIconVisible(true);
					chestSlots[i].SetIcon(coinSprite);
					chestSlots[i].SetNumVisible(true);
					chestSlots[i].SetNum(chest.GetNum());
					if (i == selectedChestIndex)
					{
						chestSlots[i].SetSelected(true);
						descriptionTitle.text = "金币 x" + chest.GetNum().ToString();
						descriptionDetail.text = "好多金灿灿的金币！>_<";
					}
					continue;
				}
				if (chestType == ChestType.Fish)
				{
					chestSlots[i].SetIconVisible(true);
					chestSlots[i].SetIcon(fishSprite);
					chestSlots[i].SetNumVisible(true);
					chestSlots[i].SetNum(chest.GetNum());
					if (i == selectedChestIndex)
					{
						chestSlots[i].SetSelected(true);
						descriptionTitle.text = "鱼币 x" + chest.GetNum().ToString();
						descriptionDetail.text = "好多亮闪闪的鱼币！>_<";
					}
					continue;
				}
				if (chestType == ChestType.Item)
				{
					chestSlots[i].SetIconVisible(true);
					ItemData itemData = Database.Instance().GetItemData(chest.GetItemID());
					// When no item data is found, an error is logged and the icon stays visible
					// with its previous sprite.
					if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(itemData, null))
					{
						chestSlots[i].SetIcon(itemData.graphics);
						if (i == selectedChestIndex)
						{
							chestSlots[i].SetSelected(true);
							descriptionTitle.text = itemData.name;
							descriptionDetail.text = itemData.item.desc;
						}
					}
					else
						DebugMgr.LogError("no item");
					chestSlots[i].SetNumVisible(false);
					continue;
				}
				continue;
			}
			// Chests not yet opened show the closed chest sprite without a number.
			chestSlots[i].SetIconVisible(true);
			chestSlots[i].SetIcon(chestSprite);
			chestSlots[i].SetNumVisible(false);
		}
	}

	private Boo.Lang.ICallable ChestSelectedFunc(int _index)
	{
		System.Action value = delegate
		{
			selectedChestIndex = _index;
			ChestUpdate();
		};
		return new CallableAction(value);
	}
}
