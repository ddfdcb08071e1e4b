using UnityEngine;

// Three cats of a kind call a reinforcement: the combo ship with that cat's weapon; the combo lost sends it away.
[System.Serializable]
public class ComboReinforcementMgr : MonoBehaviour
{
	private static ComboReinforcementMgr instance;

	public WeaponType curType = WeaponType.None;

	public static ComboReinforcementMgr Instance ()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(ComboReinforcementMgr)) as ComboReinforcementMgr;
		return instance;
	}

	public virtual void Check (WeaponType _type)
	{
		Ship ship = PlayerController.Instance().ship;
		// Nothing happens without a ship, for the type already called, or below player level 3.
		if (ship == null || curType == _type || Database.Instance().GetPlayerLevel() < 3)
			return;
		curType = _type;
		ship.InitComboShip(_type);
	}

	public virtual void Reset ()
	{
		Ship ship = PlayerController.Instance().ship;
		if (curType != WeaponType.None && ship != null)
			ship.HideComboShip();
		// Clearing the type lets the next combo of any kind call again.
		curType = WeaponType.None;
	}
}
