using UnityEngine;

// one day's reward of the daily reward chain (RewardConfig.configData[day])
[System.Serializable]
public class CReward {
	public ERewardType type;
	public int amount;
	public string itemID;		// ERewardType.Item: the item given (ItemConfig id)
}
