/*
 * Shows the current ship's cat-and-subship pairs, one info widget each, spread evenly across the
 * panel, and wires two buttons. One button puts each bought cat into the team slot that matches
 * its pair index and then redraws. The other slides to the cat slot menu unless a tutorial gate
 * shows a message instead. Both read the current ship from Database.
 */
using UnityEngine;
using System;

[Serializable]
public class SubshipMenu : BasePanel
{

/// <summary>
/// Number of info widgets; UpdateSubship expects the ship to have no more pairs than this.
/// </summary>
public int SUBSHIP_MAX_COUNT;
	
public UISubshipInfo[] subshipInfos;
	
public CustomButton toTheSlotBtn;
	
public CustomButton loadAllCatBtn;
	
/// <summary>
/// Indexed by the SubshipType enum value.
/// </summary>
public exSprite[] subshipSprites;
	
public SubshipMenu() {
	this.SUBSHIP_MAX_COUNT = 5;
	this.subshipInfos = new UISubshipInfo[this.SUBSHIP_MAX_COUNT];
	}

public override void  Start (){
		base.Start();
		loadAllCatBtn.releaseFunc = new ActionCallable( LoadAllCat );
		toTheSlotBtn.releaseFunc = new ActionCallable( GotoSlot );
	}

/// <summary>
/// Redraws on every open, so team changes made since the last show appear.
/// </summary>
public override void ShowMenu (){
		base.ShowMenu();
		UpdateSubship();
	}

public override void HideMenu (){
		base.HideMenu();
	}

private  void UpdateSubship (){
		int i = 0;
		int k = 0;
		Database db = Database.Instance();
		ShipData ship = db.GetCurShip();
		
		int subShipsCount = ship.catsAndSubShips.Length;
		int okCount = 0;
		// Widgets for existing pairs are shown and the rest are hidden.
		for (i = 0; i < subShipsCount; i++){
			subshipInfos[i].gameObject.SetActive( true );
		}
		for (i = subShipsCount; i < SUBSHIP_MAX_COUNT; i++){
			subshipInfos[i].gameObject.SetActive( false );
		}
		for (i = 0; i < subShipsCount; i++){
			WeaponType weapon = ship.catsAndSubShips[i].cat;
			bool catIsInTeam = false;
			for (k = 0; k < ship.team.weapons.Length; k++){
				if (ship.team.weapons[k] == weapon) catIsInTeam = true;
			}
			bool catBought = WeaponManager.Instance().weapons[(int)weapon].itemState == ItemState.Bought;
			SubshipType subShip = ship.catsAndSubShips[i].subShip;
			subshipInfos[i].SetInfo( weapon , subshipSprites[(int)subShip] , catIsInTeam , catBought, ShowIntro(subShip) );
			
			if (catBought) okCount++;
			
			// The integer step 1480/(N+1) spreads widgets across -740..740; with 3 pairs the step
			// is 370, giving -370, 0 and 370.
			float posX = -740+(i+1)*(1480/(subShipsCount+1));
			
			subshipInfos[i].transform.localPosition = new Vector3(posX,subshipInfos[i].transform.localPosition.y,subshipInfos[i].transform.localPosition.z);
		}
		if (okCount == subShipsCount){
			loadAllCatBtn.gameObject.SetActive( true );
			toTheSlotBtn.gameObject.SetActive( true );
		}else{
			loadAllCatBtn.gameObject.SetActive( true );
			toTheSlotBtn.gameObject.SetActive( true );
		}
	}

/// <summary>
/// Each closure keeps its own subship type, so every widget opens the intro for its own pair.
/// </summary>
private  Boo.Lang.ICallable ShowIntro ( SubshipType _subship  ){
		return new ActionCallable( delegate (){
			MenuSystem menuSystem = MenuSystem.Instance();
			menuSystem.subshipIntroMenu.SetType( _subship );
			menuSystem.subshipIntroMenu.ShowMenu();
		}
);
	}

private  void GotoSlot (){
		// With a nonzero SlotCat tutorial value outside that tutorial, only a message appears; its
		// count is 3 minus the mission index, so index 1 shows 2.
		if ( Database.Instance().tutorials[(int)(TutorialStage.SlotCat)] != 0
			&& !TutorialManager.Instance().InTutorial( TutorialStage.SlotCat ) ){
			int curMissionIndex = MissionManager.Instance().curMissionIndex;
			int needWinNum = 3;
			string tip = Language.Get( "UnlockTip1" , "Tip" );
			MessageManager.Instance().AddMessage( Language.Get( "Message" , "Menu" ) ,
				string.Format( tip , needWinNum - curMissionIndex ) );
			return;
		}
		
		MenuSystem.Instance().readyMenu.SlideTo( MenuSystem.Instance().catSlotMenu );
		HideMenu();
		
		// A SlotCat value of 1 hides the free button; otherwise the video status picks shown or
		// grayed.
		if ( Database.Instance().tutorials[(int)(TutorialStage.SlotCat)] != 1 ){
			if (   WatchVideoManager.Instance().GetFreeButtonStatus( Placement.catSlot) == FreeButtonStatus.show ){
				MenuSystem.Instance().catSlotMenu.ShowFreeButton();
			}else{
				MenuSystem.Instance().catSlotMenu.GrayFreeButton();
			}
		}else{
			MenuSystem.Instance().catSlotMenu.HideFreeButton();
		}
		
	}

private  void LoadAllCat (){
		int j = 0;
		int k = 0;
		Database db = Database.Instance();
		ShipData ship = db.GetCurShip();
		
		int subShipsCount = ship.catsAndSubShips.Length;
		// A bought cat is cleared from every team slot and then put in slot j, so it never sits in
		// two slots; unbought cats leave slot j alone. Team [B, A] with pairs [A, B] becomes [A,
		// B].
		for (j = 0; j < subShipsCount; j++){
			WeaponType weapon = ship.catsAndSubShips[j].cat;
			if ( WeaponManager.Instance().weapons[(int)weapon].itemState != ItemState.Bought ){
				continue;
			}
			for (k = 0; k < ship.team.weapons.Length; k++){
				if (ship.team.weapons[k] == weapon) ship.team.weapons[k] = WeaponType.None;
			}
			ship.team.weapons[j] = weapon;
		}
		
		MenuSystem.Instance().readyMenu.shipSelectBoard.RefreshShips();
		this.UpdateSubship();
	}

/// <summary>
/// Wraps an Action as a Boo callable for button release functions; Call ignores its arguments and
/// returns null.
/// </summary>
private class ActionCallable : Boo.Lang.ICallable
{
	private Action action;
	
	public ActionCallable ( Action _action  ){
		action = _action;
	}
	
	public object Call ( object[] args  ){
		action();
		return null;
	}
}
}
