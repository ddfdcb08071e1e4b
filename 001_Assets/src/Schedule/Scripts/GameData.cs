using System;

// The save file's content, as ProfileManager builds it from the Database and the managers (XML through XmlSaver).
[Serializable]
public class GameData
{
	public string key;
	public string deviceId;
	public string playerObjId;
	public PlayerData playerData;
	public CatData[] cats;
	public ShipInfoData[] ships;
	public ShipSkillInfoData[] shipSkills;
	public int[] tutorials;
	public UpdateBonusRecord[] updateBonus;
	public TransactionRecord curTransaction;
	public TransactionRecord[] transactions;
	public int curMissionIndex;
	public int[] missionState;
	public DailyRewardInfo dailyRewardData;
	public string discountInfo;
}
