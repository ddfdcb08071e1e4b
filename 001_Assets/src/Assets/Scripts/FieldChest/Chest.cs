/*
 * Holds a single reward (a coin count, a fish count or an item ID) and grants it when opened:
 * coins and fish go to the Database, and items are looked up there and added to the bag through
 * ItemManager.
 */
using UnityEngine;
using System;

[System.Serializable] 
public class Chest
{
    private ChestType type;
    private int num;
    private string itemID;
	
    public Chest()
    {
        type = ChestType.None;
        itemID = string.Empty;
    }
	
    /// <summary>
    /// Only the first Set call on a new chest takes effect; once the type leaves None, later Set
    /// calls return without change, so a chest cannot switch kind or amount.
    /// </summary>
    public virtual void SetCoinChest( int _num )
    {
        if( type != ChestType.None )        return;
        type = ChestType.Coin;
        num = _num;
    }    
    public virtual void SetFishChest( int _num )
    {
        if( type != ChestType.None )        return;
        type = ChestType.Fish;
        num = _num;
    }    	
    public virtual void SetItemChest(string _ItemID)
    {
        if (type != ChestType.None)        return;
        type = ChestType.Item;
        itemID = _ItemID;
    }
    
    /// <summary>
    /// A None chest matches no case and grants nothing; opening leaves the type set, so calling
    /// this twice grants the reward twice.
    /// </summary>
    public virtual void OpenChest()
    {
        switch ( type)
        {
            case ChestType.Coin:               
                Database.Instance().AddCoins(num);
                break;
            case ChestType.Fish:
                Database.Instance().AddFish(num);
                break;            
            case ChestType.Item:
                    ItemData itemData = Database.Instance().GetItemData(itemID);
                    // An ID that the Database does not resolve only logs an error, and no item is
                    // added.
                    if (itemData != null)
                        ItemManager.Instance().AddItemToBag(itemData.item);
                    else
                        DebugMgr.LogError("no item"); 
                break;
        }       
    }    
		
	public virtual ChestType GetChestType()		            			    { return type; }
    public virtual int GetNum()		                                        { return num; }
    public virtual string GetItemID()                                       { return itemID; }
}
