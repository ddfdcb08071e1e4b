/*
 * Start and ShowMenu both read packs i + 4 for i 0 to 2. Each button buys its pack. Each label
 * pair shows the coins got, with group separators, and the fish paid.
 */
using UnityEngine;

// Coin packs bought with fish (ShopManager.shopPacks 4-6), as StaminaPanel does for stamina.
[System.Serializable]
public class CoinPanel : ShopPackPanel {
    public CustomButton[] shopItemBtns;
    public exSpriteFont[] textPay;
    public exSpriteFont[] textGet;

    public override void Start () {
        base.Start();

        for (int i=0;i<3;i++) {
            ShopPack pack = ShopManager.Instance().shopPacks[i+4];
            shopItemBtns[i].releaseFunc = pack.Buy;
        }
    }

    public override void ShowMenu() {
        base.ShowMenu();
        for (int i=0;i<3;i++) {
            ShopPack pack = ShopManager.Instance().shopPacks[i+4];
            textGet[i].text = pack.coins.ToString("n0");
            textPay[i].text = pack.payFish.ToString();
        }
    }
}
