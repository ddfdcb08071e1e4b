using UnityEngine;

// A cat's mark on the in-game panel: its avatar, shown while that cat is aboard.
[System.Serializable]
public class WeaponSlot : MonoBehaviour
{
	public exSprite avatar;
	public WeaponType type = WeaponType.None;

	public virtual void SetWeapon (WeaponType _type)
	{
		type = _type;
		// Hidden for None; otherwise the avatar comes from the cat's entry in
		// WeaponManager.weapons, indexed by its WeaponType value.
		gameObject.SetActive(_type != WeaponType.None);
		if (_type != WeaponType.None)
			avatar.SetSprite(WeaponManager.Instance().weapons[(int)_type].GetAvatar().atlas, WeaponManager.Instance().weapons[(int)_type].GetAvatar().index, true);
	}
}
