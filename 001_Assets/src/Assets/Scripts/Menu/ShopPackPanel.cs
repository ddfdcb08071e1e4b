/*
 * Shows the panel through the base class, then calls ConfigHelper's CheckOnline.
 */
using UnityEngine;

[System.Serializable]
public class ShopPackPanel : BasePanel {
    public override void ShowMenu() {
        base.ShowMenu();

        ConfigHelper.Instance().CheckOnline();
    }
}
