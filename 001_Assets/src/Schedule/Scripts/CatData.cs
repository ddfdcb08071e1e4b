using System;

// One cat in the save file (GameData.cats, in WeaponType order).
[Serializable]
public class CatData
{
	public WeaponType type;
	public int level;
	public int itemState;
	public int newGet;
	public int mood;
	public int moodPoint;
	public int useTimes;

	public CatData()
	{
	}

	public CatData(Weapon _weapon)
	{
		type = _weapon.type;
		level = _weapon.GetLevel();
		itemState = (int)_weapon.itemState;
		newGet = _weapon.newGet;
		mood = _weapon.mood;
		moodPoint = _weapon.moodPoint;
		useTimes = _weapon.useTimes;
	}
}
