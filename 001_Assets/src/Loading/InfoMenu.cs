/*
 * Runs the menu info bar. It shows fish, coins, player level with an experience bar, and stamina,
 * all read from the Database singleton, and counts down to the next stamina recharge and to the
 * end of an active discount. Start hooks the coin, fish and stamina buttons to the matching panels
 * held by MenuSystem. ShowMenu activates the object and refreshes everything at once, while each
 * Update*Text method refreshes one value with a punch-scale animation. The discount countdown runs
 * only after GetDiscountCallback sets getDiscount, and Update ends it through RestoreDiscount once
 * the end time passes.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class InfoMenu : MonoBehaviour
{
	public CustomButton coinsBtn;
	public CustomButton fishBtn;
	public CustomButton staminaBtn;
	
	public exSpriteFont textFish;
	public exSpriteFont textCoins;
	public exSpriteFont textLevel;
	public exSpriteFont textPoint;
		
	public exSpriteFont tStamina;
	public exSpriteFont tRemains;
	public exSprite pointbar;
	
	public TimeSpan timeToGo;
	public exSpriteFont textMission;
	public  exSpriteFont textReward;
	
	private DateTime discountEndTime;
	public exSpriteFont tDiscountRemains;
	/// <summary>
	/// Set by GetDiscountCallback and cleared by RestoreDiscount; while true, Update formats and
	/// checks the countdown to discountEndTime every frame.
	/// </summary>
	private bool getDiscount = false;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	virtual public void Start()
	{
		MenuSystem ms = MenuSystem.Instance();
		// The panels' ShowMenu methods become the buttons' release handlers, so coinPanel,
		// fishPanel and staminaPanel on MenuSystem must be non-null when this Start runs.
		coinsBtn.releaseFunc = ms.coinPanel.ShowMenu;
		fishBtn.releaseFunc = ms.fishPanel.ShowMenu;
		staminaBtn.releaseFunc = ms.staminaPanel.ShowMenu;
	}
	
	/// <summary>
	/// Shows the add stamina.
	/// </summary>
	virtual public void ShowAddStamina()
	{
		// ConfirmFullStamina is handed to the message as its callback; the fish cost is checked
		// there, not here.
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu")
			, Language.Get("Spend 2 fish to recharge stamina?", "Menu")
			, ConfirmFullStamina);
	}
	
	/// <summary>
	/// Shows the menu.
	/// </summary>
	virtual public void ShowMenu()
	{
		this.gameObject.SetActive(true);
		UpdateText();
	}
	
	/// <summary>
	/// Hides the menu.
	/// </summary>
	virtual public void HideMenu()
	{
		this.gameObject.SetActive(false);
	}
	
	virtual public void FullStamina()
	{
		StaminaManager.Instance().FullStamina();
	}
	
	virtual public void ConfirmFullStamina()
	{	
		AudioManager am = AudioManager.Instance();
		// Two fish are taken only if the player holds at least two; with 5 fish the player keeps
		// 3, stamina is refilled, and Save runs after both changes. With fewer than two, nothing
		// changes and the error clip plays.
		if(Database.Instance().player.GetFish() >= 2)
		{
			Database.Instance().AddFish(-2);
			Stats.Analytics.LogEvent("ConfirmRechargeStamina");
			FullStamina();
			Database.Instance().Save();
		}
		else
			am.PlaySound(am.errorClip);
	}
	
	virtual public void AddStamina()
	{		
		int staminaCount = StaminaManager.Instance().GetCurrentStamina();
	}
	
	virtual public void ReduceStamina()
	{	
		int staminaCount = StaminaManager.Instance().GetCurrentStamina();
	}
	
	/// <summary>
	/// Updates the coins text.
	/// </summary>
	virtual public void UpdateCoinsText()
	{
		iTween.PunchScale(textCoins.gameObject, new Vector3(1.1f, 1.1f, 1), 1);
		// The "n0" format groups thousands with no decimals, e.g. 12345 reads 12,345 under an
		// English culture.
		textCoins.text = Database.Instance().player.GetCoins().ToString("n0");
	}
	
	/// <summary>
	/// Updates the fish text.
	/// </summary>
	virtual public void UpdateFishText()
	{
		iTween.PunchScale(textFish.gameObject, new Vector3(1.1f, 1.1f, 1), 1);
		textFish.text = Database.Instance().player.GetFish().ToString();
	}
	
	/// <summary>
	/// Updates the stamina text.
	/// </summary>
	virtual public void UpdateStaminaText()
	{
		// Infinite stamina shows MAX without the punch animation.
		if(Database.Instance().player.infiniteStamina)
			tStamina.text = "MAX";
		else
		{
			iTween.PunchScale(tStamina.gameObject, new Vector3(1.1f, 1.1f, 1), 1);
			tStamina.text = Database.Instance().player.GetStamina().ToString();
		}
	}
	
	virtual public void UpdateLevelText()
	{
		Database db = Database.Instance();
		int level = db.GetPlayerLevel();
		// At the top level the label reads MAX and the points read 0/0, but the bar width is still
		// taken from GetPlayerLevelProgress.
		if(level == db.GetPlayerMaxLevel())
		{
			textLevel.text = "MAX";
			textPoint.text = "0/0";
		}
		else
		{
			textLevel.text = string.Format("{0}", level);
			textPoint.text = string.Format("{0}/{1}"
				, db.player.GetLevelExp(), db.GetCurLevelExp());
		}
		Vector2 barScale = pointbar.scale;
		// Progress is multiplied by 120 to give the bar's x scale, e.g. a progress of 0.25 gives
		// 30.
		barScale.x = db.GetPlayerLevelProgress() * 120;
		pointbar.scale = barScale;
	}
	
	/// <summary>
	/// Updates the text.
	/// </summary>
	virtual public void UpdateText()
	{
		// Sets the same values as the single Update*Text methods, but fish, coins and level get no
		// punch animation; only stamina still punches.
		Database db = Database.Instance();
		textFish.text = db.player.GetFish().ToString();
		textCoins.text = db.player.GetCoins().ToString("n0");
		
		int level = db.GetPlayerLevel();
		if(level == db.GetPlayerMaxLevel())
		{
			textLevel.text = "MAX";
			textPoint.text = "0/0";
		}
		else
		{
			textLevel.text = string.Format("{0}", level);
			textPoint.text = string.Format("{0}/{1}"
				, db.player.GetLevelExp(), db.GetCurLevelExp());
		}
		
		Vector2 barScale = pointbar.scale;
		barScale.x = db.GetPlayerLevelProgress() * 120;
		pointbar.scale = barScale;
		
		if(Database.Instance().player.infiniteStamina)
			tStamina.text = "MAX";
		else
		{		
			iTween.PunchScale(tStamina.gameObject, new Vector3(1.1f, 1.1f, 1), 1);
			tStamina.text = Database.Instance().player.GetStamina().ToString();
		}
	}
	
	virtual public void GetDiscountCallback()
	{
		Debug.Log("[InfoMenu.GetDiscountCallback]");
		ProfileManager pm = ProfileManager.Instance();
		if(pm.getDiscountCount() > 0)
		{			
			// Only the first discount (index 0) is read. Its end time is stored before the product
			// check, so it is stored even when getDiscount stays false.
			discountEndTime = (DateTime)pm.getDiscountEndTimeByIndex(0);

			bool timeChk = true;
			bool prodReady = true;
			Hashtable discountInfo = pm.getDiscountInfoByIndex(0);
			string prodCat = (string)RuntimeServices.Coerce(discountInfo["productCategory"], typeof(string));
			// A discount whose category contains "fish" waits until ShopManager has prices; any
			// other category starts the countdown at once.
			if(prodCat.Contains("fish"))
			{
				ShopManager sm = ShopManager.Instance();
				if(!sm.gotPrice)
					prodReady = false;
			}
		
			if(timeChk)
			{
				if(prodReady)
					getDiscount = true;
			}
		}
	}
	
	/// <summary>
	/// Ends the discount on the profile, restores shop prices and their UI, hides readyMenu's
	/// discount button and panel, and then clears getDiscount so that Update stops calling this.
	/// </summary>
	virtual public void RestoreDiscount()
	{
		ProfileManager pm = ProfileManager.Instance();
		pm.finishDiscount();
		
		ShopManager sm = ShopManager.Instance();
		sm.RecoverFromDiscount();
		sm.RefreshDiscountUI();
		
		MenuSystem ms = MenuSystem.Instance();
		ms.readyMenu.discountBtn.gameObject.SetActive(false);
		ms.readyMenu.discountPanel.HideMenu();
		getDiscount = false;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	virtual public void Update()
	{
		// Only the Minutes and Seconds parts of rest are passed to the localized template.
		TimeSpan rest = Database.Instance().player.nextRechargeTime - DateTime.Now;
		if(Database.Instance().player.infiniteStamina)
			tRemains.text = string.Empty;
		else if(Database.Instance().player.GetStamina() < StaminaManager.Instance().maxStamina)
		{
			string reTxt = Language.Get("StaminaRemains", "Menu");
			tRemains.text = string.Format(reTxt, rest.Minutes, rest.Seconds);
		}
		else
		{
			tRemains.text = "MAX";
		}
		
		if(getDiscount)
		{
			TimeSpan remain = discountEndTime - DateTime.Now;
			// TotalHours is cast to int so that time past a day keeps counting, e.g. 26h 4m 9s
			// reads 26:04:09. When the remaining time reaches zero, the discount ends in the same
			// frame.
			tDiscountRemains.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)remain.TotalHours, remain.Minutes, remain.Seconds);
			if(remain.TotalSeconds <= 0)
			{
				RestoreDiscount();
			}
		}
	}

	virtual public void SkipMission()
	{
		MissionManager.Instance().SetNextMission();
	}
}
