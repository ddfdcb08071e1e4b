using System;
using UnityEngine;

// The stats of a ship (name, level, HP, damage, capacity) at its level plus _addLevel (0 now, 1 after an upgrade).
[Serializable]
public class ShipDetailPanel : MonoBehaviour
{
	public exSpriteFont tName;
	public exSpriteFont tLevel;
	public exSpriteFont tHP;
	public exSpriteFont tDamage;
	public exSpriteFont tCapacity;

	public virtual void UpdateDetail(ShipData _ship, int _addLevel)
	{
		// The level is capped at the maximum, so previewing an upgrade of a maxed ship shows the
		// maximum level again.
		int level = Mathf.Min(_ship.GetLevel() + _addLevel, _ship.GetMaxLevel());
		int capacity = _ship.levelCapacity;
		// Capacity is the base plus each level-up's gain below the level. For example, level 2
		// adds the gains of level-ups 0 and 1.
		for(int i = 0; i < level; i++)
			capacity += _ship.GetLevelupShip(i).levelCapacity;

		tName.text = _ship.name;
		// Levels are zero-based, so level 0 shows as "Lv.1".
		tLevel.text = string.Format("Lv.{0}", level + 1);
		tHP.text = _ship.GetHPByLevel(level).ToString();
		tDamage.text = _ship.GetDamageByLevel(level).ToString();
		tCapacity.text = capacity.ToString();
	}
}
