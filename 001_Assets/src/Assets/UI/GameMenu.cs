/*
 * Base class for menu screens, which are shown and hidden by switching their game objects on and
 * off. It moves from one menu to another in one of two ways. A fade asks CameraFade to call
 * SwitchTo on this object. A slide lowers the nav bar, then Sliding pans the camera to the
 * target's anchor, and SlideFinish ends the move. The target field carries the destination from
 * FadeTo or SlideTo to those named callbacks. MenuSystem's curMenu, lastMenu and isSliding are
 * shared by every menu.
 */
using UnityEngine;
using System;

[Serializable]
public class GameMenu : MonoBehaviour {
	
	//Use in sliding menu camera
	public Transform cameraTarget;
	//When sliding to this menu, navigation look down 
	public GameObject navigate;
	
 	/// <summary>
 	/// Destination menu, kept here because iTween and CameraFade invoke their callbacks by name
 	/// with no arguments.
 	/// </summary>
 	GameMenu target;
	
	
	// Use this for initialization
	public virtual void Awake () {
		
	}
	
	public virtual void Start () {
	}
	
	// Update is called once per frame
	public virtual void Update () {}
	
	public virtual void ShowMenu(){
		// Registers as the current menu before activating, so code run by the activation already
		// sees this menu as current.
		MenuSystem.Instance().curMenu = this;
		this.gameObject.SetActive(true);
		TutorialManager.Instance().ShowMenu();
	}
	
	public virtual void HideMenu(){
		// The menu being left is recorded as lastMenu; a menu shown afterwards can compare against
		// it to tell where the player came from.
		MenuSystem.Instance().lastMenu = this;
		this.gameObject.SetActive(false);
	}
	
	public virtual void ShowNav(){
		AudioManager am = AudioManager.Instance();
		if(navigate != null){
			navigate.SetActive(true);
			// Starts at y -800, the depth SlideTo lowers it to, then rises to -550 in 0.2 s, so
			// the bar always slides up into view.
			navigate.transform.localPosition = new Vector3(navigate.transform.localPosition.x, -800, navigate.transform.localPosition.z);
			
			iTween.MoveTo(navigate, iTween.Hash("time", 0.2f, "islocal", true,"y", -550, "oncompletetarget", gameObject, "oncomplete", "HideNav", "EaseType", iTween.EaseType.easeOutQuad));		
		}		
	}	
		
	public virtual void FadeTo(GameMenu _target)
	{
		// Ignored during a slide, so target can't be replaced while a transition's callbacks are
		// still pending.
		if(MenuSystem.Instance().isSliding) return;
		target = _target;
		CameraFade.Instance().FadeTo(gameObject, "SwitchTo", 0.1f);
	}
	
	public virtual void SlideTo(GameMenu _target)
	{	if(MenuSystem.Instance().isSliding) return;
		MenuSystem.Instance().lastMenu = this;
		AudioManager am = AudioManager.Instance();
		// Sliding moves the camera to target.cameraTarget, so the destination is only taken when
		// it has an anchor.
		if(_target.cameraTarget != null)
			target = _target;
		if(navigate != null)	{
			// Lowers the bar from -550 to -800 in 0.2 s, and iTween then calls Sliding by name on
			// this object.
			iTween.MoveTo(navigate, iTween.Hash("time", 0.2f, "islocal", true,"y", -800, "oncompletetarget", gameObject, "oncomplete", "Sliding", "EaseType", iTween.EaseType.easeInQuad));
			am.PlaySound(am.liftDown);
		}
		else Sliding();
		// With no nav bar, Sliding has already run, but its camera tween is still going;
		// SlideFinish clears the flag when it ends.
		MenuSystem.Instance().isSliding = true;
	}
	
	public virtual void DisplayMenu()
	{
		this.gameObject.SetActive(true);
		navigate.SetActive(false);
	}
	
	public virtual void DisplayNav()
	{
		this.gameObject.SetActive(true);
		navigate.SetActive(true);
	}
	
	public virtual void SetDefault()
	{
		this.gameObject.SetActive(false);
		navigate.SetActive(false);
	}
	
	// Language sends it to every menu; the menus that show texts of their own (TitleMenu) override it
	public virtual void ChangedLanguage(LanguageCode _code)
	{
	}
		
	void Sliding(){
		AudioManager am = AudioManager.Instance();
		if(navigate != null)
			navigate.SetActive(false);
		CameraController cc = CameraController.Instance();
		// The target is shown before the 0.6 s pan, so it is already visible as the camera
		// arrives; only x and y move.
		target.ShowMenu();
		iTween.MoveTo(cc.gameObject, iTween.Hash("time", 0.6f,"x", target.cameraTarget.position.x,"y", target.cameraTarget.position.y, 
			"oncompletetarget", gameObject, "oncomplete", "SlideFinish", "EaseType", iTween.EaseType.easeInOutQuad));
		am.PlaySound(am.liftUp);
	}
	
	void SlideFinish(){
		MenuSystem.Instance().isSliding = false;
		target.ShowNav();
		// Hidden last, after the target's nav bar is raised.
		HideMenu();
	}
	
	void SwitchTo()
	{
		MenuSystem.Instance().lastMenu = this;
		// Hidden before the target shows, so when target.ShowMenu runs, lastMenu already points at
		// this menu.
		HideMenu();
		target.ShowMenu();
	}
}
