/*
 * Scene singleton that collects the reward chests earned from bosses in a run and grants them
 * together. Each boss kill rolls one entry from a ten-entry table chosen by the boss type and
 * turns it into a coin, fish or item chest. OpenChests grants every stored chest without removing
 * it, so ClearChests is needed afterwards to keep rewards from being granted twice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ChestManager : MonoBehaviour
{
    [System.NonSerialized]
    private static ChestManager instance;
    /// <summary>
    /// Created in the constructor and kept in insertion order, which is the order GetChest indexes
    /// and OpenChests grants.
    /// </summary>
    private List<Chest> chests;
    public ChestManager()
    {
        chests = new List<Chest>();
    }
    public static ChestManager Instance()
    {
        // The found instance is cached; if no ChestManager is in the scene this returns null and
        // searches again on the next call.
        if (instance == null)
            instance = (ChestManager)FindObjectOfType(typeof(ChestManager));
        return instance;
    }

    public virtual bool HasChest()                          {return    GetLength() != 0 ? true:false;}
    public virtual int GetLength()                          {return chests.Count;}

    public virtual void AddChestByEnemyBoss(EnemyType _enemyType)
    {
        Chest chest = NewChestByEnemyBoss( _enemyType);        
        AddChest(chest);
    }
    private void AddChest(Chest _chest)                     { chests.Add(_chest);}

    public virtual Chest GetChest(int _index)
    {
        // Valid indices run from 0 to Count minus 1; any other index logs an error and returns
        // null, so callers must check the result.
        if (_index < chests.Count && _index >= 0)
            return chests[_index];
        else
        {        
            DebugMgr.LogError("chestmanager getchest index out of bound");
            return null;
        }
    }
    
    public virtual void OpenChests()
    {        
        // Chests stay in the list after opening, so calling this again before ClearChests grants
        // every reward again.
        for (int i = 0; i < chests.Count; i++)
        {
            chests[i].OpenChest();
        }
    }
    
    public virtual void ClearChests() { chests.Clear(); }

    private Chest NewChestByEnemyBoss( EnemyType _enemyType)
	{
        // The integer overload of Random.Range excludes its upper bound, so rnd is 0 to 9 and
        // picks one of the ten table entries, each with a 1 in 10 chance.
        int rnd = UnityEngine.Random.Range(0, 10);
		string[] itemNames     =  null;
				
		// Each boss type has its own ten entries, and an ID listed twice in a table would be twice
		// as likely; types without a case use the default table, which matches the
		// EnemyBoss05_Bomb one.
		switch( _enemyType )
		{		
		case EnemyType.EnemyBoss0_NoGun:
            itemNames = new string[] { "ITEM_100", "ITEM_101", "ITEM_201", "ITEM_2", "ITEM_3", "COIN_100", "COIN_500", "COIN_1000", "COIN_5000", "FISH_5" };
			break;	
		case EnemyType.EnemyBoss01:
            itemNames = new string[] { "ITEM_100", "ITEM_101", "ITEM_200", "ITEM_2", "ITEM_3", "COIN_100", "COIN_500", "COIN_1000", "COIN_5000", "FISH_5" };
			break;	
		case EnemyType.EnemyBoss02_Weapon:		
            itemNames = new string[] { "ITEM_101", "ITEM_203", "ITEM_3", "ITEM_0", "ITEM_303", "ITEM_304", "ITEM_308", "COIN_5000", "FISH_5", "FISH_10" };
			break;	
		case EnemyType.EnemyBoss03_Beam:		
            itemNames = new string[] { "ITEM_101", "ITEM_205", "ITEM_2", "ITEM_0", "ITEM_305", "ITEM_306", "ITEM_307", "COIN_5000", "FISH_5", "FISH_10" };
			break;						
		case EnemyType.EnemyBoss04_King:		
            itemNames = new string[] { "ITEM_102", "ITEM_204", "ITEM_1", "ITEM_0", "ITEM_309", "ITEM_310", "ITEM_311", "COIN_5000", "FISH_5", "FISH_10" };
			break;	
		case EnemyType.EnemyBoss05_Bomb:		
            itemNames = new string[] { "ITEM_100", "ITEM_101", "ITEM_202", "ITEM_2", "ITEM_3", "COIN_100", "COIN_500", "COIN_1000", "COIN_5000", "FISH_5" };
			break;	
		default:
            itemNames = new string[] { "ITEM_100", "ITEM_101", "ITEM_202", "ITEM_2", "ITEM_3", "COIN_100", "COIN_500", "COIN_1000", "COIN_5000", "FISH_5" };
			break;			
		}	
		
		string itemName		= itemNames[rnd];
        Chest chest = new Chest();
        // Names with a COIN or FISH case become currency chests with the amount fixed in the case,
        // e.g. rnd 7 for EnemyBoss0_NoGun gives COIN_1000 and SetCoinChest(1000); every other name
        // becomes an item chest with that string as its ID.
        switch (itemName)
        {
            case "COIN_100":
                chest.SetCoinChest(100);
                break;
            case "COIN_500":
                chest.SetCoinChest(500);
                break;
            case "COIN_1000":
                chest.SetCoinChest(1000);
                break;
            case "COIN_5000":
                chest.SetCoinChest(5000);
                break;
            case "FISH_5":
                chest.SetFishChest(5);
                break;
            case "FISH_10":
                chest.SetFishChest(10);
                break;
            default:
                chest.SetItemChest(itemName);         
                break;            
        }        
		return chest;        		
	}
    
}
