/*
 * Panel that rebuilds its item list every time it is shown.
 */
using UnityEngine;

[System.Serializable]
public class SkillPanel : BasePanel {
    public ItemList itemList;

    public override void ShowMenu() {
        base.ShowMenu();
        itemList.ShowList();
    }
}
