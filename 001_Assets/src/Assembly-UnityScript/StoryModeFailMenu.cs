/*
 * Shows the story-mode failure screen. ShowMenu activates it, replaces any earlier level preview
 * with a fresh copy of the current level's preview under bgTransform, and refreshes the upgrade
 * badges. The buttons wired in Start either open upgrade menus over this screen or hide it and
 * slide the game to the base or the cat slot menu.
 */
using UnityEngine;
using System;

[System.Serializable]
public class StoryModeFailMenu : MonoBehaviour
{
	public CustomButton okBtn;
	public CustomButton shipUpgradeBtn;
	public CustomButton catUpgradeBtn;
	public CustomButton toCatSlotBtn;
	public GameObject bgPreview;
	public UIButtonNum catUpgradeBtnNum;
	public UIButtonNum shipUpgradeBtnNum;
	public Transform bgTransform;

	public StoryModeFailMenu()
	{
	}

	public virtual void Start()
	{
		MenuSystem menuSystem  =  MenuSystem.Instance();
		this.okBtn.releaseFunc = new CallableAction(SlideToGotoBase);
		this.shipUpgradeBtn.releaseFunc = new CallableAction(menuSystem.shipUpgradeMenu.ShowMenu);
		this.catUpgradeBtn.releaseFunc = new CallableAction(menuSystem.catUpgradeMenu.ShowMenuWithCatBar);
		this.toCatSlotBtn.releaseFunc = new CallableAction(SlideToCatSlotMenu);
	}

	public virtual void Update()
	{
	}

	public virtual void ShowMenu()
	{
		this.gameObject.SetActive(true);
		// Destroys the preview from an earlier showing so copies do not pile up under bgTransform.
		if (this.bgPreview != null)
		    UnityEngine.Object.Destroy(this.bgPreview);
		this.bgPreview = (GameObject)UnityEngine.Object.Instantiate(EnemyManager.Instance().GetCurLevel().GetPreview());
		this.bgPreview.transform.parent = this.bgTransform;
		// Centres the new preview on its parent.
		this.bgPreview.transform.localPosition = Vector3.zero;
		this.UpdateLevelUpTimes();
	}

	public virtual void SlideToGotoBase()
	{
		this.gameObject.SetActive(false);
		GameManager.Instance().SlideToGotobase();
	}

	public virtual void SlideToCatSlotMenu()
	{
		this.gameObject.SetActive(false);
		GameManager.Instance().SlideToCatSlotMenu();
	}

	public virtual void UpdateLevelUpTimes()
	{
		int shipLevelUpTime  =  Database.Instance().GetCurShip().GetAvailableLevelUpTimes();
		this.shipUpgradeBtnNum.ShowWithNum(shipLevelUpTime);
		int weaponLevelUpTime  =  0;
		int i = 0;
		// Sums the available level-ups across the current team's filled weapon slots, indexing
		// WeaponManager.weapons by each slot's WeaponType value. For example, slots A, None and B
		// with 2 and 1 level-ups show 3.
		for (i = 0; i < Database.Instance().GetCurTeam().weapons.Length; i++)
			if (Database.Instance().GetCurTeam().weapons[i] != WeaponType.None) weaponLevelUpTime = weaponLevelUpTime + WeaponManager.Instance().weapons[(int)Database.Instance().GetCurTeam().weapons[i]].GetAvailableLevelUpTimes();
		this.catUpgradeBtnNum.ShowWithNum(weaponLevelUpTime);
	}


}
