/*
 * Init places the ship at the given position or a fixed default and destroys any cat it carried.
 * It then loads a new cat from Resources by the weaponType that SetWeapon stored, so SetWeapon
 * must run first. Hide destroys the cat and deactivates the ship.
 */
using UnityEngine;

// The reinforcement that a combo calls: it flies in beside the ship carrying a cat of the combo's kind.
[System.Serializable]
public class ComboShip : MonoBehaviour
{
	public WeaponType weaponType = WeaponType.None;
	public GameObject weaponObj;

	public virtual void SetWeapon (WeaponType _weaponType)
	{
		weaponType = _weaponType;
	}

	public virtual void Init (SecondaryShipPos _pos)
	{
		gameObject.SetActive(true);
		transform.localPosition = _pos != null ? _pos.GetPosition() : new Vector3(-60, -80, 0);
		if (weaponObj != null)
			Destroy(weaponObj);
		Object prefab = Resources.Load("GamePlay/Cats/" + weaponType.ToString());
		if (prefab == null)
			return;
		weaponObj = (GameObject)Instantiate(prefab, transform.position + new Vector3(0, 0, -1), Quaternion.identity);
		weaponObj.transform.parent = transform;
		CatController cat = weaponObj.GetComponent(typeof(CatController)) as CatController;
		if (cat != null)
		{
			cat.type = weaponType;
			GameManager gm = GameManager.Instance();
			// A kind the player doesn't own gets level 0 before the power-up.
			cat.SetLevel(gm.HasCat(weaponType) ? gm.GetCatLevel(weaponType) : 0);
			cat.PowerUp();
		}
	}

	public virtual void Hide ()
	{
		if (weaponObj != null)
			Destroy(weaponObj);
		weaponObj = null;
		gameObject.SetActive(false);
	}
}
