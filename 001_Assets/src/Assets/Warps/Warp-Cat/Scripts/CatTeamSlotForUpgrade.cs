/*
 * Team-bar slot for the upgrade menu: selecting a live, unlocked slot hands the slot to its
 * release callback, and selection state is mirrored onto selectUI.
 */
using UnityEngine;

[System.Serializable] 
public class CatTeamSlotForUpgrade : CatTeamSlot
{
	public  SelectUI selectUI;
	
	public override void	Select(){				
		if(locked)			return;				
		if(!alive)			return;	
		if( releaseFunc !=  null )
			releaseFunc.Call(new object[] { this }); 
	}	
	
	public override void	Selected()
	{ 
		selectUI.Select();		                                          
	}
	
	public override void	Unselected()
	{ 
		selectUI.Unselect();                                          
	}		
}
