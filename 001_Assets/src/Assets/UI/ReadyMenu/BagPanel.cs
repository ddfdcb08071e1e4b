using System.Collections.Generic;
using UnityEngine;

// The bag: one row a bag item (name and count), sorted as ItemManager sorts it.
[System.Serializable]
public class BagPanel : BasePanel
{
	public exSpriteFont[] textItems;

	public override void ShowMenu()
	{
		base.ShowMenu();
		ItemManager.Instance().SortItemsInBag();
		ResetAllBagItemInfos();
		foreach (Item item in Database.Instance().itemsDataList)
			item.isNew = false;
		MenuSystem.Instance().readyMenu.UpdateBagBtn();
	}

	public virtual void ResetAllBagItemInfos()
	{
		List<Item> bag = Database.Instance().itemsDataList;
		for (int i = 0; i < textItems.Length; i++)
		{
			textItems[i].gameObject.SetActive(i < bag.Count);
			if (i < bag.Count)
				textItems[i].text = string.Format("{0} x{1}", Language.Get(bag[i].itemID, "Item"), bag[i].num);
		}
	}
}
