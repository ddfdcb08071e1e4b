/*
 * Every ShowNew method goes through Show. Show opens the panel and replaces the previous preview
 * object with the new one under previewPosition. It also shows the sprite icon if one is given,
 * hides the cat description and plays a sound. Next either asks showNewItemFunc for another
 * result, counting times down, or hides the panel. HideMenu destroys the preview, resets times and
 * isTenGacha, and runs afterHideMenuFunc once.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows what a slot or a present gave, one result at a time; OK shows the next while times are left.
/// </summary>
[Serializable]
public class SlotPanel : BasePanel
{
	public CustomButton okBtn;
	public Transform previewPosition;
	public exSprite icon;
	public exSprite coinSprite;
	public exSprite fishSprite;
	public exSpriteFont textNum;
	public exSpriteFont textTip;
	public CatDescription catDescription;

	public int times = 1;
	public bool isTenGacha = false;
	public Action showNewItemFunc;
	public Action afterHideMenuFunc;

	private GameObject preview;

	public override void Start()
	{
		base.Start();
		okBtn.releaseFunc = Next;
	}

	public virtual void ShowNewItem(ItemData _item, int _num)
	{
		Show(null, _item.graphics, _num, ItemManager.Instance().GetItemDescription(_item.id));
	}

	public virtual void ShowNewCat(WeaponType _weapon, bool _owned)
	{
		WeaponManager wm = WeaponManager.Instance();
		Item toy = ItemManager.Instance().GetItemInfoFromCatType(_weapon);
		// An owned cat shows its toy item's description with x7; a new cat shows no count and the
		// got text.
		if (_owned)
			Show(wm.CreateWeaponPreview(_weapon, wm.weapons[(int)_weapon].GetLevel()), null, 7, ItemManager.Instance().GetItemDescription(toy.itemID));
		else
			Show(wm.CreateWeaponPreview(_weapon, wm.weapons[(int)_weapon].GetLevel()), null, 0, Language.Get("YouHaveGot", "Tip"));
		catDescription.gameObject.SetActive(true);
		catDescription.SetCat(_weapon);
	}

	public virtual void ShowNewCoins(int _num)
	{
		Show(null, coinSprite, _num, Language.Get("coins", "Menu"));
	}

	public virtual void ShowNewFish(int _num)
	{
		Show(null, fishSprite, _num, Language.Get("fish", "Menu"));
	}

	public virtual void ShowNewShip(int _index)
	{
		// Ship ids are offset by 100000, so index 2 looks up ship 100002.
		ShipData ship = Database.Instance().GetShipByID(100000 + _index);
		Show((GameObject)Instantiate(ship.GetPreview()), null, 0, ship.name);
	}

	void Show(GameObject _preview, exSprite _sprite, int _num, string _tip)
	{
		base.ShowMenu();
		if (preview != null)
			Destroy(preview);
		preview = _preview;
		if (preview != null)
		{
			preview.transform.parent = previewPosition;
			preview.transform.localPosition = Vector3.zero;
			preview.transform.localScale = new Vector3(1, 1, 1);
		}
		icon.gameObject.SetActive(_sprite != null);
		if (_sprite != null)
			icon.SetSprite(_sprite.atlas, _sprite.index, true);
		catDescription.gameObject.SetActive(false);
		// A count of zero or less leaves the number blank.
		textNum.text = _num > 0 ? string.Format("x{0}", _num) : string.Empty;
		textTip.text = _tip;
		AudioManager am = AudioManager.Instance();
		am.PlaySound(am.upgradeClip);
	}

	public virtual void Next()
	{
		// Only a ten-gacha draws again: with times at 10, nine more results come before OK hides
		// the panel.
		if (isTenGacha && times > 1 && showNewItemFunc != null)
		{
			times--;
			showNewItemFunc();
		}
		else
			HideMenu();
	}

	public override void HideMenu()
	{
		base.HideMenu();
		if (preview != null)
			Destroy(preview);
		times = 1;
		isTenGacha = false;
		// Cleared before the call so the callback runs only once, even if it hides the panel
		// again.
		Action func = afterHideMenuFunc;
		afterHideMenuFunc = null;
		if (func != null)
			func();
	}
}
