/*
 * Shows one owned cat: SetCat picks the cat, then ShowMenu fills the description and builds a
 * preview at the cat's current level under catPosition. The upgrade button hides this panel and
 * hands the same cat to the upgrade menu.
 */
using System;
using UnityEngine;

/// <summary>
/// One owned cat: its preview and description, with the way to its upgrade.
/// </summary>
[Serializable]
public class CatDetailMenu : BasePanel
{
	public CatDescription catDescription;
	public Transform catPosition;
	public CustomButton upgradeBtn;

	/// <summary>
	/// Stays None until SetCat is called; ShowMenu uses whatever cat was last set.
	/// </summary>
	private WeaponType weapon = WeaponType.None;
	private GameObject catPreview;

	public override void Start()
	{
		base.Start();
		upgradeBtn.releaseFunc = ShowUpgradeMenu;
	}

	public virtual void SetCat(WeaponType _weapon)
	{
		weapon = _weapon;
	}

	public override void ShowMenu()
	{
		base.ShowMenu();
		WeaponManager wm = WeaponManager.Instance();
		catDescription.SetCat(weapon);
		// Without this, showing the menu again would stack previews under catPosition.
		if (catPreview != null)
			Destroy(catPreview);
		catPreview = wm.CreateWeaponPreview(weapon, wm.weapons[(int)weapon].GetLevel());
		catPreview.transform.parent = catPosition;
		catPreview.transform.localPosition = Vector3.zero;
		catPreview.transform.localScale = new Vector3(1, 1, 1);
	}

	public virtual void ShowUpgradeMenu()
	{
		HideMenu();
		CatUpgradeMenu upgradeMenu = MenuSystem.Instance().catUpgradeMenu;
		upgradeMenu.SetCat(weapon);
		upgradeMenu.ShowMenu();
	}
}
