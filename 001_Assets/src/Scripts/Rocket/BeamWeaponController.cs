using UnityEngine;

public class BeamWeaponController : ShipSkill {
	public BeamWeapon[] beamWeapons;
	
	public Animator anim;
	
	public int stage = 0;
	
	public override void Awake () {
		base.Awake();
		
		// Registers Open and Reborn as the callbacks held by the base skill.
		openFunc = Open;
		rebornFunc = Reborn;
		
		itemName = "ITEM_1";
	}
	
	public override void Start () {
		base.Start();
	}
	
	public override void Update () {
		base.Update();
	}
	
	public float baseIntervalChina = 0;
	
	private void FireCannon () {
		anim.Play("Ship6Attack");
	}
	
	/// <summary>
	/// Called through rebornFunc; turns this object back on.
	/// </summary>
	public void Reborn () {
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Plays an empty state name and sets stage back to 0, so Open can fire again.
	/// </summary>
	public void Finish () {
		anim.Play("");
		
		stage = 0;
	}
	
	public override void Open () {
		base.Open();
		
		// Fires only while stage is 0 and the base Fire call returns true.
		if (stage == 0 && Fire()) { //ready
			FireCannon();
		}
	}
	
	public override void LevelUp (int _level) {
		base.LevelUp(_level);
	}
}
