using System;
using UnityEngine;

// The tutorials (flows, one per TutorialStage) and the tip box that shows the running one's tip. The first game
// (TutorialStart) is the Gameplay tutorial: a tip on tapping the enemies, then one that waits for the first shot
// of the ship's weapon (FireTutorial), then a last word; then it is saved as done and the ship flies back to base,
// where the Departure tutorial leads to the first story level. The hangar starts the others (Check*) once the
// missions have unlocked what they show. While a tutorial runs, the back key does nothing (InputManager).
[Serializable]
public class TutorialManager : MonoBehaviour
{
	[NonSerialized]
	private static TutorialManager instance;

	public TutorialFlow[] flows;
	public TutorialFlow curTutorial;
	// the tip box: a button (tapped away when the tip only tells something) with its label
	public CustomButton tipBtn;
	public exSpriteFont tTip;
	// how long the tips of the first game stay before they go on by themselves
	public float gameplayTipTime = 5;

	private float tipTime;

	public static TutorialManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
		return instance;
	}

	public virtual void Awake()
	{
		// Flows are looked up by (int)TutorialStage, so this order must match the enum's values.
		flows = new TutorialFlow[] {
			new TutorialFlow(TutorialStage.Gameplay, 2, "TutorialGameplay1", "TutorialGameplay2", "TutorialGameplay3"),
			new TutorialFlow(TutorialStage.UpgradeCat, 1, "TutorialUpgradeCat1", "TutorialUpgradeCat2"),
			new TutorialFlow(TutorialStage.SlotCat, 1, "TutorialSlotCat1", "TutorialSlotCat2"),
			new TutorialFlow(TutorialStage.UpgradeShip, 1, "TutorialUpgradeShip1", "TutorialUpgradeShip2"),
			new TutorialFlow(TutorialStage.FeedCat, 0, "TutorialFeedCat1"),
			new TutorialFlow(TutorialStage.Item, 0, "TutorialItem1"),
			new TutorialFlow(TutorialStage.Departure, 3, "TutorialDeparture1", "TutorialDeparture2", "TutorialDeparture3"),
			new TutorialFlow(TutorialStage.SelectNewCat, 2, "TutorialSelectNewCat1", "TutorialSelectNewCat2"),
			new TutorialFlow(TutorialStage.GetGift, 1, "TutorialGetGift1", "TutorialGetGift2"),
			new TutorialFlow(TutorialStage.UnlockEndless, 0, "TutorialUnlockEndless1"),
			new TutorialFlow(TutorialStage.ExchangeNewCat, 0, "TutorialExchangeNewCat1")
		};
	}

	public virtual void Start()
	{
		tipBtn.block = false;
		tipBtn.releaseFunc = (Action)TapTip;
		// The tip box stays hidden unless a tutorial was set before Start.
		if (curTutorial == null)
			HideTip();
	}

	public virtual bool InTutorial()
	{
		return curTutorial != null && curTutorial.running;
	}

	public virtual bool InTutorial(TutorialStage _stage)
	{
		return InTutorial() && curTutorial.stage == _stage;
	}

	// a menu was shown: the running tutorial shows its tip again
	public virtual void ShowMenu()
	{
		if (InTutorial())
			curTutorial.ShowMenu();
	}

	public virtual void ShowTip(string _text, bool _tapAway)
	{
		tipBtn.gameObject.SetActive(true);
		// Action steps are ended by the game, not by a tap; TapTip checks the same.
		tipBtn.alive = _tapAway;
		tTip.text = _text;
		// The timer restarts with each tip, so gameplayTipTime counts from when the tip appeared.
		tipTime = 0;
	}

	public virtual void HideTip()
	{
		tipBtn.gameObject.SetActive(false);
		tTip.text = string.Empty;
	}

	public virtual void TapTip()
	{
		if (InTutorial() && !curTutorial.IsActionStep())
			curTutorial.NextStage();
	}

	// ---- the first game ----

	public virtual void TutorialStart()
	{
		// Gameplay has three tips and two action steps. Step 0 goes on after gameplayTipTime, step
		// 1 waits for FireTutorial, and step 2 goes on by time or tap and finishes the tutorial.
		flows[(int)TutorialStage.Gameplay].StartTutorial();
		// the ship was made before the tutorial ran: its HP is the tutorial's
		PlayerController.Instance().ship.LevelUp();
	}

	public virtual void Update()
	{
		if (!InTutorial(TutorialStage.Gameplay))
			return;
		// Scaled time, so the tips wait while the game is paused.
		tipTime += TimerController.deltaTime;
		// the first tip goes on by itself; so does the last, which ends the game
		if (curTutorial.step != 1 && tipTime >= gameplayTipTime)
			curTutorial.NextStage();
	}

	// the ship's weapon was fired
	public virtual void FireTutorial()
	{
		if (InTutorial(TutorialStage.Gameplay) && curTutorial.step == 1)
			curTutorial.NextStage();
	}

	// a tutorial is over: after the first game the ship goes back to base, where the departure is shown; that it is
	// due is saved with the tutorials (Departure: 1 not done, 2 due, 0 done)
	public virtual void Finished(TutorialFlow _flow)
	{
		if (_flow.stage == TutorialStage.Gameplay)
		{
			Database data = Database.Instance();
			// Only "not done" (1) becomes "due" (2). A departure already due or done is left as it
			// is and not saved.
			if (data.tutorials[(int)TutorialStage.Departure] == 1)
			{
				data.tutorials[(int)TutorialStage.Departure] = 2;
				data.Save();
			}
			GameManager.Instance().SlideToGotobase();
		}
	}

	// ---- the hangar's tutorials: each starts when it is due and no other runs ----

	// a game starts: a hangar tutorial that still runs is put aside unsaved, to start again at the next hangar visit
	public virtual void GameStart()
	{
		if (!InTutorial())
			return;
		// Not saved as done, so the stage's entry stays nonzero and Begin starts it again.
		curTutorial.running = false;
		curTutorial = null;
		HideTip();
	}

	bool Begin(TutorialStage _stage, bool _due)
	{
		// A tutorial starts only when none runs, it is due, and it is not saved as done (0).
		if (InTutorial() || !_due || Database.Instance().tutorials[(int)_stage] == 0)
			return false;
		flows[(int)_stage].StartTutorial();
		return true;
	}

	int Missions()
	{
		return MissionManager.Instance().curMissionIndex;
	}

	public virtual bool CheckTutorialDeparture()
	{
		// Due only after the first game set it to 2.
		return Begin(TutorialStage.Departure, Database.Instance().tutorials[(int)TutorialStage.Departure] == 2);
	}

	public virtual bool CheckTutorialUpgradeCat()
	{
		return Begin(TutorialStage.UpgradeCat, Missions() >= 1);
	}

	public virtual bool CheckTutorialFeedCat()
	{
		return Begin(TutorialStage.FeedCat, Missions() >= 2);
	}

	public virtual bool CheckTutorialSlotCat()
	{
		return Begin(TutorialStage.SlotCat, Missions() >= 3);
	}

	public virtual bool CheckTutorialUpgradeShip()
	{
		return Begin(TutorialStage.UpgradeShip, Missions() >= 4);
	}

	public virtual bool CheckTutorialItem()
	{
		// Due together with UpgradeShip. Begin starts only one; the other starts at a later check
		// once none runs.
		return Begin(TutorialStage.Item, Missions() >= 4);
	}

	// after the slot tutorial brought a new cat: take it into the team and depart
	public virtual bool CheckTutorialSelectNewCat()
	{
		// Due once the slot tutorial is saved as done.
		return Begin(TutorialStage.SelectNewCat, Database.Instance().tutorials[(int)TutorialStage.SlotCat] == 0);
	}

	// once the first chapter is finished the endless levels open
	public virtual bool CheckTutorialEndlessMode()
	{
		return Begin(TutorialStage.UnlockEndless, EnemyManager.Instance().GetStoryLevelFinished(9));
	}

	// only tells whether a fossil can be exchanged for a cat (the hangar starts the tutorial)
	public virtual bool CheckExchangeNewCat()
	{
		Database data = Database.Instance();
		// Only 1 means not done here.
		if (InTutorial() || data.tutorials[(int)TutorialStage.ExchangeNewCat] != 1)
			return false;
		foreach (Item item in data.itemsDataList)
			if (item.type == ItemType.Fossil && item.num >= item.redeemNum && !data.ItemIsOwned(item.itemID))
				return true;
		return false;
	}
}
