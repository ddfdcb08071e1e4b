using UnityEngine;
using System;

// One cat of the player (WeaponManager.weapons, indexed by WeaponType): owned or not, level, mood and its config
// (level-up costs, damage), read from the cat config by LoadConfig.
[Serializable]
public class Weapon
{
	public WeaponType type;
	public int level;
	public ItemState itemState = ItemState.Locked;
	public int newGet;
	public int mood;
	public int moodPoint;
	public int useTimes;
	public LevelupCost[] levelupCost = new LevelupCost[0];
	public float damage;
	public float levelDamage;
	public GameObject preview;
	public exSprite avatar;

	public Weapon()
	{
	}

	public Weapon(WeaponType _type)
	{
		type = _type;
	}

	public virtual void LoadConfig(CatConfigData _cfg)
	{
		levelupCost = _cfg.levelupCost;
		damage = _cfg.damage;
		levelDamage = _cfg.levelDamage;
	}

	// the cat as the menus show it (a prefab: Instantiate it)
	public virtual GameObject GetPreview()
	{
		if (preview == null)
			preview = Resources.Load("GamePlay/" + type + "_Previews", typeof(GameObject)) as GameObject;
		return preview;
	}

	// the cat's face sprite (atlas and index)
	public virtual exSprite GetAvatar()
	{
		return avatar;
	}

	public virtual void SetLevel(int _level)
	{
		level = _level;
	}

	public virtual int GetLevel()
	{
		return level;
	}

	public virtual int GetMaxLevel()
	{
		// The max level is never above the number of cost entries, so levelupCost[_level] below it
		// is in range.
		return Mathf.Min(levelupCost.Length, WeaponManager.Instance().catMaxLevel);
	}

	public virtual LevelupCost GetLevelupCost()
	{
		return GetLevelupCost(GetLevel());
	}

	// the cost of going from _level to _level + 1 (nothing at the max level)
	public virtual LevelupCost GetLevelupCost(int _level)
	{
		if (_level >= GetMaxLevel())
			return new LevelupCost();
		return levelupCost[_level];
	}

	// an evolution is the level-up that takes the cat's fossils
	public virtual bool GetEvolve()
	{
		return GetLevelupCost().blueprint > 0;
	}

	// how many level-ups the player's coins, fish and fossils pay for
	public virtual int GetAvailableLevelUpTimes()
	{
		Database db = Database.Instance();
		ItemData fossil = db.GetCatFossilData(type);
		// A cat without fossil data counts as having none.
		int fossils = fossil != null ? ItemManager.Instance().GetItemNumInBag(fossil.item.itemID) : 0;
		LevelupCost sum = new LevelupCost();
		// Costs are added level by level; the first sum the player cannot pay stops the count.
		// With 250 coins and three levels at 100 each, the sums are 100, 200 and 300, which gives
		// 2.
		for (int i = GetLevel(); i < GetMaxLevel(); i++)
		{
			sum.coins += GetLevelupCost(i).coins;
			sum.fish += GetLevelupCost(i).fish;
			sum.blueprint += GetLevelupCost(i).blueprint;
			if (sum.coins > db.player.GetCoins() || sum.fish > db.player.GetFish() || sum.blueprint > fossils)
				return i - GetLevel();
		}
		return GetMaxLevel() - GetLevel();
	}

	public virtual void Levelup()
	{
		// Clamped, so a level-up at the max level leaves the level unchanged.
		SetLevel(Mathf.Min(GetLevel() + 1, GetMaxLevel()));
	}

	public virtual void LevelupMax()
	{
		SetLevel(GetMaxLevel());
	}

	public virtual void AddUseTimes()
	{
		useTimes++;
	}

	// damage (or healing) per second at a level
	public virtual float GetDps(int _level)
	{
		// Linear in the level: a damage of 10 and a levelDamage of 2 give 16 at level 3.
		return damage + levelDamage * _level;
	}
}
