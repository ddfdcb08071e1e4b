/*
 * Keeps the player's bag of items, stored in Database.itemsDataList, and hands out random rewards
 * from fixed lists of item IDs. The bag methods treat two items as the same entry when type,
 * catType, foodType and shipID all match, and they ignore itemID. Adding to the bag raises an
 * existing entry's num or appends a new one marked new. Removing lowers num and drops the entry
 * once it runs out. Item records come from Database.GetItemData, and localized descriptions come
 * from Language. Compare gives the order used by SortItemsInBag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;

/// <summary>
/// One bag entry or item definition. num is the stack count held in the bag.
/// </summary>
[System.Serializable]
public class Item
{
	public string name;
	public string itemID;
	public ItemType type;
	public WeaponType catType;
	public FoodType foodType;
	public int shipID;
	public int num;
	public int redeemNum;
	public int coins;
	public int fish;
	public string desc;
	public string drawInfo;
	public bool isNew;

	public Item() {
		name = string.Empty;
		itemID = string.Empty;
		desc = string.Empty;
		drawInfo = string.Empty;
		type = ItemType.None;
		catType = WeaponType.None;
		foodType = FoodType.None;
		shipID = 0;
		num = 0;
		coins = 0;
		fish = 0;
		redeemNum = 0;
		isNew = false;
	}
	/// <summary>
	/// Overwrites every field with the config's values, including num and isNew.
	/// </summary>
	public virtual void LoadConfig(Item _cfg) {
		name = _cfg.name;
		type = _cfg.type;
		itemID = _cfg.itemID;
		desc = _cfg.desc;
		drawInfo = _cfg.drawInfo;
		num = _cfg.num;
		catType = _cfg.catType;
		foodType = _cfg.foodType;
		shipID = _cfg.shipID;
		coins = _cfg.coins;
		fish = _cfg.fish;
		redeemNum = _cfg.redeemNum;
		isNew = _cfg.isNew;
	}
}

[System.Serializable]
public class ItemManager : MonoBehaviour
{
	[System.NonSerialized]
	private static ItemManager instance  = null;
		
	public ItemConfig itemConfig;

	public List<Item> itemsUsedInLevel;

	public static ItemManager Instance() {
		if (instance == null) {
			instance = FindObjectOfType(typeof(ItemManager)) as ItemManager;
		}
		return instance;
	}
	
	/// <summary>
	/// Returns a new Item with every field copied, so changing the copy's num or isNew leaves the
	/// original alone.
	/// </summary>
	public Item cloneItem(Item o) {
		Item item = new Item();
		item.name = o.name;
		item.itemID = o.itemID;
		item.type = o.type;
		item.catType = o.catType;
		item.foodType = o.foodType;
		item.shipID = o.shipID;
		item.num = o.num;
		item.redeemNum = o.redeemNum;
		item.coins = o.coins;
		item.fish = o.fish;
		item.desc = o.desc;
		item.drawInfo = o.drawInfo;
		item.isNew = o.isNew;
		return item;
	}

	public virtual void Start ()
	{
	}

	/// <summary>
	/// Looks up the count by the four-field match; returns 0 when no entry matches.
	/// </summary>
	public virtual int GetItemNumInBag(Item _item) {
		int i = 0;
		while (i < Database.Instance().itemsDataList.Count) {
			if (Database.Instance().itemsDataList[i].type == _item.type && Database.Instance().itemsDataList[i].catType == _item.catType 
					&& Database.Instance().itemsDataList[i].foodType == _item.foodType && Database.Instance().itemsDataList[i].shipID == _item.shipID) {
				return Database.Instance().itemsDataList[i].num;
			}
			i++;
		}
		return 0;
	}
	
	/// <summary>
	/// Matches on itemID only, unlike the overload above.
	/// </summary>
	public virtual int GetItemNumInBag(string _id) {
		int i = 0;
		while (i < Database.Instance().itemsDataList.Count) {
			if (Database.Instance().itemsDataList[i].itemID == _id) {
				return Database.Instance().itemsDataList[i].num;
			}
			i++;
		}
		return 0;
	}
	
	public virtual void SetItemsNewState(string _id, bool _isNew) {
		int i = 0;
		while (i < Database.Instance().itemsDataList.Count) {
			if (Database.Instance().itemsDataList[i].itemID == _id) {
				Database.Instance().itemsDataList[i].isNew = _isNew;
				break;
			}
			i++;
		}
	}

	/// <summary>
	/// When no entry matches, the passed object itself is appended, and its num is raised by one
	/// and its isNew set. After the loop, index equals the old Count, which is the new element's
	/// position. For example, a fresh item with num 0 ends up with num 1.
	/// </summary>
	public virtual void AddItemToBag(Item _item) {
		bool found = false;
		int index = 0;
		while (index < Database.Instance().itemsDataList.Count) {
			if (Database.Instance().itemsDataList[index].type == _item.type && 
					Database.Instance().itemsDataList[index].catType == _item.catType && 
					Database.Instance().itemsDataList[index].foodType == _item.foodType &&
					Database.Instance().itemsDataList[index].shipID == _item.shipID) {
				Database.Instance().itemsDataList[index].num++;
				found = true;
				break;
			}
			index++;
		}
		if (!found) {
			Database.Instance().itemsDataList.Add (_item);
			Database.Instance().itemsDataList[index].num++;
			Database.Instance().itemsDataList[index].isNew = true;
		}
	}

	/// <summary>
	/// Works like the one-item version but adds _num. A zero count returns early, so no empty entry
	/// is created.
	/// </summary>
	public virtual void AddItemToBag(Item _item, int _num) {
		if (_num == 0) {
			return;
		}
		bool found = false;
		int index = 0;
		while (index < Database.Instance().itemsDataList.Count) {
			if (Database.Instance().itemsDataList[index].type == _item.type && 
					Database.Instance().itemsDataList[index].catType == _item.catType && 
					Database.Instance().itemsDataList[index].foodType == _item.foodType &&
					Database.Instance().itemsDataList[index].shipID == _item.shipID) {
				Database.Instance().itemsDataList[index].num+= _num;
				found = true;
				break;
			}
			index++;
		}
		if (!found) {
			Database.Instance().itemsDataList.Add (_item);
			Database.Instance().itemsDataList[index].num+= _num;
			Database.Instance().itemsDataList[index].isNew = true;
		}
	}

	/// <summary>
	/// Removes the entry once num reaches zero or below, so taking 5 from a stack of 3 drops it.
	/// </summary>
	public virtual void DeleteMultiItemsFromBag(Item _item, int number) {
		if (RuntimeServices.EqualityOperator(Database.Instance().itemsDataList, null)) {
			return;
		}
		int i = 0;
		while (i < Database.Instance().itemsDataList.Count) {
			if (Database.Instance().itemsDataList[i].type == _item.type && 
					Database.Instance().itemsDataList[i].catType == _item.catType && 
					Database.Instance().itemsDataList[i].foodType == _item.foodType && 
					Database.Instance().itemsDataList[i].shipID == _item.shipID) {
				Database.Instance().itemsDataList[i].num-= number;
				if (Database.Instance().itemsDataList[i].num <= 0) {
					Database.Instance().itemsDataList.RemoveAt(i);
				}
				break;
			}
			i++;
		}
	}

	/// <summary>
	/// The entry is removed only when num reaches exactly 0.
	/// </summary>
	public virtual void DeleteItemFromBag(Item _item) {
		if (RuntimeServices.EqualityOperator(Database.Instance().itemsDataList, null)) {
			return;
		}
		int i = 0;
		while (i < Database.Instance().itemsDataList.Count) {
			if (Database.Instance().itemsDataList[i].type == _item.type && 
					Database.Instance().itemsDataList[i].catType == _item.catType && 
					Database.Instance().itemsDataList[i].foodType == _item.foodType && 
					Database.Instance().itemsDataList[i].shipID == _item.shipID) {
				Database.Instance().itemsDataList[i].num--;
				if (Database.Instance().itemsDataList[i].num == 0) {
					Database.Instance().itemsDataList.RemoveAt(i);
				}
				break;
			}
			i++;
		}
	}

	/// <summary>
	/// Food, Blueprint and Fossil have their own pools; every other type draws from the normal
	/// pool.
	/// </summary>
	public virtual Item GetRadomItem(ItemType _itemType, bool addItemToBag) {
		Item result = null;
		switch (_itemType) {
			case ItemType.Food: {
				result = GetFoodItem(addItemToBag);
				break;
			}
			case ItemType.Blueprint: {
				result = GetBluePrintItem(addItemToBag);
				break;
			}
			case ItemType.Fossil: {
				result = GetFossilItem(addItemToBag);
				break;
			}
			default: {
				result = GetNormalItem(addItemToBag);
				break;
			}
		}
		return result;
	}

	public virtual Item GetNormalItem(bool addItemToBag) {
		string[] itemIDs = null;
		itemIDs = new string[] {
			"ITEM_0",
			"ITEM_1",
			"ITEM_2",
			"ITEM_3"
		};
		// The upper bound is exclusive for integers, so the index is 0 to 3, one per ID. The
		// bounds in the next two methods must likewise match their list lengths.
		int index = UnityEngine.Random.Range(0, 4);
		ItemData itemData = Database.Instance().GetItemData(itemIDs[index]);
		Item result;
		if (!RuntimeServices.EqualityOperator(itemData, null)) {
			if (addItemToBag) {
				Instance().AddItemToBag(itemData.item);
			}
			// Returns the database's own Item object, which is also what gets added to the bag
			// when requested.
			result = itemData.item;
		}
		else result = null;
		return result;
	}

	public virtual Item GetFoodItem(bool addItemToBag) {
		string[] itemIDs = null;
		itemIDs = new string[] {
			"ITEM_100",
			"ITEM_101",
			"ITEM_102"
		};
		int index = UnityEngine.Random.Range(0, 3);

		ItemData itemData = Database.Instance().GetItemData(itemIDs[index]);
		Item result;
		if (!RuntimeServices.EqualityOperator(itemData, null)) {
			if (addItemToBag) {
				Instance().AddItemToBag(itemData.item);
			}
			result = itemData.item;
		}
		else result = null;
		return result;
	}

	public virtual Item GetBluePrintItem(bool addItemToBag) {
		string[] itemIDs = null;
		itemIDs = new string[] {
			"ITEM_200",
			"ITEM_201",
			"ITEM_202",
			"ITEM_203",
			"ITEM_204",
			"ITEM_205"
		};
		int index = UnityEngine.Random.Range(0, 6);
		ItemData itemData = Database.Instance().GetItemData(itemIDs[index]);
		Item result;
		if (!RuntimeServices.EqualityOperator(itemData, null)) {
			if (addItemToBag) {
				Instance().AddItemToBag(itemData.item);
			}
			result = itemData.item;
		}
		else result = null;
		return result;
	}

	/// <summary>
	/// Returns null, and adds nothing, when the drawn ID has no item data.
	/// </summary>
	public virtual Item GetFossilItem(bool addItemToBag) {
		string[] fossilIDs = null;
		fossilIDs = new string[] {
			"ITEM_300",
			"ITEM_301",
			"ITEM_302",
			"ITEM_303",
			"ITEM_304",
			"ITEM_305",
			"ITEM_306",
			"ITEM_307",
			"ITEM_308",
			"ITEM_309",
			"ITEM_310",
			"ITEM_311",
			"ITEM_312",
			"ITEM_313",
			"ITEM_314"
		};
		int index = UnityEngine.Random.Range(0, fossilIDs.Length);
		ItemData itemData = Database.Instance().GetItemData(fossilIDs[index]);
		Item result;
		if (!RuntimeServices.EqualityOperator(itemData, null)) {
			if (addItemToBag) {
				Instance().AddItemToBag(itemData.item);
			}
			result = itemData.item;
		}
		else result = null;
		return result;
	}

	/// <summary>
	/// Scans the same fossil ID list as GetFossilItem and returns the first fossil whose catType
	/// matches. The next two methods repeat the scan, so all four lists must stay in step.
	/// </summary>
	public virtual Item GetItemInfoFromCatType(WeaponType _type) {
		string[] fossilIDs = null;
		fossilIDs = new string[] {
			"ITEM_300",
			"ITEM_301",
			"ITEM_302",
			"ITEM_303",
			"ITEM_304",
			"ITEM_305",
			"ITEM_306",
			"ITEM_307",
			"ITEM_308",
			"ITEM_309",
			"ITEM_310",
			"ITEM_311",
			"ITEM_312",
			"ITEM_313",
			"ITEM_314"
		};
		for (int i = 0; i < fossilIDs.Length; i++) {
			ItemData itemData = Database.Instance().GetItemData(fossilIDs[i]);
			if (!RuntimeServices.EqualityOperator(itemData, null) && itemData.item.catType == _type) {
				return itemData.item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Reports how many of the matching fossil are in the bag, by itemID; 0 if none match.
	/// </summary>
	public virtual int GetFossilNumFromCatType(WeaponType _type) 
	{
		string[] fossilIDs = null;
		fossilIDs = new string[] {
			"ITEM_300",
			"ITEM_301",
			"ITEM_302",
			"ITEM_303",
			"ITEM_304",
			"ITEM_305",
			"ITEM_306",
			"ITEM_307",
			"ITEM_308",
			"ITEM_309",
			"ITEM_310",
			"ITEM_311",
			"ITEM_312",
			"ITEM_313",
			"ITEM_314"
		};
		for (int i = 0; i < fossilIDs.Length; i++) {
			ItemData data = Database.Instance().GetItemData(fossilIDs[i]);
			if (!RuntimeServices.EqualityOperator(data, null) && data.item.catType == _type) {
				return GetItemNumInBag(data.item.itemID);
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Reads redeemNum from the fossil definition, not from the bag entry.
	/// </summary>
	public virtual int GetFossilRedeemNumFromCatType(WeaponType _type) 
	{
		string[] fossilIDs = null;
		fossilIDs = new string[] {
			"ITEM_300",
			"ITEM_301",
			"ITEM_302",
			"ITEM_303",
			"ITEM_304",
			"ITEM_305",
			"ITEM_306",
			"ITEM_307",
			"ITEM_308",
			"ITEM_309",
			"ITEM_310",
			"ITEM_311",
			"ITEM_312",
			"ITEM_313",
			"ITEM_314"
		};
		for (int i = 0; i < fossilIDs.Length; i++) {
			ItemData data = Database.Instance().GetItemData(fossilIDs[i]);
			if (!RuntimeServices.EqualityOperator(data, null) && data.item.catType == _type) {
				return data.item.redeemNum;
			}
		}
		return 0;
	}
	
	public virtual void SortItemsInBag ()
	{
		Database.Instance().itemsDataList.Sort(Compare);
	}
	
	public virtual string GetItemDescription (string _itemID)
	{
		ItemData itemData = Database.Instance().GetItemData(_itemID);
		// Unknown IDs yield "...". Fossil descriptions are format strings that take redeemNum as
		// their first argument.
		return RuntimeServices.EqualityOperator(itemData, null) ? "..." : (
				(itemData.item.type != ItemType.Fossil) ? 
						Language.Get(_itemID + "_Desc", 
										"Item") : 
						string.Format(Language.Get(_itemID + "_Desc", 
									"Item"), 
									itemData.item.redeemNum));
	}
	
	public virtual string GetItemDrawInfo (string _itemID)
	{
		ItemData itemData = Database.Instance().GetItemData(_itemID);
		return RuntimeServices.EqualityOperator(itemData, null) ? "..." : string.Format(Language.Get(_itemID + "_Draw", "Item"), new object[0]);
	}
	
	/// <summary>
	/// Orders by type: Shield, Cannon, Boost, Armor, Food, Blueprint, then Fossil. Foods order
	/// Small, then Medium, then others. Blueprints order by shipID, and fossils by catType. Items
	/// equal on all four matching fields compare as 0.
	/// </summary>
	public virtual int Compare (Item _item1, Item _item2)
	{
		if (_item1.type == _item2.type && _item1.foodType == _item2.foodType && _item1.shipID == _item2.shipID && _item1.catType == _item2.catType) return 0;
		if (_item1.type == ItemType.Shield) {
			if (_item2.type != ItemType.Shield) {
				return -1;
			}
			return 0;
		}
		if (_item1.type == ItemType.Cannon) {
			if (_item2.type == ItemType.Shield) {
				return 1;
			}
			return -1;
		}
		if (_item1.type == ItemType.Boost) {
			if (_item2.type == ItemType.Shield || _item2.type == ItemType.Cannon) {
				return 1;
			}
			return -1;
		}
		if (_item1.type == ItemType.Armor) {
			if (_item2.type == ItemType.Shield || _item2.type == ItemType.Cannon || _item2.type == ItemType.Boost) {
				return 1;
			}
			return -1;
		}
		if (_item1.type == ItemType.Food) {
			if (_item2.type == ItemType.Shield || _item2.type == ItemType.Cannon || _item2.type == ItemType.Boost || _item2.type == ItemType.Armor) {
				return 1;
			}
			if (_item2.type == ItemType.Food) {
				if (_item1.foodType == FoodType.Small) {
					return -1;
				}
				if (_item1.foodType == FoodType.Medium) {
					if (_item2.foodType == FoodType.Small) {
						return 1;
					}
					return -1;
				}
				return 1;
			}
			return -1;
		}
		if (_item1.type == ItemType.Blueprint) {
			if (_item2.type == ItemType.Shield || _item2.type == ItemType.Cannon || 
					_item2.type == ItemType.Boost || _item2.type == ItemType.Armor || _item2.type == ItemType.Food) {
				return 1;
			}
			if (_item2.type == ItemType.Blueprint) {
				if (_item1.shipID < _item2.shipID) {
					return -1;
				}
				return 1;
			}
			return -1;
		}
		if (_item1.type == ItemType.Fossil) {
			if (_item2.type == ItemType.Shield || _item2.type == ItemType.Cannon
					|| _item2.type == ItemType.Boost || _item2.type == ItemType.Armor 
					|| _item2.type == ItemType.Food || _item2.type == ItemType.Blueprint) {
				return 1;
			}
			if (_item2.type == ItemType.Fossil) {
				if (_item1.catType < _item2.catType) {
					return -1;
				}
				return 1;
			}
		}
		return 0;
	}
	
	public virtual void Main ()
	{
	}
}
