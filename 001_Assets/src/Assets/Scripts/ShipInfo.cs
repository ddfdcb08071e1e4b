/*
 * Reads one hangar ship's record from the Database by id and changes its state. UpdateInfo
 * (through Init) must run first, because every other method reads shipData. Buy and PayToUnlock
 * charge the player through Pay. When Pay succeeds, Own marks the ship Bought, makes it the
 * current ship, saves, and reselects it on the ship board. Pay checks coins before fish and spends
 * nothing unless both suffice, so a player short of both is only told about coins.
 */
using System;
using UnityEngine;

// One ship preview on the hangar's ShipBoard (prefab "GamePlay/shipN_Previews"): its data, buying and unlocking.
[Serializable]
public class ShipInfo : MonoBehaviour
{
	public int id;
	public ShipData shipData;
	public ShipBoard shipBoard;
	public CatSelectBar catSelectBar;

	public virtual void Init()
	{
		UpdateInfo();
	}

	public virtual void UpdateInfo()
	{
		shipData = Database.Instance().GetShipByID(id);
	}

	public virtual void Buy()
	{
		// the ship sold for money goes through the pay SDK (ShopManager grants it when paid)
		if(id == 100005)
		{
			ShopManager.Instance().BuyShip();
			return;
		}
		if(Pay(shipData.coins, shipData.fish))
			Own();
	}

	public virtual void Unlock()
	{
		if(shipData.itemState == ItemState.Locked)
			shipData.itemState = ItemState.OnSale;
	}

	public virtual void PayToUnlock()
	{
		if(Pay(0, shipData.fish))
			Own();
	}

	public virtual void FreeUpgrade()
	{
		AudioManager am = AudioManager.Instance();
		shipData.Levelup();
		// Levelup runs first, so the level compared here is the new one, and reaching the max
		// level plays the max-upgrade sound instead.
		am.PlaySound(shipData.GetLevel() == shipData.GetMaxLevel() ? am.upgradeMaxClip : am.upgradeClip);
		Database.Instance().Save();
		shipBoard.SelectShip();
	}

	bool Pay(int _coins, int _fish)
	{
		Database data = Database.Instance();
		AudioManager am = AudioManager.Instance();
		MenuSystem ms = MenuSystem.Instance();
		if(data.player.GetCoins() < _coins)
			return Short("Insufficient coins.", ms.coinPanel.ShowMenu);
		if(data.player.GetFish() < _fish)
			return Short("Insufficient fish.", ms.fishPanel.ShowMenu);
		data.AddCoins(-_coins);
		data.AddFish(-_fish);
		am.PlaySound(am.upgradeClip);
		return true;
	}

	/// <summary>
	/// Always returns false so Pay can return it directly; _getNow goes to the message as its
	/// action, with the buttons labelled GET NOW and I SEE.
	/// </summary>
	bool Short(string _tip, object _getNow)
	{
		AudioManager am = AudioManager.Instance();
		am.PlaySound(am.errorClip);
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get(_tip, "Menu"), _getNow);
		MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
		return false;
	}

	void Own()
	{
		Database data = Database.Instance();
		shipData.itemState = ItemState.Bought;
		data.player.curShip = id;
		data.Save();
		shipBoard.SelectShip();
	}
}
