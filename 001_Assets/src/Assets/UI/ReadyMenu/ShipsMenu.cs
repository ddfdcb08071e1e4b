/*
 * Ship menu whose back button and the input manager's back action both slide to the ready menu.
 */
using UnityEngine;
using System;

[Serializable]
public class ShipsMenu : GameMenu {
	
	public CustomButton backBtn;
	
	public ShipBoard shipBoard;
	
	public override void Start(){
		backBtn.releaseFunc = SlideToReadyMenu;
	}
	
	public override void ShowMenu()
	{	
		base.ShowMenu();
		shipBoard.Show();	
		// Clearing first leaves this slide as the only registered back action.
		InputManager.Instance().ClearBackFunction();
		InputManager.Instance().AddBackFunction(this.SlideToReadyMenu);
	}
		
	public virtual void SlideToReadyMenu()
	{
		SlideTo(MenuSystem.Instance().readyMenu);
	}
}
