using System;
using UnityEngine;

// The fish shop: STUN_New's ShopPanel (Google billing) with its pack buttons; the first button is the
// once-only small fish pack, greyed once it has been got.
[Serializable]
public class FishPanel : ShopPanel
{
	public CustomButton[] shopItemBtns;
	public CustomButton greyBtn;

	public override void Start()
	{
		base.Start();
		// Button 0 is the one-time special pack. Each button i from 1 on buys shopItems[i - 1], so
		// shopItems needs at least shopItemBtns.Length - 1 entries.
		shopItemBtns[0].releaseFunc = ShopManager.Instance().specialPack.BuyOnce;
		for (int i = 1; i < shopItemBtns.Length; i++)
			shopItemBtns[i].releaseFunc = shopItems[i - 1].Buy;
	}

	public override void RefreshMenu()
	{
		bool got = PresentManager.Instance().GetPresentGot(PresentType.SmallFish);
		// Once the small fish pack has been got, the grey button stands in for button 0.
		shopItemBtns[0].gameObject.SetActive(!got);
		greyBtn.gameObject.SetActive(got);
		UpdateMenu();
	}
}
