using UnityEngine;

// The limited-time sale: the discounted shop pack with its new and old price; the hangar's discount button opens it.
[System.Serializable]
public class DiscountPanel : BasePanel
{
	public CustomButton buyBtn;
	public exSpriteFont tNewPrice;
	public exSpriteFont tOldPrice;
	public ShopPack shopPack;

	public override void Start()
	{
		base.Start();
		buyBtn.releaseFunc = Buy;
	}

	public virtual void SetShopPack(ShopPack _pack)
	{
		shopPack = _pack;
	}

	public virtual void SetDiscount(float _newPrice, float _oldPrice)
	{
		// Setting a discount also reveals the hangar's discount button and points it at this
		// panel, so the button stays hidden until this runs.
		tNewPrice.text = _newPrice.ToString();
		tOldPrice.text = _oldPrice.ToString();
		CustomButton discountBtn = MenuSystem.Instance().readyMenu.discountBtn;
		discountBtn.gameObject.SetActive(true);
		discountBtn.releaseFunc = ShowMenu;
	}

	/// <summary>
	/// The purchase goes through the pack given by SetShopPack, so that must be set first.
	/// </summary>
	public virtual void Buy()
	{
		shopPack.Buy();
		HideMenu();
	}
}
