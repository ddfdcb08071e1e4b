/*
 * One shop entry that either sells fish through Google Play billing or trades the player's fish
 * for coins or stamina. LoadConfig finds the config entry matching this pack's product and fills
 * the amounts from its type. CheckDiscount can then rewrite amounts, prices, labels and the
 * product id from the first active discount, and RecoverFromDiscount undoes those edits. Buy reads
 * the same configured detail to choose between starting a billing request and spending fish.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ShopPack : MonoBehaviour
{
	public int coins;
	public int fish;
	public int stamina;
	public int payFish;
	public float payMoney;
	public exSprite iconGet; // the icon for getting item
	public exSprite iconPay; // the icon for paying
	public exSpriteFont textPay;
	public exSpriteFont textGet;
	public string product;

	public exSprite graphics;
	// for special fish dailypack
	public exSpriteFont tDiscount;
	public string discountPrice;
	public string discountProductId;
	public int discountAmount;

	// added for IAP
	public string originalProductId;
	/// <summary>
	/// Together with originalProductId and originalPrice, this is what RecoverFromDiscount restores
	/// after CheckDiscount swaps a billing pack to the special pack id.
	/// </summary>
	public int originalAmount;
	public string originalPrice;

	// added for CN
	public string cnProduct;
	public string cnProductName;
	/// <summary>
	/// Set by LoadConfig and read by Buy and RequestDeal, so LoadConfig must run before either of
	/// them.
	/// </summary>
	public ShopIAPItem detail;
	public Database data;
	public float price;
	public string priceString;

	// if it's an iap item
	public bool iap = false;
	public exSpriteFont tSave;

	public virtual void Start()
	{
	}

	public virtual void SetCoins(int _coins)
	{
		coins = _coins;
	}

	public virtual void SetCookies(int _cookies)
	{
		stamina = _cookies;
	}

	public virtual void SetFish(int _fish)
	{
		fish = _fish;
	}

	public virtual void SetPayFish(int _payFish)
	{
		payFish = _payFish;
	}

	public virtual void SetDiscountFish(int _payFish)
	{
		payFish = _payFish;
	}

	public virtual void LoadConfig()
	{
		tDiscount.gameObject.SetActive(false);
		// The scan does not stop at a match, so if several entries share this product the last one
		// wins. With no match, detail and the amounts keep their prior values.
		for (int i = 0; i < ConfigHelper.Instance().shopConfig.configData.Length; i++)
		{
			if (ConfigHelper.Instance().shopConfig.configData[i].product == product)
			{
				detail = ConfigHelper.Instance().shopConfig.configData[i].detail;
				Hashtable info = detail.GetProduct();
				if (object.Equals(info["type"], "iapfish"))
				{
					SetFish(System.Convert.ToInt32(info["fish"]));
					float saveRate = System.Convert.ToSingle(info["save"]);
					if (saveRate > 0)
					{
						tSave.transform.parent.gameObject.SetActive(true);
						// P0 formats the rate as a whole percentage in the current culture, so a
						// rate of 0.25 shows as 25 percent with a leading plus.
						tSave.text = string.Format("+{0}", saveRate.ToString("P0"));
					}
					else
					{
						tSave.transform.parent.gameObject.SetActive(false);
					}
				}
				else if (object.Equals(info["type"], "fishbuycoins"))
				{
					SetCoins(System.Convert.ToInt32(info["coins"]));
					SetPayFish(System.Convert.ToInt32(info["payFish"]));
				}
				else if (object.Equals(info["type"], "fishbuycookies"))
				{
					SetCookies(System.Convert.ToInt32(info["cookies"]));
					SetPayFish(System.Convert.ToInt32(info["payFish"]));
				}
			}
		}
	}

	public virtual void RecoverFromDiscount()
	{
		if (iap)
		{
			// A billing pack is reverted to its original id, amount and price text only when store
			// prices have been fetched and it currently carries the special id.
			if (ShopManager.Instance().gotPrice && product == "com.nk.fishpackSpecial")
			{
				product = originalProductId;
				fish = originalAmount;
				textGet.text = "x" + fish;
				textPay.text = originalPrice;
				tDiscount.gameObject.SetActive(false);
			}
		}
		else
		{
			tDiscount.gameObject.SetActive(false);
			// Returns the pay label to x 0, undoing the -50 shift that CheckDiscount applies to
			// fish-priced packs.
			var position = textPay.transform.localPosition;
			position.x = 0;
			textPay.transform.localPosition = position;
		}
	}

	public virtual void CheckDiscount()
	{
		var m = MenuSystem.Instance();
		var data = ProfileManager.Instance();
		var discountCount = data.getDiscountCount();
		if (discountCount > 0)
		{
			// Only the first discount entry is considered. A null entry or a missing
			// productCategory ends the method without changes.
			var saleData = data.getDiscountInfoByIndex(0);
			print("discount: " + saleData);
			if (saleData == null)
				return;
			string productCategory = saleData["productCategory"] as string;
			print("productCategory: " + productCategory);
			print("product: " + product);
			if (productCategory == null)
				return;
			// Handle special case: for special fish, only need to update the discount label text.
			var sm = ShopManager.Instance();
			float newPrice = 0f;
			float oldPrice = 0f;
			// This float shadows the fish field, which is therefore written through this.fish
			// below.
			float fish = 0f;
			// A pack already switched to the special id reapplies the discount label, the amount
			// and the -70 pay label shift, independently of the category match below.
			if (this.product == "com.nk.fishpackSpecial" && sm.gotPrice)
			{
				newPrice = System.Convert.ToSingle(saleData["newPrice"]);
				oldPrice = System.Convert.ToSingle(saleData["oldPrice"]);
				fish = System.Convert.ToSingle(saleData["amount"]);
				discountPrice = ShopManager.Instance().specialFishPrice;
				tDiscount.text = discountPrice;
				discountAmount = (int)fish;
				this.fish = discountAmount;
				this.textGet.text = "x" + this.fish;
				this.textPay.text = originalPrice;
				this.tDiscount.gameObject.SetActive(true);
				var textPos = this.textPay.transform.localPosition;
				textPos.x = -70;
				this.textPay.transform.localPosition = textPos;
			}
			// The pack whose product equals the discount category takes the discount. Billing
			// packs are switched to the special id and keep the original price on the pay label
			// beside the discount price.
			if (this.product == productCategory)
			{
				newPrice = System.Convert.ToSingle(saleData["newPrice"]);
				oldPrice = System.Convert.ToSingle(saleData["oldPrice"]);
				fish = System.Convert.ToSingle(saleData["amount"]);
				print("newPrice: " + newPrice);
				print("oldPrice: " + oldPrice);
				if (this.iap)
				{
					if (sm.gotPrice)
					{
						print("discountPrice: " + sm.specialFishPrice);
						print("fish: " + fish);
						discountPrice = ShopManager.Instance().specialFishPrice;
						tDiscount.text = discountPrice;
						this.product = "com.nk.fishpackSpecial";
						discountAmount = (int)fish;
						this.fish = discountAmount;
						this.textGet.text = "x" + this.fish;
						this.textPay.text = originalPrice;
						this.tDiscount.gameObject.SetActive(true);
						var textPos = this.textPay.transform.localPosition;
						textPos.x = -70;
						this.textPay.transform.localPosition = textPos;
					}
				}
				else
				{
					// Fish-priced packs choose coins or stamina by a substring of the product id.
					// For example, amount 5000 and newPrice 30 on a coins pack give coins 5000,
					// fish 0, stamina 0 and payFish 30, with fractions truncated.
					this.tDiscount.gameObject.SetActive(true);
					var textPos = this.textPay.transform.localPosition;
					textPos.x = -50;
					this.textPay.transform.localPosition = textPos;
					if (product.Contains("coins"))
					{
						SetCoins((int)fish);
						SetFish(0);
						SetCookies(0);
						SetDiscountFish((int)newPrice);
					}
					else if (product.Contains("stamina"))
					{
						SetCookies((int)fish);
						SetCoins(0);
						SetFish(0);
						SetDiscountFish((int)newPrice);
					}
				}

				// The discount panel receives this pack on any category match, including a billing
				// pack whose prices are not fetched yet.
				m.discountPanel.SetShopPack(this); // for buying fish with fish
				m.discountPanel.SetDiscount(newPrice, oldPrice);
			}
		}
	}

	public virtual void RequestDeal()
	{
		string packPrice = null;
		// Stops before building any request when Google Play billing reports it is unavailable.
		if (!ShopManager.Instance().GooglePlayIABIsAvailable())
		{
			print("can't make store purchases");
			return;
		}
		packPrice = "1234567890";

		ShopIAPItem item = new ShopIAPItem();
		string mFishNumText = string.Format("{0}条鱼", fish);
		item.SetProduct(new Hashtable
		{
			{ "type", "iapfish" },
			{ "fish", fish },
			{ "productid", product },
			{ "productname", mFishNumText },
			{ "price", detail.GetProduct()["sdkPrice"].ToString() }
		});
		var transactionRecord = item.RequestDeal(packPrice);
	}

	public virtual void Buy()
	{
		var am = AudioManager.Instance();
		Hashtable l = detail.GetProduct();
		var data = Database.Instance();
		if (object.Equals(l["type"], "iapfish"))
		{
			var iAndroid = ShopManager.Instance();
			// An id that maps to no index (-1) aborts. A set flag at that index in the player's
			// googleShopPacks blocks a repeat purchase and shows a message instead.
			int productId = iAndroid.GoogleIABProductIdToIndex(product);
			if (productId == -1)
				return;
			if (data.player.googleShopPacks[productId])
			{
				MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("CannotPurchaseRepeatly", "Tip"));
				return;
			}
			RequestDeal();
		}
		else
		{
			string tipMessage = Language.Get("BuySucessTip", "Tip");
			string name = null;
			// When the player has too little fish, a message appears whose confirm action opens
			// the fish panel, with custom yes and no labels and an error sound.
			if (data.player.GetFish() < payFish)
			{
				MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"), MenuSystem.Instance().fishPanel.ShowMenu);
				MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"), Language.Get("I SEE", "Menu"));
				am.PlaySound(am.errorClip);
			}
			else
			{
				if (object.Equals(l["type"], "fishbuycoins"))
				{
					name = Language.Get("coins", "Menu");
					// tipMessage takes the amount as {0} and the item name as {1}.
					MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(tipMessage, coins, name));
					data.AddCoins(coins);
					Stats.Analytics.LogEventCount("SpendFish", payFish, "Item", "Coins");
				}
				else if (object.Equals(l["type"], "fishbuycookies"))
				{
					name = Language.Get("cookies", "Menu");
					MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), string.Format(tipMessage, stamina, name));
					data.AddStamina(stamina);
					Stats.Analytics.LogEventCount("SpendFish", payFish, "Item", "Cookies");
				}
				// Fish are deducted and the database saved after the grant. The amount is payFish,
				// which CheckDiscount may have replaced.
				data.AddFish(-payFish);
				am.PlaySound(am.upgradeClip);
				data.Save();
			}
		}
	}

	public virtual void BuyOnce()
	{
		ShopManager.Instance().BuySpecialPack(6);
	}
}
