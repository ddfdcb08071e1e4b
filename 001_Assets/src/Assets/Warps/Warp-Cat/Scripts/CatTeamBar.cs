/*
 * Shows a team's weapons in the first slots, hides the rest and marks each slot that holds the
 * selected weapon. A released slot selects its weapon and then calls the callback set through
 * SetReleaseFunction.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

/// <summary>
/// The cats of a team in a row of CatTeamSlots; a tapped slot becomes the selected weapon.
/// </summary>
[Serializable]
public class CatTeamBar : MonoBehaviour
{
	public CatTeamSlot[] teamSlots;
	public WeaponType weapon = WeaponType.None;

	private Action<CatTeamSlot> releaseFunction;

	public virtual void UpdateTeam(CatTeam _team)
	{
		for (int i = 0; i < teamSlots.Length; i++)
		{
			teamSlots[i].gameObject.SetActive(i < _team.weapons.Length);
			if (i < _team.weapons.Length)
			{
				teamSlots[i].SetCat(_team.weapons[i]);
				// The slot's callback field takes a Boo callable, so SlotReleased is coerced to
				// that type.
				teamSlots[i].releaseFunc = (Boo.Lang.ICallable)RuntimeServices.Coerce((Action<CatTeamSlot>)SlotReleased, typeof(Boo.Lang.ICallable));
			}
		}
		// An empty team keeps the weapon selected before.
		if (_team.weapons.Length > 0)
			weapon = _team.weapons[0];
		Refresh();
	}

	public virtual void SetReleaseFunction(Action<CatTeamSlot> _func)
	{
		releaseFunction = _func;
	}

	protected virtual void Refresh()
	{
		for (int i = 0; i < teamSlots.Length; i++)
			if (weapon != WeaponType.None && teamSlots[i].GetWeapon() == weapon)
				teamSlots[i].Selected();
			else
				teamSlots[i].Unselected();
	}

	void SlotReleased(CatTeamSlot _slot)
	{
		weapon = _slot.GetWeapon();
		// The marks are updated before the callback, so it already sees the new selection.
		Refresh();
		if (releaseFunction != null)
			releaseFunction(_slot);
	}
}
