/*
 * Drives the continue panel that offers to revive the player while PlayerController runs a
 * countdown. Start wires the upgrade, present and pay-to-revive buttons. ShowMenu rewires the
 * yes/no buttons, hides the secondary buttons and hands layout to
 * DisplayCountDownMenuWithFreeButton, which chooses which of the video, fish and no buttons appear
 * and where. The countdown text is redrawn every frame from PlayerController's countdown value,
 * not from this panel's own field. Each menu-opening handler freezes that countdown, and the
 * purchase dialog's decline callback resumes it.
 */
using System;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class CountDownMenu : BasePanel
{
	public exSpriteFont countDownText;

	private float countDnwonToggle;

	public float countDownInterval;

	public CustomButton countDownYesBtn;

	public CustomButton countDownNoBtn;

	public CustomButton countDownFreeBtn;

	public CustomButton payToRebornBtn;

	public CustomButton shipUpgradeBtn;

	public CustomButton catUpgradeBtn;

	public exSpriteFont fishText;

	public GameObject countDownFishObj;

	public exSpriteFont tReborn;

	public exSpriteFont textFree;

	public CustomButton presentBtn;

	public UIButtonNum presentBtnNum;

	public exSpriteFont presentText;

	public CountDownMenu()
    {
        countDnwonToggle = 5f;
    }

	public override void Awake()
	{
	}

	public override void Start()
	{
		shipUpgradeBtn.releaseFunc = new CallableAction(ShowShipUpgradeMenu);
		catUpgradeBtn.releaseFunc = new CallableAction(ShowCatUpgradeMenu);
		presentBtn.releaseFunc = new CallableAction(ShowPresentMenu);
		payToRebornBtn.releaseFunc = new CallableAction(PayToReborn);
	}

	public override void Update()
	{
		PlayerController playerController = PlayerController.Instance();
		// "n0" rounds the countdown to a whole number with no decimals, so a value of 4.6 is shown
		// as 5.
		countDownText.text = string.Format(Language.Get("ContinueTip", "Tip"), playerController.countDnwonToggle.ToString("n0"));
	}

	public override void ShowMenu()
	{
		PlayerController playerController = PlayerController.Instance();
		base.ShowMenu();
		// The fish price doubles with each continue and is capped at 32: continueCount 0 gives 1,
		// 3 gives 8, and 5 or more gives 32.
		int fishPrice = (int)Mathf.Pow(2f, (float)playerController.continueCount);
		fishPrice = Mathf.Clamp(fishPrice, 0, 32);
		countDownFreeBtn.gameObject.SetActive(false);
		fishText.text = "x" + fishPrice.ToString();
		tReborn.text = Language.Get("YES", "Menu");
		tReborn.gameObject.SetActive(false);
		// These handlers are reassigned on every show, so they always target the PlayerController
		// instance current at that moment.
		countDownYesBtn.releaseFunc = new CallableAction(playerController.RebornWithFish);
		countDownNoBtn.releaseFunc = new CallableAction(playerController.GameOver);
		payToRebornBtn.releaseFunc = new CallableAction(PayToReborn);
		countDownText.text = string.Format(Language.Get("ContinueTip", "Tip"), playerController.countDnwonToggle.ToString("n0"));
		// The extra buttons keep their Start wiring but stay hidden while this layout is used.
		payToRebornBtn.gameObject.SetActive(false);
		shipUpgradeBtn.gameObject.SetActive(false);
		catUpgradeBtn.gameObject.SetActive(false);
		presentBtn.gameObject.SetActive(false);
		// Turns the yes and free buttons back on, then may hide the yes button again depending on
		// what the player can afford.
		DisplayCountDownMenuWithFreeButton();
		countDownText.text = string.Format(Language.Get("ContinueTip", "Tip"), playerController.countDnwonToggle.ToString("n0"));
	}

	public virtual void BackToCountDownMenu()
	{
	}

	/// <summary>
	/// Chooses between three-button and two-button layouts from two flags. Fish payment is blocked
	/// when the player has less fish than the price or the SlotCat tutorial flag is 1. Video is
	/// blocked when the reborn placement is not in the show state, after two or more continues, or
	/// under the same tutorial flag. For example, continueCount 1 with 5 fish gives a price of 2,
	/// so fish payment is allowed.
	/// </summary>
	public virtual void DisplayCountDownMenuWithFreeButton()
	{
		PlayerController playerController = PlayerController.Instance();
		Database database = Database.Instance();
		int fishPrice = (int)Mathf.Pow(2f, (float)playerController.continueCount);
		fishPrice = Mathf.Clamp(fishPrice, 0, 32);
		countDownFreeBtn.releaseFunc = new CallableAction(playerController.RebornWithVideo);
		countDownYesBtn.releaseFunc = new CallableAction(playerController.RebornWithFish);
		countDownNoBtn.releaseFunc = new CallableAction(playerController.GameOver);
		countDownYesBtn.gameObject.SetActive(true);
		countDownFreeBtn.gameObject.SetActive(true);
		bool canPayFish = true;
		bool canWatchVideo = true;
		// Uses the same 2^continueCount price, capped at 32, that ShowMenu shows in fishText.
		if (database.player.GetFish() < fishPrice || Database.Instance().tutorials[(int)TutorialStage.SlotCat] == 1)
			canPayFish = false;
		// The continueCount >= 2 test limits video revives to the first two continues.
		if (WatchVideoManager.Instance().GetFreeButtonStatus(Placement.reborn) != FreeButtonStatus.show || playerController.continueCount >= 2 || Database.Instance().tutorials[(int)TutorialStage.SlotCat] == 1)
			canWatchVideo = false;
		// All three buttons share y -110; only their x positions differ between the branches
		// below.
		Vector3 noBtnPos = countDownNoBtn.transform.localPosition;
		noBtnPos.y = -110f;
		countDownNoBtn.transform.localPosition = noBtnPos;
		Vector3 yesBtnPos = countDownYesBtn.transform.localPosition;
		yesBtnPos.y = -110f;
		countDownYesBtn.transform.localPosition = yesBtnPos;
		Vector3 freeBtnPos = countDownFreeBtn.transform.localPosition;
		freeBtnPos.y = -110f;
		countDownFreeBtn.transform.localPosition = freeBtnPos;
		((exSpriteBorder)countDownFreeBtn.GetComponent(typeof(exSpriteBorder))).SetBorder(database.blueBorder.guiBorder, database.blueBorder.atlas, database.blueBorder.index);
		// Together with the border set just before, this resets the free button to its blue look
		// on every call. The gray branches below change that look, so without this reset a gray
		// button would stay gray on a later call where video is available.
		textFree.outlineColor = new Color(0.15686275f, 0.5882353f, 0.78431374f);
		textFree.Commit();
		DebugMgr.Log("a");
		// Both options available: the no, free and yes buttons sit at x -450, 0 and 450.
		if (canWatchVideo && canPayFish)
		{
			DebugMgr.Log("b");
			Vector3 noPos = countDownNoBtn.transform.localPosition;
			noPos.x = -450f;
			countDownNoBtn.transform.localPosition = noPos;
			Vector3 freePos = countDownFreeBtn.transform.localPosition;
			freePos.x = 0f;
			countDownFreeBtn.transform.localPosition = freePos;
			Vector3 yesPos = countDownYesBtn.transform.localPosition;
			yesPos.x = 450f;
			countDownYesBtn.transform.localPosition = yesPos;
		}
		else if (!canWatchVideo && canPayFish)
		{
			// Video unavailable but fish affordable: same three positions, but the free button is
			// grayed and calls NoVideo instead of RebornWithVideo.
			DebugMgr.Log("c");
			countDownFreeBtn.releaseFunc = new CallableAction(playerController.NoVideo);
			Vector3 noPos = countDownNoBtn.transform.localPosition;
			noPos.x = -450f;
			countDownNoBtn.transform.localPosition = noPos;
			Vector3 freePos = countDownFreeBtn.transform.localPosition;
			freePos.x = 0f;
			countDownFreeBtn.transform.localPosition = freePos;
			Vector3 yesPos = countDownYesBtn.transform.localPosition;
			yesPos.x = 450f;
			countDownYesBtn.transform.localPosition = yesPos;
			((exSpriteBorder)countDownFreeBtn.GetComponent(typeof(exSpriteBorder))).SetBorder(database.grayBorder.guiBorder, database.grayBorder.atlas, database.grayBorder.index);
			textFree.outlineColor = new Color(0.5882353f, 0.5882353f, 0.5882353f);
			textFree.Commit();
		}
		else if (canWatchVideo && !canPayFish)
		{
			// Video only: the yes button is hidden and the remaining two spread to x -340 and 340.
			DebugMgr.Log("d");
			Vector3 noPos = countDownNoBtn.transform.localPosition;
			noPos.x = -340f;
			countDownNoBtn.transform.localPosition = noPos;
			Vector3 freePos = countDownFreeBtn.transform.localPosition;
			freePos.x = 340f;
			countDownFreeBtn.transform.localPosition = freePos;
			countDownYesBtn.gameObject.SetActive(false);
		}
		else
		{
			// Neither option: same two-button layout as the video-only case, with the free button
			// grayed and routed to NoVideo.
			DebugMgr.Log("e");
			Vector3 noPos = countDownNoBtn.transform.localPosition;
			noPos.x = -340f;
			countDownNoBtn.transform.localPosition = noPos;
			Vector3 freePos = countDownFreeBtn.transform.localPosition;
			freePos.x = 340f;
			countDownFreeBtn.transform.localPosition = freePos;
			countDownYesBtn.gameObject.SetActive(false);
			countDownFreeBtn.releaseFunc = new CallableAction(playerController.NoVideo);
			((exSpriteBorder)countDownFreeBtn.GetComponent(typeof(exSpriteBorder))).SetBorder(database.grayBorder.guiBorder, database.grayBorder.atlas, database.grayBorder.index);
		}
	}

	/// <summary>
	/// Each opener freezes the countdown so it does not keep running while the other menu covers
	/// this one.
	/// </summary>
	private void ShowShipUpgradeMenu()
	{
		MenuSystem.Instance().shipUpgradeMenu.ShowMenu();
		PlayerController.Instance().FreezeCountDown();
	}

	private void ShowCatUpgradeMenu()
	{
		MenuSystem.Instance().catUpgradeMenu.ShowMenuWithCatBar();
		PlayerController.Instance().FreezeCountDown();
	}

	private void ShowPresentMenu()
	{
		MenuSystem.Instance().presentMenu.ShowMenu();
		PlayerController.Instance().FreezeCountDown();
	}

	/// <summary>
	/// Freezes the countdown before asking to confirm the purchase. Confirming calls BuyContinue,
	/// which calls ShopManager.Reborn; declining resumes the countdown.
	/// </summary>
	private void PayToReborn()
	{
		PlayerController.Instance().FreezeCountDown();
		// The two button labels for this dialog are set right after it is added.
		MessageManager.Instance().AddYNMessage(Language.Get("Message", "Menu"), ShopManager.Instance().PurchaseMessage("Continue"), new CallableAction(BuyContinue), new CallableAction(PlayerController.Instance().ResumeCountDown));
		MessageManager.Instance().SetYNDisplay("购买", "否");
	}

	private void BuyContinue()
	{
		ShopManager.Instance().Reborn();
	}
}
