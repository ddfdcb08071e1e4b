/*
 * A ship skill that, once opened, charges up and then fires pooled bubble balls from the gun for a
 * set duration. Update steps through stages. Stage 1 waits chargeInterval and plays the voice,
 * stage 2 fires one bubble every fireInterval until duration ends, and stage 3 waits until every
 * bubble is dead before Finish returns to stage 0. Open starts the cycle only from stage 0 and
 * only when the base Fire accepts. LevelUp resets interval, fire interval and damage from the base
 * values.
 */
using UnityEngine;

public class BubbleGunController : ShipSkill {
	//-----
	private int stage = 0;
	public AudioClip fireVoice;
	public float toggle = 0;
	
	public float duration = 3;
	public float chargeInterval = 2;
	
	public int bulletPoolSize = 10;
	public BubbleBall[] bulletPool;
	public GameObject bullet;
	public int damage = 10;
	
	public WeaponFlag flag;
	
	public Transform gun;
	
	public float fireToggle = 0;
	public float fireInterval = 0.3f;
	
	public float baseInterval = 40;
	public float baseIntervalChina;
	public float baseFireInterval = 1;
	//-----
	
	//-----
	public override void Awake () {
		base.Awake();
		
		// The pool is built in Awake, so the bubbles exist before Start and the pool size is fixed
		// at bulletPoolSize.
		bulletPool = new BubbleBall[bulletPoolSize];
		
		for (int i = 0; i < bulletPool.Length; i++) {
			GameObject bubbleObj = Instantiate(bullet, transform.position, transform.rotation) as GameObject;
			bulletPool[i] = bubbleObj.GetComponent(typeof(BubbleBall)) as BubbleBall;
			bubbleObj.SetActive(false);
		}
		
		openFunc = Open;
		rebornFunc = Reborn;
		
		itemName = "ITEM_1";
	}
	
	public override void Start () {
		base.Start();
	}
	//-----
	
	//-----
	public void Reborn () {
		gameObject.SetActive(true);
	}
	//-----
	
	//-----
	public override void Update () {
		base.Update();
		
		if (stage == 0) return;
		
		if (stage == 1) {
			if (toggle < chargeInterval) {
				toggle += TimerController.deltaTime;
			}
			else {
				if (fireVoice != null) AudioManager.Instance().PlayVoice(fireVoice);
				toggle = 0;
				stage = 2;
				
				// Seeding fireToggle at fireInterval makes the first bubble leave on the first
				// stage-2 frame.
				fireToggle = fireInterval;
			}
		}
		else if (stage == 2) {
			if (toggle < duration) {
				toggle += TimerController.deltaTime;
			}
			else {
				toggle = 0;
				stage = 3;
			}
			
			// This timer runs in the same frame as the duration timer, so a bubble can still fire
			// on the frame the stage becomes 3.
			if (fireToggle < fireInterval) {
				fireToggle += TimerController.deltaTime;
			}
			else {
				// Subtracting the interval instead of zeroing the timer keeps the firing rate
				// steady across uneven frames.
				fireToggle += TimerController.deltaTime;
				fireToggle -= fireInterval;
				FireCannon();
			}
		}
		else if (stage == 3) {
			// Stage 3 lasts until every bubble is dead.
			if (CheckClose()) Finish();
		}
	}
	//-----
	
	//-----
	public override void Open () {
		base.Open();
		
		if (stage == 0 && Fire()) { //ready
			toggle = 0;
			stage = 1;
		}
	}
	
	public bool CheckClose () {
		for (int i = 0; i < bulletPool.Length; i++) {
			if (bulletPool[i].alive) return false;
		}
		return true;
	}
	
	public void Close () {
		stage = 0;
	}
	
	public void Finish () {
		Close();
	}
	
	public AudioClip bubbleClip;
	
	private void FireCannon () {
		for (int i = 0; i < bulletPool.Length; i++) {
			// Takes the first free bubble. If all are in flight, this shot is skipped with no
			// sound.
			if (!bulletPool[i].alive) {
				AudioManager.Instance().PlaySFX(bubbleClip);
				bulletPool[i].Reset(gun);
				bulletPool[i].flag = flag;
				bulletPool[i].damage = damage;
				break;
			}
		}
	}
	//-----
	
	//-----
	public int baseDamage;
	public float baseDuration;
	public override void LevelUp (int _level) {
		base.LevelUp(_level);
	
		interval = baseInterval;
		fireInterval = baseFireInterval;
		damage = baseDamage;
	}
	//-----
	
	//-----
	public void OnDestroy () {
		// The bubbles are separate objects, so they are destroyed together with the gun.
		for (int i = 0; i < bulletPool.Length; i++) {
			if (bulletPool[i] != null) Destroy(bulletPool[i].gameObject);
		}
	}
	//-----
}
