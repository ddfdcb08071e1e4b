/*
 * Steps of the big chest animation: Init hides ptc, Explosion enables and resets the generator,
 * ShowParticle shows ptc, and GetCat hides ptc again and calls OpenChests on the open-chest menu.
 */
using UnityEngine;
using System;

[System.Serializable] 
public class BigChestAnimHandler : MonoBehaviour {
	public ExplosionGenerator generator;
	public GameObject 	ptc;
	
	// Use this for initialization
	public virtual void Start () {
		
	}
	
	// Update is called once per frame
	public virtual void Update () {	
	}
	
	public virtual void Init()
	{
		ptc.SetActive(false);
	}
	
	public virtual void Explosion()
	{
		generator.gameObject.SetActive(true);
		generator.Reset();  
	}
	
	public virtual void ShowParticle()
	{
		ptc.SetActive(true);
	}
	
	public virtual void GetCat()
	{
		Debug.Log ("BigChestAnimHandler.GetCat");
		ptc.SetActive(false);			
		MenuSystem.Instance().openChestMenu.OpenChests();		
	}
	
	public virtual void Main(){}
}
