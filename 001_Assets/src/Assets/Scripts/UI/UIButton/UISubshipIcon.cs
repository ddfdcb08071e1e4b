/*
 * Shows up to five subship slots for a ship, grouped with weapon slots first, then repair, then
 * gold. Each group's size comes from GetTotalSubShipNum. Within a group, the first GetSubShipNum
 * slots are drawn opaque white and the rest dark at alpha 150/255. Slots beyond all three groups
 * are deactivated. The sprites array must hold at least MAX_NUM entries.
 */
using UnityEngine;
using System;

[Serializable]
public class UISubshipIcon : MonoBehaviour
{

public exSprite spriteWeapon;
	
public exSprite spriteRepair;
	
public exSprite spriteGold;
	
public exSprite[] sprites;
	
private int MAX_NUM;
	
public UISubshipIcon() {
	this.MAX_NUM = 5;
	}

public virtual void ShowSubship ( ShipData shipData  ){
		int i = 0;
		int totalWeaponNum = 0;
		int totalRepairNum = 0;
		int totalGoldNum = 0;
		int weaponNum = 0;
		int repairNum = 0;
		int goldNum = 0;
		// Bails out without touching any slot when there is no data or too many entries, so the
		// icons keep their previous state.
		if ( shipData == null || shipData.catsAndSubShips.Length > MAX_NUM ) return;
		totalWeaponNum = shipData.GetTotalSubShipNum(SubshipType.Weapon);
		totalRepairNum = shipData.GetTotalSubShipNum(SubshipType.Repair);
		totalGoldNum = shipData.GetTotalSubShipNum(SubshipType.Gold);
		
		weaponNum = shipData.GetSubShipNum(SubshipType.Weapon);
		repairNum = shipData.GetSubShipNum(SubshipType.Repair);
		goldNum = shipData.GetSubShipNum(SubshipType.Gold);
		
		// Group offsets are subtracted so each group counts from zero. Example: totals of 2
		// weapon, 1 repair and 2 gold, with 1 weapon, 1 repair and 0 gold owned, give weapon lit,
		// weapon dim, repair lit, gold dim, gold dim.
		for ( i = 0; i < MAX_NUM; i++  ){
			if (i < totalWeaponNum){
				sprites[i].gameObject.SetActive( true );
				sprites[i].SetSprite( spriteWeapon.atlas , spriteWeapon.index , true );
				if (i < weaponNum){
					sprites[i].color = new Color(1,1,1,1);
				}else{
					sprites[i].color = new Color( 0,0,0,150/255f );
				}
			}else if (i - totalWeaponNum < totalRepairNum){
				sprites[i].gameObject.SetActive( true );
				sprites[i].SetSprite( spriteRepair.atlas , spriteRepair.index , true );
				if (i - totalWeaponNum < repairNum){
					sprites[i].color = new Color(1,1,1,1);
				}else{
					sprites[i].color = new Color( 0,0,0,150/255f );
				}
			}else if (i - totalWeaponNum - totalRepairNum < totalGoldNum){
				sprites[i].gameObject.SetActive( true );
				sprites[i].SetSprite( spriteGold.atlas , spriteGold.index , true );
				if (i - totalWeaponNum - totalRepairNum < goldNum){
					sprites[i].color = new Color(1,1,1,1);
				}else{
					sprites[i].color = new Color( 0,0,0,150/255f );
				}
			}else{
				sprites[i].gameObject.SetActive( false );
			}
		}
	}
}
