using System;

// One ship item (skill) in the save file (GameData.shipSkills, in ShipSkillType order).
[Serializable]
public class ShipSkillInfoData
{
	public ShipSkillType type;
	public int level;
	public ItemState itemState;
	public int count;

	public ShipSkillInfoData()
	{
	}

	public ShipSkillInfoData(ShipSkillData _skill)
	{
		type = _skill.type;
		level = _skill.level;
		itemState = _skill.itemState;
		count = _skill.count;
	}
}
