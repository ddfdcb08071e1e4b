/*
 * One cat's config entry: name, coins, fish, required level, level-up costs and damage figures.
 */
using UnityEngine;

[System.Serializable]
public class CatConfigData {
	public WeaponType type;
	public string name;
	public int coins;
	public int fish;
	public int requireLevel;
	public LevelupCost[] levelupCost;
	public float damage;
	public float levelDamage;
}
