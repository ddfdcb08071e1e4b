/*
 * A stamina shop panel that sells three packs, which are entries 7 to 9 of ShopManager's
 * shopPacks. Start binds each of the three buttons to its pack's Buy. Each show then refreshes the
 * labels with that pack's fish price and stamina amount.
 */
using UnityEngine;

[System.Serializable]
public class StaminaPanel : ShopPackPanel {
    public CustomButton[] shopItemBtns;
    public exSprite[] iconPay;
    public exSpriteFont[] textPay;
    public exSprite[] iconGet;
    public exSpriteFont[] textGet;

    public CustomButton infiniteStaminaBtn;

    public override void Start () {
        base.Start();

        for (int i=0;i<3;i++) {
            // Button i maps to pack i+7, so button 0 buys pack 7; the button and label arrays need
            // at least three entries, and shopPacks needs at least ten.
            ShopPack pack = ShopManager.Instance().shopPacks[i+7];
            shopItemBtns[i].releaseFunc = pack.Buy;
        }
    }
    
    public override void ShowMenu() {
        base.ShowMenu();
        RefreshMenu();
    }

    public override void RefreshMenu() {
        infiniteStaminaBtn.gameObject.SetActive(false);
        for (int i=0;i<3;i++) {
            ShopPack pack = ShopManager.Instance().shopPacks[i+7];           
            Vector3 payPos = textPay[i].transform.localPosition;
            // The price label is moved back to x = 0 on each refresh, before its text is set.
            payPos.x = 0;
            textPay[i].transform.localPosition = payPos;
            textGet[i].text = pack.stamina.ToString();
            textPay[i].text = pack.payFish.ToString();
        }
    }

    void RequestInfiniteStamina() {
        // Confirming this message calls ShopManager's InfiniteStamina.
        MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
                                             ShopManager.Instance().PurchaseMessage("InfiniteStamina"),
                                             ShopManager.Instance().InfiniteStamina);
        MessageManager.Instance().SetYNDisplay(Language.Get("BUY","Menu"), "否");
    }
}
