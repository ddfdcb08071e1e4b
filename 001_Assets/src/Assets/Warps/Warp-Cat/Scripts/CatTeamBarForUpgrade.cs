/*
 * Marks selected only the team slots whose weapon equals the inherited weapon, and unselects every
 * other slot.
 */
using UnityEngine;

[System.Serializable] 
public class CatTeamBarForUpgrade : CatTeamBar
{
    protected override void Refresh()
   	{ 
		for(int i = 0; i < teamSlots.Length; i++)
			if( teamSlots[i].GetWeapon() == weapon )
				teamSlots[i].Selected();	
			else
				teamSlots[i].Unselected();					
	}
}
