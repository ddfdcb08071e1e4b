/*
 * Drives a four-page gift menu. Pages 0 to 2 each claim their own present type through
 * PresentManager.GetPresent, and page 3 buys the fish pack. Every show path first calls the base
 * show, then Init to reload present state, then SetIndex to pick the page, which RefreshMenu shows
 * alone. Button callbacks are built once in Awake. HideMenu hands control back to whichever
 * underlying menu is active.
 */
using UnityEngine;

[System.Serializable]
public class SinglePresentMenu : BasePanel
{
		public GameObject[] presents;
		public CustomButton[] presentButtons;
		public GameObject[] presentGotButtons;
		public exSpriteFont[] presentText;
		public GameObject[] prices;
		public ShopPack fishPack;
		/// <summary>
		/// Page count: presents and presentButtons are indexed 0 to 3 by the constants below, so
		/// each must hold at least four entries.
		/// </summary>
		int SINGLE_MENU_NUM  =  4;
		int FREE_PRESENT_INDEX  =  0;
		int NEWBIE_PRESENT_INDEX  =  1;
		int CAT_PRESENT_INDEX  =  2;
		int FISH_PRESENT_INDEX  =  3;
		/// <summary>
		/// Page currently shown, kept within 0..3 by SetIndex.
		/// </summary>
		int index  =  0;
		public virtual void Awake()
		{
			index = 0;
			// Wires one callback per button. PresentFunction picks the fish-pack purchase for the
			// last button and a present claim for the others.
			for (int i = 0; i < SINGLE_MENU_NUM; i++)
				this.presentButtons[i].releaseFunc = this.PresentFunction(i);
		}
		public override void Start()
		{
			base.Start();
			this.Init();
			// Shows every price object once the panel starts.
			for (int i = 0; i < this.prices.Length; i++)
				this.prices[i].SetActive(true);
		}
		Boo.Lang.ICallable PresentFunction(int btnIndex)
		{
			// The closure stores this button's index and the PresentManager instance taken now, so
			// each invoker claims only its own present type.
			SinglePresentMenu.PresentClosure closure  =  new SinglePresentMenu.PresentClosure();
			closure.btnIndex = btnIndex;
			closure.presentManager = PresentManager.Instance();
			// Example: btnIndex 3 equals SINGLE_MENU_NUM - 1 and buys the fish pack, while
			// btnIndex 1 ends up calling GetPresent((PresentType)1).
			return closure.btnIndex == SINGLE_MENU_NUM - 1 ? new CallableAction(BuyFishPack) : new CallableAction(new SinglePresentMenu.PresentInvoker(closure).Invoke);
		}
		public override void ShowMenu()
		{
			PresentManager presentManager  =  PresentManager.Instance();
			int freeIndex  =  0;
			base.ShowMenu();
			this.Init();
			// Finds the first of pages 0..2 whose present is not yet got. If free is got and
			// newbie is not, this gives 1; if all three are got, freeIndex is left at 3, the fish
			// page.
			for (freeIndex = 0; freeIndex < SINGLE_MENU_NUM - 1; freeIndex++)
				if (!presentManager.GetPresentGot((PresentType)freeIndex))
				{
					break;
				}
			// Falls back to page 0 when the scan result equals the manager's MAX_PRESENT_NUM.
			if (freeIndex == presentManager.MAX_PRESENT_NUM)
				freeIndex = 0;
			this.SetIndex(freeIndex);
			// During the GetGift tutorial stage the current tutorial step is told that the menu is
			// now showing.
			if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
				TutorialManager.Instance().curTutorial.ShowMenu();
		}
		public virtual void ShowCatPresentMenu()
		{
			this.ShowMenuWithIndex(CAT_PRESENT_INDEX);
		}
		public virtual void ShowMenuWithIndex(int _index)
		{
			base.ShowMenu();
			PresentManager presentManager  =  PresentManager.Instance();
			this.Init();
			// Out-of-range requests are pinned to a valid page, so 7 becomes 3 and -1 becomes 0.
			_index = Mathf.Clamp(_index, 0, SINGLE_MENU_NUM - 1);
			this.SetIndex(_index);
			if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
				TutorialManager.Instance().curTutorial.ShowMenu();
		}
		public virtual void ShowMenuAtStart()
		{
			PresentManager presentManager  =  PresentManager.Instance();
			// Shows the newbie page until that present is got, then the fish page; ShowMenuInLevel
			// does the same for the cat present.
			if (!presentManager.GetPresentGot((PresentType)presentManager.NEWBIE_PRESENT_INDEX))
				this.ShowMenuWithIndex(NEWBIE_PRESENT_INDEX);
			else
				this.ShowMenuWithIndex(FISH_PRESENT_INDEX);
		}
		public virtual void ShowMenuInLevel()
		{
			PresentManager presentManager  =  PresentManager.Instance();
			if (!presentManager.GetPresentGot((PresentType)presentManager.CAT_PRESENT_INDEX))
				this.ShowMenuWithIndex(CAT_PRESENT_INDEX);
			else
				this.ShowMenuWithIndex(FISH_PRESENT_INDEX);
		}
		public virtual void ShowMenuWithRandom()
		{
			base.ShowMenu();
			this.Init();
			int freeIndex  =  0;
			PresentManager presentManager  =  PresentManager.Instance();
			// allGot is true only when the free, newbie and cat presents are all got, and in that
			// case the fish page is shown.
			bool allGot  =  presentManager.GetPresentGot((PresentType)FREE_PRESENT_INDEX) && presentManager.GetPresentGot((PresentType)NEWBIE_PRESENT_INDEX) && presentManager.GetPresentGot((PresentType)CAT_PRESENT_INDEX);
			// Re-rolls until it lands on a present not yet got. Random.Range with int bounds
			// excludes the max, so rolls fall in 0..2. The loop ends because allGot being false
			// means at least one such page exists, and a free present not yet got keeps page 0
			// without rolling.
			while (!allGot && presentManager.GetPresentGot((PresentType)freeIndex))
				freeIndex = UnityEngine.Random.Range(0, SINGLE_MENU_NUM - 1);
			this.SetIndex(allGot ? FISH_PRESENT_INDEX : freeIndex);
			if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
				TutorialManager.Instance().curTutorial.ShowMenu();
		}
		public override void HideMenu()
		{
			MenuSystem menuSystem  =  MenuSystem.Instance();
			base.HideMenu();
			// Checks the underlying menus in this order and acts on the first active one: a
			// countdown resumes, a result screen refreshes its level-up badges, the in-game UI
			// shows the story result, or the ready menu refreshes its present button and ships.
			if (menuSystem.countDownMenu.gameObject.activeInHierarchy)
				PlayerController.Instance().ResumeCountDown();
			else
				if (menuSystem.resultMenu.gameObject.activeInHierarchy)
					menuSystem.resultMenu.UpdateLevelUpTimes();
				else
					if (menuSystem.storyModeResultMenu != null && menuSystem.storyModeResultMenu.gameObject.activeInHierarchy)
						menuSystem.resultMenu.UpdateLevelUpTimes();
					else
						if (menuSystem.inGameUI.gameObject.activeInHierarchy)
							MenuSystem.Instance().storyModeResultMenu.ShowResult();
						else
							if (menuSystem.readyMenu.gameObject.activeInHierarchy)
							{
								menuSystem.readyMenu.UpdatePresentBtn();
								menuSystem.readyMenu.shipSelectBoard.RefreshShips();
							}
			// Runs after every branch so the tutorial can check its departure step.
			TutorialManager.Instance().CheckTutorialDeparture();
		}
		public virtual void RefreshMenu()
		{
			int i = 0;
			for (i = 0; i < SINGLE_MENU_NUM; i++)
				this.presents[i].SetActive(false);
			this.presents[index].SetActive(true);
		}
		public virtual void AfterGetPresent()
		{
			int i = 0;
			PresentManager presentManager  =  PresentManager.Instance();
			// If the visible page is a claimable present that is now got, switches to the fish
			// page; a page whose present is not yet got stays as it is.
			if (presents[FREE_PRESENT_INDEX].activeInHierarchy && presentManager.GetPresentGot((PresentType)presentManager.FREE_PRESENT_INDEX) || presents[NEWBIE_PRESENT_INDEX].activeInHierarchy && presentManager.GetPresentGot((PresentType)presentManager.NEWBIE_PRESENT_INDEX) || presents[CAT_PRESENT_INDEX].activeInHierarchy && presentManager.GetPresentGot((PresentType)presentManager.CAT_PRESENT_INDEX))
				this.ShowMenuWithIndex(FISH_PRESENT_INDEX);
		}
		void Init()
		{
			PresentManager presentManager  =  PresentManager.Instance();
			// Reloads present state so the got flags read by the show methods are current.
			presentManager.LoadPresentInfo();
		}
		void SetIndex(int _index)
		{
			// Clamped again because SetIndex also receives the unclamped scan results from
			// ShowMenu and ShowMenuWithRandom.
			index = Mathf.Clamp(_index, 0, SINGLE_MENU_NUM - 1);
			this.RefreshMenu();
		}
		internal void BuyFishPack()
		{
			fishPack.Buy();
		}
		
		[System.Serializable]
		internal class PresentClosure
		{
			internal PresentManager presentManager;
			internal int btnIndex;
			public PresentClosure()
			{
			}
		}

		[System.Serializable]
		internal class PresentInvoker
		{
			internal SinglePresentMenu.PresentClosure closure;
			public PresentInvoker(SinglePresentMenu.PresentClosure presentClosure)
			{
				closure = presentClosure;
			}
			public void Invoke()
			{
				// Claims the present whose type value equals the stored button index.
				this.closure.presentManager.GetPresent((PresentType)this.closure.btnIndex);
			}
		}
}
