using UnityEngine;
using System;
using System.Collections;

// The daily reward chain: the first visit of the hangar on a new day gives the reward of the chain's current day
// (rewards, from the reward config); missing a day starts the chain again. The day is checked against the date
// that ConfigHelper asks for, not only the device's clock.
[Serializable]
public class DailyRewardManager : MonoBehaviour
{
	[NonSerialized]
	private static DailyRewardManager instance = null;

	public CReward[] rewards;
	public int currentRewardLevel = 0;
	public DateTime mostRecentRewardGivenTime;
	public DateTime previousRewardTime;
	private bool requesting = false;

	public static DailyRewardManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(DailyRewardManager)) as DailyRewardManager;
		return instance;
	}

	// a new day by the device's clock
	public virtual bool LocalCheckDailReward()
	{
		// Only dates are compared, so the time of day never counts.
		return DateTime.Now.Date > mostRecentRewardGivenTime.Date;
	}

	public virtual void RequestDateTime()
	{
		if (!requesting)
			StartCoroutine(CheckDailyReward());
	}

	public virtual IEnumerator CheckDailyReward()
	{
		// While this is set, RequestDateTime starts no second check.
		requesting = true;
		ConfigHelper ch = ConfigHelper.Instance();
		yield return StartCoroutine(ch.DoRequestDateTime());
		requesting = false;
		// Nothing is given for a stopped request, the same day, or an empty reward list.
		if (!ch.checkDateTimeDone || ch.dateTime.Date <= mostRecentRewardGivenTime.Date || rewards == null || rewards.Length == 0)
			yield break;
		// A gap over one day restarts the chain: last reward Monday and now Wednesday is 2 days,
		// so level 0.
		if ((ch.dateTime.Date - mostRecentRewardGivenTime.Date).TotalDays > 1)
			currentRewardLevel = 0;
		// The clamp keeps a saved level inside the list if the list got shorter.
		currentRewardLevel = Mathf.Clamp(currentRewardLevel, 0, rewards.Length - 1);
		// The day shown is 1-based: level 0 is day 1.
		GiveReward(rewards[currentRewardLevel], currentRewardLevel + 1);
		previousRewardTime = mostRecentRewardGivenTime;
		mostRecentRewardGivenTime = ch.dateTime;
		// After the last reward the chain wraps: with 7 rewards, level 6 goes to 0.
		currentRewardLevel = (currentRewardLevel + 1) % rewards.Length;
		// The save comes after the new date and level are set.
		Database.Instance().Save();
	}

	public virtual void GiveReward(CReward _reward, int _day)
	{
		Database db = Database.Instance();
		string key = null;
		switch (_reward.type)
		{
			case ERewardType.Coins: db.AddCoins(_reward.amount); key = "coins"; break;
			case ERewardType.Fish: db.AddFish(_reward.amount); key = "fish"; break;
			case ERewardType.Stamina: db.AddStamina(_reward.amount); key = "cookies"; break;
			case ERewardType.Exp: db.AddLevelExp(_reward.amount); key = "EXP"; break;
			case ERewardType.Item:
				ItemData itemData = db.GetItemData(_reward.itemID);
				// An unknown item gives nothing and shows no panel.
				if (itemData == null)
					return;
				ItemManager.Instance().AddItemToBag(itemData.item, _reward.amount);
				break;
		}
		// Currencies are named by key; items by their itemID.
		string name = key != null ? Language.Get(key, "Menu") : Language.Get(_reward.itemID, "Item");
		MenuSystem ms = MenuSystem.Instance();
		ms.dailyRewardPanel.ShowMenu();
		MessageManager.Instance().AddOKMessage(Language.Get("Message", "Menu"),
			string.Format(Language.Get("DailyRewardTip", "Tip"), _day, _reward.amount, name), (Action)ms.dailyRewardPanel.HideMenu);
	}
}
