using System;
using UnityEngine;

// The ready panel's slot showing the ship item the player has equipped (icon and count).
[Serializable]
public class ShipSkillSelectSlot : MonoBehaviour
{
	public exSprite icon;
	public exSpriteFont tCount;

	public virtual void UpdateSlot()
	{
		Database database = Database.Instance();
		// With no item, the icon and count are hidden.
		bool equipped = database.player.item != ShipSkillType.None;
		icon.gameObject.SetActive(equipped);
		tCount.gameObject.SetActive(equipped);
		if(!equipped)
			return;

		// The enum value indexes shipSkills, so the array order must follow ShipSkillType.
		ShipSkillData sData = database.shipSkills[(int)database.player.item];
		icon.SetSprite(sData.graphics.atlas, sData.graphics.index, true);
		tCount.text = string.Format("x{0}", sData.count);
	}
}
