using UnityEngine;

/// <summary>
/// One cat of a team in a CatTeamBar; its button shows the cat and, when tapped, calls releaseFunc with this slot.
/// </summary>
[System.Serializable]
public class CatTeamSlot : MonoBehaviour
{
	public EquipSlotPreview btn;
	public bool locked = false;
	public bool alive = true;
	public Boo.Lang.ICallable releaseFunc;

	protected WeaponType weapon = WeaponType.None;

	public virtual void Start()
	{
		// The button tap is routed through Select so the slot checks apply first.
		btn.releaseFunc = (System.Action)Select;
	}

	public virtual void SetCat(WeaponType _weapon)
	{
		weapon = _weapon;
		btn.SetCat(_weapon);
	}

	public virtual WeaponType GetWeapon()
	{
		return weapon;
	}

	public virtual void Select()
	{
		// A tap is ignored on a locked, dead or empty slot; otherwise the listener receives this
		// slot as its only argument.
		if (locked) return;
		if (!alive) return;
		if (weapon == WeaponType.None) return;
		if (releaseFunc != null)
			releaseFunc.Call(new object[] { this });
	}

	public virtual void Selected()
	{
		btn.transform.localScale = new Vector3(1.2f, 1.2f, 1);
	}

	public virtual void Unselected()
	{
		btn.transform.localScale = new Vector3(1, 1, 1);
	}
}
