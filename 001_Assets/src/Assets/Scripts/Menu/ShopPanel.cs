/*
 * Runs the in-app purchase shop screen. Showing it fills the first-purchase texts, reloads every
 * shop pack's config and discount, and asks ShopManager for the Google Play inventory. The result
 * comes back through ReceiveProductInfoCallback, which copies store prices onto matching packs and
 * ends the loading wheel through SetLoadingState. While enabled, the panel listens to
 * PaySDKManager login, logout and user-name events. Hiding it validates pending transactions and
 * queries the inventory again before the base panel closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShopPanel : BasePanel
{
    public ShopPack[] shopItems;
    public bool canBuy;
    public GameObject userPanel;
    public CustomButton loginBtn;
    public CustomButton logoutBtn;
    public CustomButton userBtn;
    public CustomButton refreshBtn;
    public exSpriteFont textUsername;
    public GameObject loadingWheel;
    public GameObject errorObj;
    public GameObject removeAdsObj;
    public GameObject removeAdsObj2;
    public exSpriteFont tCountDown;
    public exSpriteFont tFirstPurchase;
    public exSpriteFont tFirstPurchaseReward;
    public CustomButton redeemBtn;
    public RedeemPanel redeemPanel;
    public string specialFishPrice;
    public int specialFishAmount;
    public bool gotPrice;
    public GameObject titleObj;
    private Database data;
    public ShopPanel() {}
    public virtual void SetLoadingState(ShopNetworkState _networkState)
    {
        // Only Loading shows the wheel; Success and Failed both leave the wheel and errorObj
        // hidden.
        if (_networkState == ShopNetworkState.Loading)
        {
            loadingWheel.SetActive(true);
            errorObj.SetActive(false);
        }
        else
        {
            if (_networkState == ShopNetworkState.Success)
            {
                loadingWheel.SetActive(false);
                errorObj.SetActive(false);
            }
            else
            {
                if (_networkState == ShopNetworkState.Failed)
                {
                    loadingWheel.SetActive(false);
                    errorObj.SetActive(false);
                }
            }
        }
    }

    public virtual void Start()
    {
        titleObj.SetActive(false);
        // The back button goes through this class's HideMenu, so leaving the shop also validates
        // transactions.
        this.backBtn.releaseFunc = HideMenu;
        // The refresh button is optional; when assigned, it is forced visible and re-queries
        // inventory using the waiting variant.
        if (this.refreshBtn != null)
        {
            this.refreshBtn.gameObject.SetActive(true);
            this.refreshBtn.releaseFunc = ShopManager.Instance().GooglePlayQueryInventoryWithWaiting;
        }
        this.redeemBtn.releaseFunc = redeemPanel.ShowMenu;
    }

    public virtual void Restore()
    {
    }

    public virtual void GetUserName(string _name)
    {
        this.textUsername.text = _name;
    }

    public virtual void UpdateLoginState()
    {
        // Both objects end up hidden whatever the login result, so login, logout and LoginCallback
        // all produce the same UI.
        this.userPanel.SetActive(false);
        this.loginBtn.gameObject.SetActive(false);
    }

    public virtual void OnEnable()
    {
        base.OnEnable();
        // These events belong to the PaySDKManager type, so each handler added here must be
        // removed in OnDisable; otherwise a disabled panel would keep receiving callbacks and stay
        // referenced.
        PaySDKManager.loginEvent += LoginCallback;
        PaySDKManager.logoutEvent += UpdateLoginState;
        PaySDKManager.currentUserNameEvent += GetUserName;
    }

    public virtual void OnDisable()
    {
        PaySDKManager.loginEvent -= LoginCallback;
        PaySDKManager.logoutEvent -= UpdateLoginState;
        PaySDKManager.currentUserNameEvent -= GetUserName;
    }

    public virtual void TranactionCanceled()
    {
        MenuSystem _system = MenuSystem.Instance();
        // Purchase start and cancel only toggle the shared waiting panel held by MenuSystem.
        _system.waitingPanel.HideMenu();
    }

    public virtual void TransactionPurchasing()
    {
        MenuSystem _system = MenuSystem.Instance();
        _system.waitingPanel.ShowMenu();
    }

    public virtual void LoadStoreEvent(string _msg)
    {
    }

    public virtual void ReceiveProductInfoCallback(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        // Each SKU is checked against every pack. A match copies the store price string into both
        // the shown and the original price, and saves the pack's current fish count as
        // originalAmount. SKUs with no matching pack are skipped, and packs that share a product
        // id are all updated. For example, 3 SKUs and 5 packs make 15 comparisons.
        int i = default(int);
        int j = default(int);
        for (i = 0;i < skus.Count; i++)
        {
            for (j = 0;j < this.shopItems.Length; j++)
            {
                if (skus[i].productId == this.shopItems[j].product)
                {
                    this.shopItems[j].textPay.text = skus[i].price;
                    this.shopItems[j].originalPrice = skus[i].price;
                    this.shopItems[j].originalAmount = this.shopItems[j].fish;
                    this.shopItems[j].originalProductId = skus[i].productId;
                }
            }
        }
        DebugMgr.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));
        // The wheel is cleared after the loop even when no SKU matched.
        SetLoadingState(ShopNetworkState.Success);
    }

    public virtual void ReceiveProductInfoCallbackSuccess()
    {
        SetLoadingState(ShopNetworkState.Success);
    }

    public virtual void ReceiveProductInfoCallbackFailed()
    {
        SetLoadingState(ShopNetworkState.Failed);
    }

    public virtual void ReceiveProductInfoCallback(string _info)
    {
        SetLoadingState(ShopNetworkState.Success);
    }

    public virtual void LoginCallback(string _params)
    {
        UpdateLoginState();
    }

    public virtual void Logout()
    {
        UpdateLoginState();
    }

    public virtual void HideMenu()
    {
        ShopManager.Instance().ValidateAllTransactions();
        ShopManager.Instance().GooglePlayQueryInventory();
        base.HideMenu();
    }

    public virtual void UpdateMenu()
    {
        int i = default(int);
        // Both branches reload config and check discounts for every pack in the same order;
        // FirstBuy only decides whether removeAdsObj shows, and removeAdsObj2 stays hidden either
        // way.
        if (ShopManager.Instance().FirstBuy())
        {
            this.removeAdsObj.SetActive(true);
            this.removeAdsObj2.SetActive(false);
            for (i = 0;i < this.shopItems.Length; i++)
            {
                this.shopItems[i].LoadConfig();
                this.shopItems[i].CheckDiscount();
            }
            if (Stats.Analytics.DEBUG)
            {
                Debug.Log("First Buy");
            }
        }
        else
        {
            this.removeAdsObj.SetActive(false);
            this.removeAdsObj2.SetActive(false);
            if (Stats.Analytics.DEBUG)
            {
                Debug.Log("Not First Buy");
            }
            for (i = 0;i < this.shopItems.Length; i++)
            {
                this.shopItems[i].LoadConfig();
                this.shopItems[i].CheckDiscount();
            }
        }
    }

    public virtual void ShowMenu()
    {
        base.ShowMenu();
        ConfigHelper.Instance().CheckOnline();
        UpdateLoginState();
        // Character-based languages join the two title words with no space and others with one;
        // the reward tip is formatted the same way in both cases, with "30" and the localized
        // cookie word filling its first two placeholders.
        if (Language.IsCharacterBasedLanguage())
        {
            this.tFirstPurchase.text = Language.Get("FirstPurchase", "Menu") + Language.Get("Reward", "Menu");
            this.tFirstPurchaseReward.text = string.Format(Language.Get("ShopFirstPurchaseTip", "Tip"), "30", Language.Get("cookies", "Menu"));
        }
        else
        {
            this.tFirstPurchase.text = Language.Get("FirstPurchase", "Menu") + " " + Language.Get("Reward", "Menu");
            this.tFirstPurchaseReward.text = string.Format(Language.Get("ShopFirstPurchaseTip", "Tip"), "30", Language.Get("cookies", "Menu"));
        }
        UpdateMenu();
        ShopManager.Instance().GooglePlayQueryInventory();
    }
}
