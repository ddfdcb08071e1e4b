/*
 * Fills an intro panel for one kind of subship. SetType only stores the kind, so it must be called
 * before ShowMenu. ShowMenu runs the base panel logic and then UpdateSubshipIntro. That method
 * copies the atlas and index from one of three template sprites into the shown sprite, and sets
 * the name, description and background texts from the "Menu" section of Language. If the stored
 * kind matches none of the three branches, every field keeps whatever it showed before.
 */
using UnityEngine;
using System;

[Serializable]
public class SubshipIntroMenu : BasePanel
{

private SubshipType type;
	
public exSprite sprite;
	
public exSpriteFont catName;
	
public exSpriteFont description;
	
public exSpriteFont background;
	
public exSprite spriteWeapon;
	
public exSprite spriteRepair;
	
public exSprite spriteGold;
	
public SubshipIntroMenu() {
	}

public virtual void SetType ( SubshipType _type  ){
		// Takes effect only on the next ShowMenu; calling this while the panel is open does not
		// refresh it.
		type = _type;
	}

public override void ShowMenu (){
		base.ShowMenu();
		UpdateSubshipIntro();
	}

public override void HideMenu (){
		base.HideMenu();
	}

/// <summary>
/// Each branch sets the same four outputs, so a new kind needs all four set to avoid showing stale
/// content from the previous kind.
/// </summary>
private  void UpdateSubshipIntro (){
		if (type == SubshipType.Weapon){
			sprite.SetSprite( spriteWeapon.atlas , spriteWeapon.index , true );
			catName.text = Language.Get( "ATTACKSHIP_NAME" , "Menu" );
			description.text = Language.Get( "ATTACKSHIP_DESCRIPTION" , "Menu");
			background.text = Language.Get( "ATTACKSHIP_BACKGROUND" , "Menu" );
		}else if (type == SubshipType.Repair){
			sprite.SetSprite( spriteRepair.atlas , spriteRepair.index , true );
			catName.text = Language.Get( "REPAIRSHIP_NAME" , "Menu" );
			description.text = Language.Get( "REPAIRSHIP_DESCRIPTION" , "Menu");
			background.text = Language.Get( "REPAIRSHIP_BACKGROUND" , "Menu" );
		}else if (type == SubshipType.Gold){
			sprite.SetSprite( spriteGold.atlas , spriteGold.index , true );
			catName.text = Language.Get( "GOLDSHIP_NAME" , "Menu" );
			description.text = Language.Get( "GOLDSHIP_DESCRIPTION" , "Menu");
			background.text = Language.Get( "GOLDSHIP_BACKGROUND" , "Menu" );
		}
	}
}
