/*
 * Fills the cat's four labels with its localized name, shown level, damage per second and
 * description, for its current level or a later one.
 */
using UnityEngine;

/// <summary>
/// Name, level and strength (damage per second) of a cat, now or some levels on.
/// </summary>
[System.Serializable]
public class CatDescription : MonoBehaviour
{
	public exSpriteFont textName;
	public exSpriteFont textLevel;
	public exSpriteFont textDPS;
	public exSpriteFont textDescription;

	public virtual void SetCat(WeaponType _weapon)
	{
		SetCat(_weapon, 0, false);
	}

	public virtual void SetCat(WeaponType _weapon, int _addLevel, bool _next)
	{
		if (_weapon == WeaponType.None) return;
		WeaponManager wm = WeaponManager.Instance();
		// Levels here are counted from zero, so the label shows level + 1: for example, current
		// level 3, two added levels and _next make 6, unless catMaxLevel is lower.
		int level = Mathf.Min(wm.weapons[(int)_weapon].GetLevel() + _addLevel + (_next ? 1 : 0), wm.catMaxLevel);
		textName.text = Language.Get(_weapon.ToString(), "Cat");
		textLevel.text = string.Format("{0}{1}", Language.Get("Level", "Menu"), level + 1);
		textDPS.text = wm.GetCatDps(_weapon, level).ToString("n0");
		textDescription.text = Language.Get(_weapon.ToString() + "_Description", "Cat");
	}
}
