/*
 * Forwards ready, tool-selection and sound calls to the linked RepairCatController, and does
 * nothing while none is set.
 */
using UnityEngine;

[System.Serializable]
public class RepairCatAnimation : MonoBehaviour {
	public RepairCatController repairCat;
	
	public void Ready(){
		if(repairCat!=null)
			repairCat.Ready();
	}
	
	public void SelectTool(){
		if(repairCat!=null)
			repairCat.SelectTool();
	}
	
	public void PlaySound(){
		if(repairCat != null)
			repairCat.PlaySound();
	}
}
