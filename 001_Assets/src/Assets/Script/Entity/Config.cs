/*
 * Holds the serializable config tables for rewards, enemies, ships, shop items, cats and items,
 * each a version number plus an array of entries. The ship, cat and item tables add lookup methods
 * that scan their array in order and return the first entry whose key fields match, or null when
 * none does. ShipConfigData and ShopConfigData can also be built from a ShipData or ShopPack by
 * copying the matching fields.
 */
using UnityEngine;

#region Reward Config
[System.Serializable]
public class RewardConfig {
	public float version;
	public CReward[] configData;
}
#endregion


#region Enemy Config
[System.Serializable]
public class EnemyConfigData {
	public EnemyType type;
	public float baseHP;			
	public float baseDamage;		
	public float baseSpeed;			
	public float baseHitHurt;		
	public float growHP;			
	public float growDamage;		
	public float growSpeed;			
	public float growHitHurt;		
	public int coins;
	public int score;
}

[System.Serializable]
public class EnemyConfig {
	public float version;
	public EnemyConfigData[] config;
}
#endregion

#region Ship Config
[System.Serializable]
public class ShipConfigData {
	public int id;
	public string name;
	public int coins;
	public int fish;
	public int cats;
	public int slots;
	public float coldDown;
	public LevelupCost[] levelupCost;
	public LevelupShip[] levelupShip;
	public int requireLevel;
	public int levelHP;
	public int levelMaxHP;
	public int levelDamage;
	public int levelMaxDamage;
	public int levelCapacity;
	public int levelMaxCapacity;

	/// <summary>
	/// Empty constructor so an entry can also be created and filled field by field, apart from the
	/// ShipData copy.
	/// </summary>
	public ShipConfigData(){
		
	}

	/// <summary>
	/// Copies each field one to one; the two level-up arrays are assigned, not cloned, so this
	/// entry and the ShipData refer to the same arrays.
	/// </summary>
	public ShipConfigData(ShipData _shipData){
		id = _shipData.id;
		name = _shipData.name;
		coins = _shipData.coins;
		fish = _shipData.fish;
		cats = _shipData.cats;
		slots = _shipData.slots;
		coldDown = _shipData.coldDown;
		levelupCost = _shipData.levelupCost;
		levelupShip = _shipData.levelupShip;
		requireLevel = _shipData.requireLevel;
		levelHP = _shipData.levelHP;
		levelMaxHP = _shipData.levelMaxHP;
		levelDamage = _shipData.levelDamage;
		levelMaxDamage = _shipData.levelMaxDamage;
		levelCapacity = _shipData.levelCapacity;
		levelMaxCapacity = _shipData.levelMaxCapacity;
	}
}

[System.Serializable]
public class ShipConfig {
	public int version;
	public ShipConfigData[] configData;

	#region get methods
		/// <summary>
		/// Linear search by id: with duplicate ids the earliest entry wins, and an unknown id gives
		/// null, so callers must check the result. configData must be set, since its Length is read
		/// before any entry.
		/// </summary>
		public virtual ShipConfigData GetShipConfigData(int _id){
			int i = 0;
			for(i = 0; i < configData.Length; i ++){
				if(configData[i].id == _id){
					return configData[i];
				}
			}
			return null;
		}
	#endregion
}
#endregion

#region Shop Config
[System.Serializable]
public class ShopConfigData {
	public string product;
	public ShopIAPItem detail;
	public ShopConfigData(){
		
	}
	/// <summary>
	/// Copies product and detail from the pack.
	/// </summary>
	public ShopConfigData(ShopPack _shopPack){
		product = _shopPack.product;
		detail = _shopPack.detail;
	}
}
#endregion

#region Cat Config
[System.Serializable]
public class CatConfig {
	public int version;
	public CatConfigData[] configData;
	public float itemRate;
	public int normalFish;
	public int advanceFish;
	public int feedCoins;

	#region get methods
	/// <summary>
	/// Returns the first cat entry whose type matches, or null; for entries of types A, B, B,
	/// asking for B gives the entry at index 1.
	/// </summary>
	public virtual CatConfigData GetCatData(WeaponType _weaponType){
		int i = 0;
		for(i = 0; i < configData.Length; i ++){
			if(configData[i].type == _weaponType){
				return configData[i];
			}
		}
		return null;
	}
	#endregion
}
#endregion

#region Item Create
[System.Serializable]
public class ItemConfig {
	public int version;
	public Item[] configData;
	#region get methods
	/// <summary>
	/// Matches with string equality on itemID, which is ordinal and case-sensitive.
	/// </summary>
	public virtual Item GetItemData(string _itemID){
		int i = 0;
		for(i = 0; i < configData.Length; i ++){
			if(configData[i].itemID == _itemID){
				return configData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Matches on type alone, so when several items share a type only the first in the array is
	/// returned; the overloads below narrow the match with a food type, cat type or ship id.
	/// </summary>
	public virtual Item GetItemData(ItemType _itemType){
		int i = 0;
		for(i = 0; i < configData.Length; i ++){
			if(configData[i].type == _itemType){
				return configData[i];
			}
		}
		return null;
	}

	public virtual Item GetItemData(ItemType _itemType, FoodType _foodType){
		int i = 0;
		for(i = 0; i < configData.Length; i ++){
			if(configData[i].type == _itemType && configData[i].foodType == _foodType){
				return configData[i];
			}
		}
		return null;
	}

	public virtual Item GetItemData(ItemType _itemType, WeaponType _catType){
		int i = 0;
		for(i = 0; i < configData.Length; i ++){
			if(configData[i].type == _itemType && configData[i].catType == _catType){
				return configData[i];
			}
		}
		return null;
	}

	/// <summary>
	/// For items (A, ship 1) and (A, ship 2), asking for (A, 2) skips index 0 and returns index 1,
	/// while (A, 3) returns null.
	/// </summary>
	public virtual Item GetItemData(ItemType _itemType, int _shipID){
		int i = 0;
		for(i = 0; i < configData.Length; i ++){
			if(configData[i].type == _itemType && configData[i].shipID == _shipID){
				return configData[i];
			}
		}
		return null;
	}



	#endregion
}
#endregion
