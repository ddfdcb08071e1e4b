using System;

// The daily reward chain in the save file (DailyRewardManager's state).
[Serializable]
public class DailyRewardInfo
{
	public int currentRewardLevel;
	public DateTime mostRecentRewardGivenTime;
	public DateTime previousRewardTime;
}
