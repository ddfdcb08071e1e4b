/*
 * Once the drop animation ends, moves the chest over 0.25 seconds with iTween to sit beside the
 * assigned text transform, then has iTween call SetChestNum on the in-game UI object.
 */
using UnityEngine;
using System;

[System.Serializable] 
public class DropChestAnimHandler : MonoBehaviour {	
	private Transform textTransform;	
	/// <summary>
	/// Only the x component is used, placing the chest 30 units left of the text.
	/// </summary>
	private Vector3 CHEST_POS_OFFSET = new Vector3(-30, 0, 0);
	
	// Use this for initialization
	public virtual void Start () {
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}
	
	public virtual void SetTextTransform( Transform _transform)		    {  textTransform = _transform; }
	
	public virtual void AfterChestDroped()
	{	
		// Without a target from SetTextTransform the chest stays where it dropped and SetChestNum
		// is never called.
		if( textTransform == null)		    return; 
		iTween.MoveTo(
  			this.gameObject,
  			iTween.Hash (
			"x", textTransform.position.x +CHEST_POS_OFFSET.x,
			"y", textTransform.position.y +CHEST_POS_OFFSET.y,
			"z", this.gameObject.transform.position.z - 100,
			
			"time", 0.25f,
			"easetype", "easeOutQuad",
			"oncomplete", "SetChestNum",
			"oncompletetarget", MenuSystem.Instance().inGameUI.gameObject
  			)
		);
	}
	public virtual void		Main(){}
}
