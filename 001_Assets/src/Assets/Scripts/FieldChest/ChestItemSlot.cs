/*
 * Shows one chest reward in the UI as an icon, a count, a button and a selection frame, and plays
 * the uiOpenChest animation. AfterOpenAnim and AfterAnim forward to the callbacks a caller
 * assigned, each called with an empty argument array.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable] 
public class ChestItemSlot : MonoBehaviour
{
	public  exSprite	icon;
	public  exSpriteFont	num;
	public  CustomButton btn;
    public GameObject selectedFrame;
	
	public  ICallable afterAnim;
    public ICallable afterOpenAnim;
	
	// Use this for initialization
	public virtual void  Start () {
        // The selection frame starts hidden until SetSelected shows it.
        selectedFrame.SetActive(false);
	}
	
	// Update is called once per frame
	public virtual void  Update () {
	}
	
	/// <summary>
	/// A null sprite only logs a message, and the icon keeps whatever sprite it showed before.
	/// </summary>
	public virtual void SetIcon(  exSprite _icon )		                    {	if (_icon == null)    Debug.Log("nonononono");   else           				icon.SetSprite( _icon.atlas, _icon.index, true);         }
	public virtual void SetIconVisible(  bool _show )		                {  icon.gameObject.SetActive(_show);   }   
	public virtual void SetNum( int _num )		                    		{		num.text = _num.ToString(); 	}	
	public virtual void SetNumVisible(  bool _show )		                {  num.gameObject.SetActive(_show);   }   
	public virtual void SetButtonEnabled(  bool _enabled )		            {		btn.SetEnabled( _enabled );   	}  
	
	public virtual void SetSelected(  bool _selected )		                {   selectedFrame.SetActive(_selected);    }    
	
	public virtual void PlayAnim()
	{		
		// The Animator is looked up by type name on this same GameObject, so one must be attached
		// before PlayAnim is called.
		Animator anim	= this.gameObject.GetComponent("Animator") as Animator;		
		anim.Play( "uiOpenChest" );
	}
    
    public virtual void AfterOpenAnim()
    {
        // Unassigned callbacks are skipped, so the slot works without listeners.
        if (afterOpenAnim == null)
            return;
        afterOpenAnim.Call(new object[0]);
    }
	
	public virtual void AfterAnim()
	{
		if(afterAnim == null)
			return;
		afterAnim.Call(new object[0]);	
	}
}
