/*
 * A ship skill that fires a flame for fireInterval seconds while shaking the camera and moving the
 * ship. Open works only from stage 0 and when the base Fire accepts. It starts the flame and the
 * shake and moves the ship locally to x -200. Update counts up to fireInterval, and then Finish
 * moves the ship back to x 0, stops the flame and returns to stage 0.
 */
using UnityEngine;

public class FireCannonController : ShipSkill {
	public AudioClip fireVoice;
	
	public FireCannonFlame fire;
	
	public WeaponFlag flag;
	
	public int damage;
	public float toggle = 0;
	public int stage = 0;
	
	//-----
	public float baseInterval = 20;
	public float baseIntervalChina = 20;
	//-----
	
	//-----
	private float fireInterval;
	//-----
	
	//-----
	public GameObject up;
	//-----
	
	//-----
	public float baseRangeWidth;
	public float baseRangeLength;
	public int baseDamage;
	public float baseFireInterval;
	//-----
	
	public CameraController cc;
	
	public FireCannonController () {
		baseInterval = 20;
		baseIntervalChina = 20;
	}
	
	public override void Awake () {
		base.Awake();
		
		openFunc = Open;
		rebornFunc = Reborn;
		
		cc = CameraController.Instance();
		
		itemName = "ITEM_1";
	}
	
	public void Reborn () {
		gameObject.SetActive(true);
	}
	
	public override void Start () {
		base.Start();
	}
	
	public GameObject ship;
	
	public override void Update () {
		base.Update();
		
		if (stage == 0) return;
		
		if (stage == 1) {
			if (toggle < fireInterval) {
				toggle += TimerController.deltaTime;
			}
			else {
				Finish();
			}
		}
	}
	
	public override void Open () {
		print("FireCannonController.Open");
		base.Open();
		
		// The shake and the move last as long as the flame. fireInterval stays 0 until LevelUp
		// sets it.
		if (stage == 0 && Fire()) { //ready
			toggle = 0;
			stage = 1;
			
			FireCannon();
			
			cc.ShakeCamera(5, fireInterval);
			
			iTween.MoveTo(ship, iTween.Hash("time", fireInterval, "x", -200, "islocal", true));
		}
	}
	
	private void FireCannon () {
		print("FireCannonController.FireCannon");
		if (fireVoice != null) AudioManager.Instance().PlayVoice(fireVoice);
		fire.Fire();
	}
	
	public void Close () {
		stage = 0;
	}
	
	public void Finish () {
		// The ship returns over the same time it took to move out.
		iTween.MoveTo(ship, iTween.Hash("time", fireInterval, "x", 0, "islocal", true));
		fire.StopFire();
		Close();
	}
	
	public override void LevelUp (int _level) {
		// Copies the base values into the skill interval and the flame. The _level argument is not
		// used.
		interval = baseInterval;
		fire.damage = baseDamage;
		fireInterval = baseFireInterval;
		fire.rangeWidth = baseRangeWidth;
		fire.rangeLength = baseRangeLength;
	}
}
