/*
 * Pairs a cat type with whether the player already owned it, for a single slot-panel reveal.
 */
using UnityEngine;

[System.Serializable]
public class CatSlotInfo {
	public WeaponType weaponType;
	public bool isOwned;
	
	public CatSlotInfo(WeaponType _weaponType, bool _isOwned){
		weaponType = _weaponType;
		isOwned = _isOwned;
	}
}
