using UnityEngine;

// A place for a cat on the ship in game: it holds the cat's weapon data, the cat object made from the cat prefab
// ("GamePlay/Cats/<WeaponType>") and its CatController; the frame shows while the slot is shown.
[System.Serializable]
public class EquipSlot : MonoBehaviour
{
	public Weapon weapon;
	public GameObject weaponObj;
	public CatController cat;
	public GameObject frame;

	public virtual bool IsEmpty ()
	{
		return weaponObj == null;
	}

	public virtual void SetWeapon (Weapon _weapon)
	{
		// Taken before Clear empties the slot; a slot without a cat counts as having no old type.
		WeaponType oldType = weapon != null && weaponObj != null ? weapon.type : WeaponType.None;
		Clear();
		if (_weapon != null && _weapon.type != WeaponType.None)
			PutCat(_weapon);
		// three of a kind aboard, or no more
		InputManager im = InputManager.Instance();
		// Only slots gathered by InputManager.GameStart take part in the three-of-a-kind count.
		if (im.equipSlots == null || System.Array.IndexOf(im.equipSlots, this) < 0)
			return;
		// The old type is checked again when it left the slot, so losing a cat can end that type's
		// combo.
		if (oldType != WeaponType.None && (weapon == null || weapon.type != oldType))
			im.CheckCombine(oldType);
		if (weapon != null)
			im.CheckCombine(weapon.type);
	}

	private void PutCat (Weapon _weapon)
	{
		Object prefab = Resources.Load("GamePlay/Cats/" + _weapon.type.ToString());
		// If there is no prefab for the type, the slot stays empty and its frame stays shown.
		if (prefab == null)
			return;
		weapon = _weapon;
		weaponObj = (GameObject)Instantiate(prefab, transform.position + new Vector3(0, 0, -1), Quaternion.identity);
		weaponObj.transform.parent = transform;
		cat = weaponObj.GetComponent(typeof(CatController)) as CatController;
		if (cat != null)
		{
			cat.type = _weapon.type;
			GameManager gm = GameManager.Instance();
			// An owned cat uses its saved level; otherwise the level comes from the weapon.
			cat.SetLevel(gm.HasCat(_weapon.type) ? gm.GetCatLevel(_weapon.type) : _weapon.GetLevel());
		}
		Hide();
	}

	public virtual void Clear ()
	{
		if (weaponObj != null)
			Destroy(weaponObj);
		weaponObj = null;
		weapon = null;
		cat = null;
		Show();
	}

	public virtual void Show ()
	{
		if (frame != null)
			frame.SetActive(true);
	}

	public virtual void Hide ()
	{
		if (frame != null)
			frame.SetActive(false);
	}
}
