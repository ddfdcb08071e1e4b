using UnityEngine;

public class BoostController : ShipSkill {
	/// <summary>
	/// Seconds elapsed in the current boost.
	/// </summary>
	public float toggle = 0;
	/// <summary>
	/// 0 means idle and 1 means boosting.
	/// </summary>
	public int stage = 0;
	public float duartion = 5;
	
	public AudioClip boostSound;
	
	public float baseInterval = 20;
	public float baseDuration = 5;
	
	/// <summary>
	/// Time stored toward the next enemy spawn; one spawn is due every generateInterval seconds.
	/// </summary>
	public float generateToggle = 0;
	public float generateInterval = 0.2f;
	
	public exSprite boostShield;
	
	public override void Awake () {
		base.Awake();
		
		openFunc = Open;
		rebornFunc = Reborn;
		
		itemName = "ITEM_2";
	}
	
	public override void Start () {
		base.Start();
	
		// The shield starts fully transparent, and Open fades it in.
		Color tmpColor = boostShield.color;
		tmpColor.a = 0;
		boostShield.color = tmpColor;
	}
	
	public override void Update () {
		base.Update();
	
		if (stage == 0) return;
		
		if (stage == 1) {
			if (toggle < duartion) {
				toggle += TimerController.deltaTime;
				
				// Enemies spawn only in the first third of the boost. For example, with duartion 5
				// and generateInterval 0.2, spawning lasts about 1.67 seconds and gives about 8
				// enemies.
				if (toggle < duartion / 3) {
					generateToggle += TimerController.deltaTime;
					if (generateToggle > generateInterval) {
						EnemyManager.Instance().GenerateEnemy(EnemyType.EnemyMSGun, Vector3.zero, EnemyPath.Straight, true, 0, 1);
						// Subtracting instead of zeroing keeps the leftover time, so the spacing
						// between spawns stays even.
						generateToggle -= generateInterval;
					}
				}
			}
			else {
				// Once the duration has passed, the boost ends, enemies and player leave boost
				// mode, and the shield fades out.
				stage = 0;
				
				EnemyManager.Instance().BoostFinish();
				PlayerController.Instance().boosting = false;
				TweenHelper.FadeTo(boostShield.gameObject, 0.5f, 0);
			}
		}
	}
	
	public override void Open () {
		print("a");
		// base.Open runs even when a boost is already active.
		base.Open();
		
		if (stage == 0) {
			PlayerController player = PlayerController.Instance();
			
			// No boost is started during a boss battle.
			if (player.bossBattle) return;
			
			stage = 1;
			toggle = 0;
			
			AudioManager.Instance().PlaySFX(boostSound);
			
			// Sets a large horizontal speed, then tweens it back to player.speed over the boost
			// duration.
			player.ent.velocity.x = 2000;
			
			TweenHelper.SpeedTo(player.ent, duartion, player.speed);
			CameraController.Instance().ShakeCamera(5, duartion);
			
			EnemyManager.Instance().BoostEnemy();
			player.boosting = true;
			
			TweenHelper.FadeTo(boostShield.gameObject, 0.5f, 0.4f);
			print("b");
		}
	}
	
	public void Reborn () {
		gameObject.SetActive(true);
	}
	
	public override void LevelUp (int _level) {
		// The level is not used; interval and duration are set back to their base values.
		interval = baseInterval;
		duartion = baseDuration;
	}
}
