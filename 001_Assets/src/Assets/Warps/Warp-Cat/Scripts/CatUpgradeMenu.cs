/*
 * Upgrade panel for one cat (the weapon field): it shows current and next-level previews and
 * descriptions, prices the next level in coins, fish or blueprint items, and performs the upgrade.
 * weapon is the shared state; SetCat, CatSlotReleaseFunc and the show methods set it, and each
 * successful action ends in RefreshMenu, which rebuilds the display from WeaponManager's level and
 * cost data. Purchases check funds, deduct them, level up the weapon, play a sound and save the
 * Database. Showing the panel mutes effects volume, and HideMenu restores it and refreshes
 * whichever other menus are active.
 */
using UnityEngine;

[System.Serializable] 
public class CatUpgradeMenu : BasePanel
{
	public WeaponType weapon;
	
	public CatDescription	catDescription;
	public CatDescription	upgradeCatDescription;	
	
	public CustomButton	upgradeBtn;
	public CustomButton upgradeToMaxBtn;
	public CustomButton	evolveWithFishBtn;
    public exSpriteFont textCoins;
    public exSpriteFont textFree;
	public exSpriteFont textUpgrade;
    public GameObject	upgradeBlueprint;
	public exSprite		upgradeBlueprintSprite;
	public exSpriteFont upgradeBlueprintText;
    public exSpriteFont textBuyPrice;
	public exSpriteFont	textEvolveWithFish;	
    public exSpriteBorder bUpgrade;
	
	public GameObject	iconCoin;
	public GameObject	iconFish;
	public GameObject	upgradeToMaxText;
	public GameObject	upgradeToMaxFish;
	public exSpriteFont	upgradeToMaxFishNum;
    public GameObject	catDetail;
    public GameObject	upgradeCatDetail;
	public GameObject	upgradeArrow;
	
	public CatTeamBar catTeamBar;
	
	public Transform catPosition;
	public Transform upgradedCatPosition;
	private GameObject catPreview;
	private GameObject upgradedCatPreview;
	
	/// <summary>
	/// Effects volume captured when the panel is shown, so HideMenu can put it back after the panel
	/// mutes it.
	/// </summary>
	private float sfxOrigVol		= 0;
	/// <summary>
	/// Fixed fish price charged by RequestUpgradeMax, whatever the cat's current level.
	/// </summary>
	private const int UPGRADE_TO_MAX_FISH = 150;

	public override void Start () 
	{
		base.Start();
		
		// Button callbacks are wired here, so the buttons do nothing until Start has run.
		upgradeBtn.releaseFunc		= UpgradeCat;
		upgradeToMaxBtn.releaseFunc	= RequestUpgradeMax;
		evolveWithFishBtn.releaseFunc	= RequestEvolveWithFish;			
	}
	
	public  override void ShowMenu()
	{		
		// With no cat chosen the panel stays hidden; SetCat or ShowMenuWithCatBar must supply a
		// weapon first.
		if( weapon == WeaponType.None)	return;
		base.ShowMenu();
				
		// The bar is hidden before RefreshMenu because RefreshMenu reads the bar's
		// activeInHierarchy to pick the vertical offset (80 without the bar).
		catTeamBar.gameObject.SetActive(false);
		RefreshMenu();
		
		TutorialManager.Instance().ShowMenu();
		
		sfxOrigVol	= AudioManager.Instance().fxVol;
		AudioManager.Instance().fxVol = 0;
	}
	
	public  virtual void ShowMenuWithCatBar()
	{						
		// Needs a current team, and that team must have at least one weapon, since slot 0 is shown
		// first.
		if( Database.Instance().GetCurTeam() == null)	return;
		
		// SetCat already refreshes once; the second RefreshMenu below runs after the bar is
		// active, so the layout switches to the offset of 0.
		SetCat(Database.Instance().GetCurTeam().weapons[0]);
		base.ShowMenu();
		
		
		catTeamBar.gameObject.SetActive(true);
		catTeamBar.UpdateTeam(Database.Instance().GetCurTeam());
		// Team slots call CatSlotReleaseFunc with themselves when tapped, which switches the panel
		// to that slot's cat.
		catTeamBar.SetReleaseFunction( CatSlotReleaseFunc );
		RefreshMenu();
		
		TutorialManager.Instance().ShowMenu();
		
		sfxOrigVol	= AudioManager.Instance().fxVol;
		AudioManager.Instance().fxVol = 0;
	}
		
	public  override void HideMenu()
	{
		base.HideMenu();
					
		gameObject.SetActive(false);
		
		MenuSystem menuSys = MenuSystem.Instance();
		// Other menus under this panel are told to update, because an upgrade may have changed the
		// level data they display.
		if(menuSys.countDownMenu.gameObject.activeInHierarchy )
		{		
			PlayerController.Instance().ResumeCountDown();		
		}	
		if( menuSys.catsMenu.gameObject.activeInHierarchy)
		menuSys.catsMenu.ShowDetailMenu();
		if( menuSys.resultMenu.gameObject.activeInHierarchy)
		menuSys.resultMenu.UpdateLevelUpTimes();								
				
		// Restores the volume saved by ShowMenu or ShowMenuWithCatBar.
		AudioManager.Instance().fxVol	= sfxOrigVol;		
	}
	
	public virtual	void SetCat(WeaponType _weapon)
	{
		weapon = _weapon;		
		RefreshMenu();
	}
	
	public virtual void UpgradeCat()
	{	
		WeaponManager wm = WeaponManager.Instance();
		
		// At max level there is nothing to buy; RefreshMenu hides the buttons in this state too.
		if(wm.weapons[(int)weapon].GetLevel() == wm.catMaxLevel )		
			return;
		
		// Both branches end in Upgrade, so evolving and normal upgrades pay and level up the same
		// way.
		if( wm.weapons[(int)weapon].GetEvolve() )	EvolveCat();
		else 										ShowUpgrade();
	}
	
	public virtual	void RequestUpgradeMax()
	{
		// Without the cat present this request does nothing: no sound and no message.
		if( PresentManager.Instance().GetCatPresentGot() )
		{
			if( Database.Instance().player.GetFish() < UPGRADE_TO_MAX_FISH )
			{
				am.PlaySound( am.errorClip );
				
				MessageManager.Instance().AddMessage( Language.Get("Message","Menu"), Language.Get("Insufficient fish.", "Menu") , MenuSystem.Instance().fishPanel.ShowMenu );
				MessageManager.Instance().SetYNDisplay( Language.Get("GET NOW","Menu"), Language.Get("I SEE","Menu") );
			}
			else
			{	
				// The level is raised first and the 150 fish are deducted afterwards.
				UpgradeCatToMax();
				Database.Instance().AddFish( - UPGRADE_TO_MAX_FISH );	
			}		
		}
	}
	
	public virtual	void BuyUpgradeMax()
	{
		// Hands the max upgrade for the shown cat to ShopManager rather than charging fish here.
		ShopManager.Instance().UpgradeCatToMax( weapon );		
	}
	
	public virtual	void UpgradeCatToMax()
	{
		UpgradeCatToMax( weapon);
	}
	
	public virtual	void UpgradeCatToMax(WeaponType _weaponType)
	{
		// Levels the given cat straight to max, refreshes the panel for the current weapon, and
		// saves, without checking or charging any cost itself.
		am.PlaySound( am.upgradeMaxClip );
		
		WeaponManager wm = WeaponManager.Instance();
		wm.weapons[(int)_weaponType].LevelupMax();
		
		RefreshMenu();
		Database.Instance().Save();	
	}
	
	private void ShowUpgrade()									{ Upgrade(); }
	private void EvolveCat()									{ Upgrade(); }
	private void RefreshMenu()
	{
		Database 		db 	= Database.Instance();
		WeaponManager 	wm	= WeaponManager.Instance();
		
		int	 		blueprintNeed		= wm.weapons[(int)weapon].GetLevelupCost().blueprint;				
		ItemData	itemData	= db.GetCatFossilData( weapon );		
						
		ItemManager	im			= ItemManager.Instance();
		
		float y;
		// Vertical offset: with the team bar visible the detail panels sit at -120, without it at
		// -40 (-120 + 80).
		if(catTeamBar.gameObject.activeInHierarchy)			y = 0;				
		else												y = 80;
									
		catDescription.SetCat( weapon );
		
		catDetail.transform.localPosition		= new Vector3( catDetail.transform.localPosition.x, -120 + y, catDetail.transform.localPosition.z) ;
		
		
		
		
        if (catPreview != null)
        {
            // The preview is rebuilt on every refresh, so the old one is destroyed first to avoid
            // stacking copies under catPosition.
            Destroy(catPreview);
        }		
        catPreview = wm.CreateWeaponPreview(weapon, wm.weapons[(int)weapon].GetLevel());
		catPreview.transform.parent 			= catPosition;
		catPreview.transform.localPosition		= new Vector3( 0, y, 0 );
		catPreview.transform.localScale			= new Vector3( 1, 1, 1 );
		
		if (upgradedCatPreview != null)
		{
			Destroy( upgradedCatPreview );
		}
						
		// The next-level column (description, preview, arrow) is shown only below max level; at
		// max, level + 1 would be out of range for a preview.
		if( wm.weapons[(int)weapon].GetLevel() == wm.catMaxLevel )
		{
			upgradeCatDetail.SetActive( false );
			upgradeArrow.SetActive( false );	
		}
		else
		{
			upgradeCatDetail.SetActive( true );
			upgradeArrow.SetActive( true );
		
			upgradeCatDetail.transform.localPosition		= new Vector3( upgradeCatDetail.transform.localPosition.x, -120 + y, upgradeCatDetail.transform.localPosition.z) ;
			upgradeCatDescription.SetCat( weapon ,0 ,true);
			upgradedCatPreview = wm.CreateWeaponPreview(weapon, wm.weapons[(int)weapon].GetLevel() + 1);
			upgradedCatPreview.transform.parent 			= upgradedCatPosition;
			upgradedCatPreview.transform.localPosition	= new Vector3( 0, y, 0 );
			upgradedCatPreview.transform.localScale			= new Vector3( 1, 1, 1 );
		}				
		
		if( wm.weapons[(int)weapon].GetLevel() == wm.catMaxLevel )
		{			
			upgradeBtn.SetEnabled(false);
			upgradeToMaxBtn.SetEnabled(false);
			upgradeBtn.gameObject.SetActive(false);
			upgradeToMaxBtn.gameObject.SetActive(false);	
			evolveWithFishBtn.gameObject.SetActive(false);			
		}
		else
		{
			// Only one price is shown, chosen in the order coins, fish, blueprint; e.g. a cost
			// with coins 500 and blueprint 3 shows only "500", while all zeros shows the FREE
			// label.
			if(wm.weapons[(int)weapon].GetLevelupCost().coins != 0)
			{			
				iconCoin.SetActive(true);
				iconFish.SetActive(false);
				textFree.gameObject.SetActive(false);
				upgradeBlueprint.SetActive(false);
				textCoins.gameObject.SetActive(true);
				textCoins.text = (wm.weapons[(int)weapon].GetLevelupCost().coins).ToString("n0");
			}	
			else if(wm.weapons[(int)weapon].GetLevelupCost().fish != 0)
			{			
				iconCoin.SetActive(false);
				iconFish.SetActive(true);
				textFree.gameObject.SetActive(false);
				upgradeBlueprint.SetActive(false);
				textCoins.gameObject.SetActive(true);
				textCoins.text = wm.weapons[(int)weapon].GetLevelupCost().fish.ToString();
			}
			else if(wm.weapons[(int)weapon].GetLevelupCost().blueprint != 0)
			{			
				iconCoin.SetActive(false);
				iconFish.SetActive(false);
				textCoins.gameObject.SetActive(false);
				upgradeBlueprint.SetActive(true);
				textFree.gameObject.SetActive(false);
	            upgradeBlueprintSprite.SetSprite(itemData.graphics.atlas, itemData.graphics.index, true);
				// Blueprint label shows need and stock, e.g. need 3 with 5 in the bag renders "3("
				// + the STORAGE text + "5)".
				upgradeBlueprintText.text =string.Format("{0}("+ 
					Language.Get("STORAGE","Menu") + "{1})" , blueprintNeed 
				, im.GetItemNumInBag( itemData.item) .ToString() );
			}		
			else 
			{		
				iconCoin.SetActive(false);
				iconFish.SetActive(false);
				textFree.gameObject.SetActive(true);	
				textCoins.gameObject.SetActive(false);		
				upgradeBlueprint.SetActive(false);			
				textFree.text = Language.Get("FREE","Menu");	
			}
				
			upgradeBtn.gameObject.SetActive(true);			
			upgradeBtn.SetEnabled(true);
			// The max-upgrade button stays hidden in every state this method produces.
			upgradeToMaxBtn.gameObject.SetActive(false);
		}
		
		// Evolve levels get the EVOLVE label with a purple border; other levels get UPGRADE with
		// an orange border.
		if(wm.weapons[(int)weapon].GetEvolve())
		{			
			textUpgrade.text = Language.Get("EVOLVE","Menu");
			textUpgrade.outlineColor = new Color(0.34117648f, 0.21960784f, 0.3529412f);
			textUpgrade.Commit();
			
			bUpgrade.SetBorder(db.purpleBorder.guiBorder ,db.purpleBorder.atlas ,db.purpleBorder.index);
			bUpgrade.Commit();
		}
		else 
		{
			textUpgrade.text = Language.Get("UPGRADE","Menu");	
			textUpgrade.outlineColor = new Color(0.78039217f, 0.5764706f, 0.17254902f);
			textUpgrade.Commit();
			
			bUpgrade.SetBorder(db.orangeBorder.guiBorder ,db.orangeBorder.atlas ,db.orangeBorder.index);
			bUpgrade.Commit();
		}
		
		// The fish alternative for evolving appears only on evolve levels and only when
		// ShopManager reports the player has bought something.
		if(wm.weapons[(int)weapon].GetEvolve() && ShopManager.Instance().PlayerBought())
		{			
			evolveWithFishBtn.gameObject.SetActive(true);
			textEvolveWithFish.text = GetEvolveFishPrice().ToString();
		}
		else
		{
			evolveWithFishBtn.gameObject.SetActive(false);
		}
	}		
	
	public virtual void Upgrade()
	{					
		Database 		db = Database.Instance();
		WeaponManager 	wm = WeaponManager.Instance();
		AudioManager 	am	= AudioManager.Instance();
		ItemManager 	im = ItemManager.Instance();
		
		int	coinNeed		= wm.weapons[(int)weapon].GetLevelupCost().coins;
		int fishNeed		= wm.weapons[(int)weapon].GetLevelupCost().fish;
		int blueprintNeed	= wm.weapons[(int)weapon].GetLevelupCost().blueprint;
		
		ItemData itemData	= db.GetCatFossilData( weapon );
		
		MessageManager		msgMgr = MessageManager.Instance();
				
		
		// Checks run in the order coins, fish, blueprint; the first shortfall plays the error
		// sound, shows its message and ends the attempt with nothing spent.
		if( db.player.GetCoins() < coinNeed )
		{ 
			am.PlaySound( am.errorClip );
			
			MessageManager.Instance().AddMessage( Language.Get("Message","Menu"), Language.Get("Insufficient coins.","Menu"), MenuSystem.Instance().coinPanel.ShowMenu ); 
			MessageManager.Instance().SetYNDisplay( Language.Get("GET NOW","Menu"), Language.Get("I SEE","Menu") );		
		}
		else if(db.player.GetFish() < fishNeed)
		{
			am.PlaySound( am.errorClip );
			
			MessageManager.Instance().AddMessage( Language.Get("Message","Menu"), Language.Get("Insufficient fish.","Menu") , MenuSystem.Instance().fishPanel.ShowMenu );
			MessageManager.Instance().SetYNDisplay( Language.Get("GET NOW","Menu"), Language.Get("I SEE","Menu") );
		}
		else if(im.GetItemNumInBag( itemData.item ) < blueprintNeed)
		{	
			am.PlaySound( am.errorClip );
			
			// Unlike the coin and fish messages, this one has no GET NOW callback to open a shop
			// panel.
			MessageManager.Instance().AddMessage( Language.Get("Message","Menu"), Language.Get("Insufficient cat's toy.", "Menu") + Language.Get(itemData.id + "_Draw", "Item" )  );
			MessageManager.Instance().SetYNDisplay( Language.Get("GET NOW","Menu"), Language.Get("I SEE","Menu") );		
		}
		else
		{	
			// Logged before Levelup, so the event carries the level the cat is leaving.
			Stats.Analytics.LogCatLevelUp(weapon.ToString() , wm.weapons[(int)weapon].GetLevel());	
							
			// Each currency is deducted and logged only when its cost is positive, so free levels
			// record no spend events.
			if(coinNeed > 0)
			{
				db.AddCoins(-coinNeed);
				Stats.Analytics.LogEventCount("SpendCoins", coinNeed,
					"Item", "UpgradeCat"); 
			}
			if(fishNeed > 0)
			{
				db.AddFish(-fishNeed);
				Stats.Analytics.LogEventCount("SpendFish", fishNeed,
					"Item", "UpgradeCat");
			}
			if(blueprintNeed > 0)			im.DeleteMultiItemsFromBag( itemData.item, blueprintNeed );				
			
			wm.weapons[(int)weapon].Levelup();									
									
			// The sound is chosen after Levelup, so reaching max level plays the max clip.
			if( wm.weapons[(int)weapon].GetLevel() == wm.catMaxLevel )			am.PlaySound( am.upgradeMaxClip );
			else																am.PlaySound( am.upgradeClip );			
						
			db.Save();

            // During the UpgradeCat tutorial stage a successful upgrade advances the tutorial.
            if (TutorialManager.Instance().InTutorial(TutorialStage.UpgradeCat))
            {
                Stats.Analytics.LogEvent("TapCatUpgradeInTutorial");
                TutorialManager.Instance().curTutorial.NextStage();                
            }
			
			RefreshMenu();		
		}		
	}		
	
	public virtual void CatSlotReleaseFunc( CatTeamSlot _catTeamSlot )
	{
		SetCat (  _catTeamSlot.GetWeapon() );	
	}
	
	private void RequestEvolveWithFish()
	{	
		Database 		db = Database.Instance();
		WeaponManager 	wm = WeaponManager.Instance();
		AudioManager 	am	= AudioManager.Instance();
		ItemManager 	im = ItemManager.Instance();
		
		int fishNeed = GetEvolveFishPrice();	
		
		// A zero price means the level needs no blueprints, so there is nothing to buy with fish.
		if(fishNeed == 0)					return;						
		if(db.player.GetFish() < fishNeed)
		{
			am.PlaySound( am.errorClip );
			
			MessageManager.Instance().AddMessage( Language.Get("Message","Menu"), Language.Get("Insufficient fish.","Menu") , MenuSystem.Instance().fishPanel.ShowMenu );
			MessageManager.Instance().SetYNDisplay( Language.Get("GET NOW","Menu"), Language.Get("I SEE","Menu") );
		}				
		else
		{	
			db.AddFish(-fishNeed);
			Stats.Analytics.LogEventCount("SpendFish", fishNeed,
					"Item", "UpgradeCat");
			// Levels up without taking any blueprint items; the fish payment stands in for them.
			wm.weapons[(int)weapon].Levelup();
			
			if( wm.weapons[(int)weapon].GetLevel() == wm.catMaxLevel )			am.PlaySound( am.upgradeMaxClip );
			else																am.PlaySound( am.upgradeClip );				
						
			db.Save();								
			RefreshMenu();		
		}	
	}
	
	private int GetEvolveFishPrice()
	{
		Database 		db = Database.Instance();
		WeaponManager 	wm = WeaponManager.Instance();
		AudioManager 	am	= AudioManager.Instance();
		ItemManager 	im = ItemManager.Instance();
		
		int 	fishNeed				= 0;
		int 	blueprintNeed			= wm.weapons[(int)weapon].GetLevelupCost().blueprint;
				
		// Levels without a blueprint cost have no fish price, so the evolve-with-fish button and
		// RequestEvolveWithFish treat them as unavailable.
		if(blueprintNeed == 0)			return 0;
		
		// Integer arithmetic truncates: 10 blueprints give 27430 / 2000 = 13 fish, and 1 blueprint
		// gives 1.
		fishNeed						= blueprintNeed * 2743 / 2000;
		return fishNeed;
	}
}
