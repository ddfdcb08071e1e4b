/*
 * Shows a preview model for a weapon type inside an equip button and switches an optional SelectUI
 * between its empty and filled look. A preview is rebuilt only when the type changes, replacing
 * any earlier instance, and the None type tears the preview down.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class EquipSlotPreview : CustomButton
{
	public SelectUI selectUI;

	private GameObject weaponObj;

	private Weapon weapon;

	public EquipSlotPreview()
	{
	}

	public virtual void SetCat(WeaponType _weaponType)
	{
		WeaponManager weaponManager = WeaponManager.Instance();
		if (_weaponType != WeaponType.None)
		{
			// Reuses the existing preview when the same type is set again, so repeated calls do
			// not destroy and recreate it.
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(weapon, null) || weapon.type != _weaponType)
			{
				weapon = weaponManager.weapons[(int)_weaponType];
				if (weaponObj != null)
					UnityEngine.Object.Destroy(weaponObj);
				weaponObj = (GameObject)UnityEngine.Object.Instantiate(weapon.GetPreview());
				weaponObj.transform.parent = transform;
				weaponObj.transform.localPosition = new Vector3(0f, 0f, -2f);
				weaponObj.transform.localScale = transform.localScale;
				// Hides the selection marker and its empty state while a weapon preview is shown.
				Hide();
			}
		}
		else
		{
			// The None type removes the preview and shows the empty state instead.
			if (weaponObj != null)
				UnityEngine.Object.Destroy(weaponObj);
			weapon = null;
			Show();
		}
	}

	private void Show()
	{
		if (selectUI != null)
		{
			selectUI.ShowEmpty();
			selectUI.Show();
		}
	}

	private void Hide()
	{
		if (selectUI != null)
		{
			selectUI.Hide();
			selectUI.HideEmpty();
		}
	}
}
