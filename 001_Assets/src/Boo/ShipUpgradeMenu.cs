/*
 * Shows one ship's current and next-level stats with the price of the next level. The player can
 * pay that price in coins, fish or blueprints, pay fish in place of blueprints, or upgrade
 * straight to the top level. ShowMenu and ShowMenuWithItemID both end in ShowMenuWithShipID, which
 * sets shipData; every later action reads shipData, so a Show call must come first. Each
 * successful upgrade levels the ship, plays a sound, saves the database and calls RefreshMenu to
 * rebuild the preview and price display.
 */
using UnityEngine;

[System.Serializable]
public class ShipUpgradeMenu : BasePanel
{
    public ShipDetailPanel originShipDetail;
    public ShipDetailPanel upgradedShipDetail;
    public GameObject upgradeArrow;

    public exSprite upgradeCoin;
    public exSprite upgradeFish;
    public exSpriteFont upgradeText;
    public exSpriteFont textBuyPrice;


    public GameObject upgradeBlueprint;
    public exSprite upgradeBlueprintSprite;
    public exSpriteFont upgradeBlueprintText;

    public exSpriteFont textEvolveWithFish;

    public GameObject upgradeFree;

    public GameObject payUpgradePay;
    public GameObject payUpgradeFish;

    public CustomButton upgradeBtn;
    public CustomButton payUpgradeBtn;
    public CustomButton evolveWithFishBtn;

    public Transform shipPreviewPos;
    GameObject shipPreview;

    /// <summary>
    /// Fish price of the upgrade-to-max path, used when PresentManager reports the ship present as
    /// claimed.
    /// </summary>
    int UPGRADE_TO_MAX_FISH = 150;

    ShipData shipData;

    // Use this for initialization
    public override void Start()
    {
        base.Start();
        upgradeBtn.releaseFunc = new CallableAction(Upgrade);
        payUpgradeBtn.releaseFunc = new CallableAction(RequestUpgradeMax);
        evolveWithFishBtn.releaseFunc = new CallableAction(RequestEvolveWithFish);
    }

    // Update is called once per frame
    public override void Update()
    {

    }

    public override void ShowMenu()
    {
        // Opens on the player's current ship.
        ShowMenuWithShipID(Database.Instance().player.curShip);
    }

    public virtual void ShowMenuWithItemID(string _itemID)
    {
        Database database = Database.Instance();

        // Only blueprint items name a ship. An unknown ID or any other item type logs a message
        // and leaves the menu closed.
        ItemData itemData = database.GetItemData(_itemID);
        if (itemData == null)
        {
            Debug.Log("Invalid Item ID");
            return;
        }
        else if (itemData.item.type != ItemType.Blueprint)
        {
            Debug.Log("Not a ship item id");
            return;
        }

        int _shipID = itemData.item.shipID;

        ShowMenuWithShipID(_shipID);
    }

    public virtual void ShowMenuWithShipID(int _shipID)
    {
        base.ShowMenu();

        shipData = Database.Instance().GetShipByID(_shipID);
        RefreshMenu();

        TutorialManager.Instance().ShowMenu();
    }

    public override void HideMenu()
    {
        base.HideMenu();
        // The checks below are separate ifs, so every listed menu that is active gets its update,
        // not just the first.
        this.gameObject.SetActive(false);
        MenuSystem menuSystem = MenuSystem.Instance();

        if (menuSystem.readyMenu.gameObject.activeInHierarchy)
            menuSystem.readyMenu.shipSelectBoard.SelectShip();
        if (menuSystem.countDownMenu.gameObject.activeInHierarchy)
            PlayerController.Instance().ResumeCountDown();
        if (menuSystem.resultMenu.gameObject.activeInHierarchy)
            menuSystem.resultMenu.UpdateLevelUpTimes();
    }

    public virtual void Upgrade()
    {
        Database database = Database.Instance();
        ItemManager itemManager = ItemManager.Instance();
        AudioManager audioManager = AudioManager.Instance();

        ShipData shipData = this.shipData;
        // Fetched before the guards. It is used only for the bag count and the deduction when the
        // level-up cost includes blueprints.
        ItemData blueprintData = database.GetBlueprintData(shipData.id);

        // Unowned ships and ships already at the level cap cannot be upgraded, so the button does
        // nothing for them.
        if (shipData.itemState != ItemState.Bought)
            return;

        if (shipData.GetLevel() >= shipData.GetMaxLevel())
            return;


        int coin = shipData.GetLevelupCost().coins;
        int fish = shipData.GetLevelupCost().fish;
        int blueprint = shipData.GetLevelupCost().blueprint;


        // All three checks run before anything is spent. Each shortfall plays the error sound,
        // shows a message and stops; the coin and fish messages open the matching panel on
        // confirm.
        if (coin > 0)
        {
            if (database.player.GetCoins() < coin)
            {
                audioManager.PlaySound(audioManager.errorClip);
                MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient coins.", "Menu"),
                                                                     new CallableAction(MenuSystem.Instance().coinPanel.ShowMenu));
                MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"),
                                                       Language.Get("I SEE", "Menu"));
                return;
            }
        }
        if (fish > 0)
        {
            if (database.player.GetFish() < fish)
            {
                audioManager.PlaySound(audioManager.errorClip);
                MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"),
                                                                     new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
                MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"),
                                                       Language.Get("I SEE", "Menu"));
                return;
            }
        }
        if (blueprint > 0)
        {
            if (itemManager.GetItemNumInBag(blueprintData.item) < blueprint)
            {
                audioManager.PlaySound(audioManager.errorClip);
                MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"),
                                                     Language.Get("Insufficient blueprints.", "Menu") + Language.Get(blueprintData.id + "_Draw", "Item"));
                MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"),
                                                       Language.Get("I SEE", "Menu"));
                return;
            }
            else
            {
                // Blueprints are removed only after the coin and fish checks have passed, so a
                // shortage of either cannot consume them.
                itemManager.DeleteMultiItemsFromBag(blueprintData.item, blueprint);
            }
        }
        // taken only when nothing is short
        if (coin > 0)
        {
            database.AddCoins(-coin);
            Stats.Analytics.LogEventCount("SpendCoins", coin, "Item", "UpgradeShip");
        }
        if (fish > 0)
        {
            database.AddFish(-fish);
            Stats.Analytics.LogEventCount("SpendFish", fish, "Item", "UpgradeShip");
        }


        // Logged with the level before Levelup, so the event records the level being left.
        Stats.Analytics.LogShipLevelUp(shipData.id, shipData.GetLevel());
        shipData.Levelup();
        // The max-level sound plays only when this step lands exactly on the cap.
        if (shipData.GetLevel() == shipData.GetMaxLevel())
            audioManager.PlaySound(audioManager.upgradeMaxClip);
        else
            audioManager.PlaySound(audioManager.upgradeClip);

        // Saves, then redraws the panel for the new level. The redraw hides the upgrade controls
        // once the cap is reached.
        database.Save();

        RefreshMenu();

        Stats.Analytics.LogEvent("UpgradeShip", "Ship", shipData.name);


        if (TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip))
            TutorialManager.Instance().curTutorial.NextStage();
    }

    public virtual void GoBack()
    {

    }


    public virtual void GoToSlotCat()
    {
        SlideToCatsSlotMenu();
    }
    public virtual void SlideToCatsSlotMenu()
    {
        MenuSystem menuSystem = MenuSystem.Instance();

        // The unlock tip shows when the stored SlotCat tutorial entry is nonzero and that tutorial
        // is not running. Its number is the missions left before mission 3, so at mission index 1
        // it reports 2.
        if (Database.Instance().tutorials[(int)TutorialStage.SlotCat] != 0 && !TutorialManager.Instance().InTutorial(TutorialStage.SlotCat))
        {
            int curMission = MissionManager.Instance().curMissionIndex;
            int requiredMission = 3;
            string message = Language.Get("UnlockTip", "Tip");

            MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"),
                                                 string.Format(message, requiredMission - curMission));
        }
        else
        {
            HideMenu();
            // The cat slot menu's back button is rebound so that it returns to the ready menu this
            // slide starts from.
            menuSystem.catSlotMenu.backBtn.releaseFunc = new CallableAction(menuSystem.catSlotMenu.SlideToReadyMenu);
            menuSystem.readyMenu.SlideTo(menuSystem.catSlotMenu);
        }
    }

    public virtual void RequestUpgradeMax()
    {
        MenuSystem menuSystem = MenuSystem.Instance();
        Database database = Database.Instance();

        // With the ship present claimed, this path costs UPGRADE_TO_MAX_FISH fish. Otherwise a
        // purchase prompt is shown, and confirming it calls BuyUpgradeMax.
        if (PresentManager.Instance().GetShipPresentGot())
        {
            if (database.player.GetFish() < UPGRADE_TO_MAX_FISH)
            {
                am.PlaySound(am.errorClip);
                MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"),
                                                                     new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
                MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"),
                                                       Language.Get("I SEE", "Menu"));
            }
            else
            {
                // The ship is raised to max and saved before the fish are deducted.
                UpgradeToFull();
                database.AddFish(-UPGRADE_TO_MAX_FISH);
            }
        }
        else
        {
            MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), ShopManager.Instance().PurchaseMessage("ShipUpgradeToMax"),
                                                 new CallableAction(this.BuyUpgradeMax));
            MessageManager.Instance().SetYNDisplay("购买", "否");
        }
    }

    public virtual void BuyUpgradeMax()
    {
        int shipID = Database.Instance().GetCurShip().id;
        ShopManager.Instance().UpgradeShipToMax(shipID);
    }

    public virtual void UpgradeToFull(int _shipID)
    {
        ShipData shipData = Database.Instance().GetShipByID(_shipID);
        // Jumps straight to the top level, advances the ship upgrade tutorial if it is running,
        // saves and redraws the panel.
        shipData.LevelupMax();
        am.PlaySound(am.upgradeMaxClip);
        if (TutorialManager.Instance().InTutorial(TutorialStage.UpgradeShip))
            TutorialManager.Instance().curTutorial.NextStage();

        Database.Instance().Save();
        RefreshMenu();
    }




    void RefreshMenu()
    {
        Database database = Database.Instance();
        MenuSystem menuSystem = MenuSystem.Instance();
        ItemManager itemManager = ItemManager.Instance();

        ItemData blueprintData = database.GetBlueprintData(shipData.id);

        // For an unowned ship the panel stays as it was last drawn.
        if (shipData.itemState != ItemState.Bought)
            return;

        // The previous preview is destroyed before a new one is made, so only one model sits under
        // shipPreviewPos. The new model is parented there at half size in x and y.
        if (shipPreview != null)
            Destroy(shipPreview);

        shipPreview = (GameObject)Instantiate(shipData.GetPreview());
        shipPreview.transform.position = shipPreviewPos.position;
        shipPreview.transform.parent = shipPreviewPos;
        shipPreview.transform.localScale = new Vector3(0.5f,0.5f, 1);


        // ship details
        originShipDetail.UpdateDetail(shipData, 0);

        // upgrade details
        if (shipData.GetLevel() >= shipData.GetMaxLevel())
        {
            // At the cap, both upgrade buttons, the fish option, the next-level panel and the
            // arrow are hidden.
            upgradeBtn.gameObject.SetActive(false);
            payUpgradeBtn.gameObject.SetActive(false);

            upgradedShipDetail.gameObject.SetActive(false);
            upgradeArrow.gameObject.SetActive(false);

            evolveWithFishBtn.gameObject.SetActive(false);
        }
        else
        {
            upgradeBtn.gameObject.SetActive(true);
            payUpgradeBtn.gameObject.SetActive(false);

            upgradedShipDetail.gameObject.SetActive(true);
            upgradeArrow.gameObject.SetActive(true);

            upgradedShipDetail.UpdateDetail(shipData, 1);

            int coin = shipData.GetLevelupCost().coins;
            int fish = shipData.GetLevelupCost().fish;
            int blueprint = shipData.GetLevelupCost().blueprint;


            // Only one price is shown, chosen in the order coin, fish, blueprint, so a level
            // costing both coins and blueprints displays the coins. With no positive cost, the
            // free marker is shown.
            if (coin > 0)
            {
                upgradeText.gameObject.SetActive(true);
                upgradeText.text = coin.ToString();
                upgradeCoin.gameObject.SetActive(true);
                upgradeFish.gameObject.SetActive(false);
                upgradeBlueprint.SetActive(false);
                upgradeFree.SetActive(false);
            }
            else if (fish > 0)
            {
                upgradeText.gameObject.SetActive(true);
                upgradeText.text = fish.ToString();
                upgradeCoin.gameObject.SetActive(false);
                upgradeFish.gameObject.SetActive(true);
                upgradeBlueprint.SetActive(false);
                upgradeFree.SetActive(false);
            }
            else if (blueprint > 0)
            {
                upgradeText.gameObject.SetActive(false);
                upgradeCoin.gameObject.SetActive(false);
                upgradeFish.gameObject.SetActive(false);
                upgradeBlueprint.SetActive(true);
                upgradeBlueprintSprite.SetSprite(blueprintData.graphics.atlas, blueprintData.graphics.index, true);
                // Needing 3 with 5 in the bag gives 3, an opening bracket, the localized storage
                // label, 5 and a closing bracket.
                upgradeBlueprintText.text = string.Format("{0}(" + Language.Get("STORAGE", "Menu") + "{1})",
                                                    blueprint,
                                                    itemManager.GetItemNumInBag(blueprintData.item).ToString());

                upgradeFree.SetActive(false);
            }
            else
            {
                upgradeText.gameObject.SetActive(false);
                upgradeCoin.gameObject.SetActive(false);
                upgradeFish.gameObject.SetActive(false);
                upgradeBlueprint.SetActive(false);
                upgradeFree.SetActive(true);
            }

            // The fish option appears only when the level costs blueprints and
            // ShopManager.PlayerBought returns true. Its label is the price from
            // GetEvolveFishPrice.
            if (blueprint != 0 && ShopManager.Instance().PlayerBought())
            {
                evolveWithFishBtn.gameObject.SetActive(true);
                textEvolveWithFish.text = GetEvolveFishPrice().ToString();
            }
            else
                evolveWithFishBtn.gameObject.SetActive(false);
        }
    }
    void UpgradeToFull()
    {
        UpgradeToFull(shipData.id);
    }

    /// <summary>
    /// Pays fish in place of the level's blueprints. Only that fish price is checked and deducted,
    /// and no blueprints leave the bag.
    /// </summary>
    void RequestEvolveWithFish()
    {
        Database database = Database.Instance();
        WeaponManager weaponManager = WeaponManager.Instance();
        AudioManager audioManager = AudioManager.Instance();
        ItemManager itemManager = ItemManager.Instance();

        int fish = GetEvolveFishPrice();

        // A zero price means the ship is unowned, at the cap, or needs no blueprints, so there is
        // nothing to buy.
        if (fish == 0)
            return;

        if (database.player.GetFish() < fish)
        {
            audioManager.PlaySound(audioManager.errorClip);
            MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("Insufficient fish.", "Menu"),
                                                                 new CallableAction(MenuSystem.Instance().fishPanel.ShowMenu));
            MessageManager.Instance().SetYNDisplay(Language.Get("GET NOW", "Menu"),
                                                   Language.Get("I SEE", "Menu"));
        }
        else
        {
            database.AddFish(-fish);
            Stats.Analytics.LogShipLevelUp(shipData.id, shipData.GetLevel());
            shipData.Levelup();
            if (shipData.GetLevel() == shipData.GetMaxLevel())
                audioManager.PlaySound(audioManager.upgradeMaxClip);
            else
                audioManager.PlaySound(audioManager.upgradeClip);

            database.Save();

            RefreshMenu();

            Stats.Analytics.LogEvent("UpgradeShip", "Ship", shipData.name);
        }
    }

    int GetEvolveFishPrice()
    {
        Database database = Database.Instance();
        WeaponManager weaponManager = WeaponManager.Instance();
        AudioManager audioManager = AudioManager.Instance();
        ItemManager itemManager = ItemManager.Instance();

        ShipData shipData = this.shipData;

        if (shipData.itemState != ItemState.Bought)
            return 0;

        if (shipData.GetLevel() >= shipData.GetMaxLevel())
            return 0;

        int blueprint = shipData.GetLevelupCost().blueprint;

        int fish = 0;

        if (blueprint == 0)
            return 0;
        else
        {
            // Integer division truncates: 1 blueprint costs 2743 / 2000 = 1 fish, and 3 cost 8229
            // / 2000 = 4.
            fish = (blueprint * 2743 / 2000);
            return fish;
        }
    }
}
