/*
 * Shows every cat as a button with its avatar, white when bought and black otherwise, plus a flag
 * for a newly gotten cat. Pressing a bought cat stores it and opens its detail menu; any other cat
 * plays the error sound. The back button and the device back key both return to the ready menu.
 */
using System;
using UnityEngine;

/// <summary>
/// The cats room: every cat with its avatar (dark while not owned); an owned cat opens its detail menu.
/// </summary>
[Serializable]
public class CatsMenu : GameMenu
{
	public CustomButton backBtn;
	public CustomButton slotBtn;
	public CustomButton[] catBtns;
	public exSprite[] catAvatars;
	public GameObject[] newFlags;

	public WeaponType weapon = WeaponType.None;

	public override void Start()
	{
		backBtn.releaseFunc = SlideToReadyMenu;
		slotBtn.releaseFunc = SlideToSlotMenu;
		// Button i stands for the cat whose WeaponType value is i, so catBtns, catAvatars and
		// newFlags must follow the enum's order.
		for (int i = 0; i < catBtns.Length; i++)
			catBtns[i].releaseFunc = SelectCatFunc((WeaponType)i);
	}

	public override void ShowMenu()
	{
		base.ShowMenu();
		InputManager.Instance().ClearBackFunction();
		InputManager.Instance().AddBackFunction(SlideToReadyMenu);
		UpdateCats();
	}

	public virtual void SetCat(WeaponType _weapon)
	{
		weapon = _weapon;
	}

	public virtual void ShowDetailMenu()
	{
		UpdateCats();
		// UpdateCats runs first, so the avatars refresh even when no cat is set.
		if (weapon == WeaponType.None) return;
		CatDetailMenu detail = MenuSystem.Instance().catDetailMenu;
		detail.SetCat(weapon);
		detail.ShowMenu();
	}

	public virtual void SlideToSlotMenu()
	{
		MenuSystem ms = MenuSystem.Instance();
		// Points the slot menu's back button back to this menu before sliding there.
		ms.catSlotMenu.backBtn.releaseFunc = ms.catSlotMenu.SlideToCatsMenu;
		SlideTo(ms.catSlotMenu);
	}

	public virtual void SlideToReadyMenu()
	{
		SlideTo(MenuSystem.Instance().readyMenu);
	}

	void UpdateCats()
	{
		WeaponManager wm = WeaponManager.Instance();
		for (int i = 0; i < catBtns.Length; i++)
		{
			Weapon cat = wm.weapons[i];
			catAvatars[i].SetSprite(cat.GetAvatar().atlas, cat.GetAvatar().index, true);
			catAvatars[i].color = cat.itemState == ItemState.Bought ? Color.white : Color.black;
			newFlags[i].SetActive(cat.newGet == 1);
		}
	}

	Boo.Lang.ICallable SelectCatFunc(WeaponType _weapon)
	{
		return new CallableAction(() =>
		{
			if (WeaponManager.Instance().weapons[(int)_weapon].itemState != ItemState.Bought)
			{
				AudioManager am = AudioManager.Instance();
				am.PlaySound(am.errorClip);
				return;
			}
			SetCat(_weapon);
			ShowDetailMenu();
		});
	}
}
