/*
 * A cat weapon that throws volleys of pooled coin shells at an enemy to its right. Awake hooks
 * level, power and target callbacks into the CatController, and Start fills a pool of 30 inactive
 * shells. Update counts time up to the shoot interval and then plays the guard's attack animation.
 * LaunchShell is not called from Update; it spends the interval and launches idle shells at the
 * target. OnTriggerStay picks the target, and LevelUp sets damage and shell count from the cat
 * level.
 */
using UnityEngine;

public class RichCatController : WeaponController {
	private CatController cat;
	public Animator bossAnim;
	public Animator guardAnim;
	public GameObject shell;
	
	private CoinsBullet[] shellPool;
	private int shellSize = 30;
	private int maxShootCount = 10;
	private float shootToggle = 0;
	private float shootInterval = 0.5f;
	
	public Entity target;

	private float shootIntervalFactor;
	
	private Transform myTransform;
	public Transform missileTransform;
	
	private float tmpInterval;

	private float damage;
	public exSpriteAnimation guardHead;
	public AudioClip throwClip;
	
	/// <summary>
	/// Shells that are still alive are handed to ToDestroy, and dead ones are destroyed directly. A
	/// null pool means Start never ran.
	/// </summary>
	public void OnDestroy () {
		if (shellPool == null) return;
		for (int i = 0; i < shellPool.Length; i++) {
			if (shellPool[i] == null || !shellPool[i].ent.alive) {
				if (shellPool[i] != null) Destroy(shellPool[i].gameObject);
			}
			else {
				shellPool[i].ToDestroy();
			}
		}
	}
	
	public void Awake () {
		myTransform = transform;
		
		// Without a CatController none of the callbacks are hooked and no preview level is set.
		cat = GetComponent("CatController") as CatController;
		if (cat != null) {
			cat.levelUpFunc = LevelUp;
			cat.powerUpFunc = PowerUp;
			cat.powerDownFunc = PowerDown;
			cat.setTargetFunc = SetTarget;
			
			if (cat.isCatPreview) SetLevel(1);
		}
	}
	
	/// <summary>
	/// Sets the level on the cat and recomputes damage, shell count and the guard head frame
	/// through LevelUp. Needs cat to be non-null.
	/// </summary>
	public virtual void SetLevel (int _level) {
		cat.level = _level;
		LevelUp();
	}
	
	public void Start () {
		shellPool = new CoinsBullet[shellSize];
		for (int i = 0; i < shellPool.Length; i++) {
			GameObject shellObj = Instantiate(shell, transform.position, transform.rotation) as GameObject;
			shellPool[i] = shellObj.GetComponent(typeof(CoinsBullet)) as CoinsBullet;
			shellPool[i].gameObject.SetActive(false);
		}
	}
	
	public void Update () {
		// shootIntervalFactor is 0 until PowerUp or PowerDown sets it, so until then tmpInterval
		// is 0 and a shot counts as ready every frame.
		tmpInterval = shootIntervalFactor * shootInterval;
		if (shootToggle < tmpInterval) {
			shootToggle += TimerController.deltaTime;
		}
		else {
			if (target != null && target.alive && target.collider.enabled) {
				// A target that has moved to the left of the cat is dropped instead of shot.
				if (target.transform.position.x - myTransform.position.x < 0) {
					target = null;
					return;
				}
				// The timer is not reset here. shootToggle stays at or past the interval, so the
				// animation is requested every frame until LaunchShell subtracts the interval.
				guardAnim.Play("CAT16_attack");
				
			}
		}
	}
	
	public void LaunchShell () {
		if (target == null) return;
		if (!target.alive || !target.collider.enabled) return; 
		// Carries over the excess time. For example, a toggle of 0.52 against a 0.5 interval
		// leaves 0.02 plus this frame's delta.
		shootToggle += TimerController.deltaTime;
		shootToggle -= tmpInterval;
		Vector3 targetPos = target.myTransform.position;
		
		//all damage divide by amount of shell
		float shellDamage = damage / maxShootCount * PlayerController.Instance().damageFactor;
		
		// Each shell gets damage / maxShootCount times the player factor. For example, a total of
		// 60 at level 3 with 6 shells gives 10 per shell before the factor.
		int count = 0;
		for (int i = 0; i < shellPool.Length; i++) {
			// Only shells whose entity is dead are reused. If fewer than maxShootCount are free,
			// the volley is smaller and no throw sound plays.
			if (!shellPool[i].ent.alive) {
				shellPool[i].Init(missileTransform);
				
				// Each shell aims at a point scattered up to 200 units in x and y around the
				// target's position at launch.
				shellPool[i].SetTargetPos(targetPos + new Vector3(Random.Range(-200, 200), Random.Range(-200, 200), 0));
				shellPool[i].SetDamage(shellDamage);
				
				count++;
				if (count >= maxShootCount) {
					
					if (cat != null && !cat.isCatPreview) AudioManager.Instance().PlaySFX(throwClip);
					break;
				}
			}
		}
	}
	
	//-----
	public void OnTriggerStay (Collider other) {
		// Keeps the current target while its collider is enabled.
		if (target != null && target.collider.enabled) return;
		if (other.collider.CompareTag("Enemy")) {
			// Picks its own target only when the cat has none with an enabled collider. Enemies at
			// or to the left of the cat's x are ignored.
			if (cat.target == null || !cat.target.collider.enabled) {
				Entity enemy = other.collider.GetComponent(typeof(Entity)) as Entity;
				if (other.collider.transform.position.x - myTransform.position.x <= 0) return;
				if (enemy.CanTarget())
				target = enemy;
			}
		}
	}
	//-----
	
	//-----
	//RankUp
	//-----
	public override float GetDamage (int _level) {
		WeaponManager wm = WeaponManager.Instance();
		// Damage per volley is DPS times the 0.5 s interval, so one volley deals one interval's
		// share of DPS.
		return wm.GetCatDps(WeaponType.RichCat, _level) * shootInterval;
	}
	public override float GetDPS (int _level) {
		WeaponManager wm = WeaponManager.Instance();
		return wm.GetCatDps(WeaponType.RichCat, _level);
	}
	public override float GetSpeed () {
		// A 0.5 s interval gives 2 volleys per second. The power-up factor is not included.
		return 1.0f / shootInterval;
	}
	/// <summary>
	/// Levels up to 2 throw 2 shells, levels 3 to 6 throw 6, and level 7 and up throw 10. The level
	/// is read from cat.level, not _level.
	/// </summary>
	public virtual int GetShootCount (int _level) {
		if (cat.level > 2) {
			if (cat.level >= 7) return 10;
			return 6; 
		}
		return 2;
	}
	public override void LevelUp () {
		damage = GetDamage(cat.level);
		maxShootCount = GetShootCount(cat.level);
		
		// The guard head frame follows the same level bands as the shell count.
		if (cat.level <= 2) {
			guardHead.SetFrame("Cat16_Guard", 0);
		}
		else if (cat.level < 7) {
			guardHead.SetFrame("Cat16_Guard", 1);
		}
		else {
			guardHead.SetFrame("Cat16_Guard", 2);
		}
	}
	public virtual void RankUp () {
	}
	
	//-----
	//PowerUp
	//-----
	public override void PowerUp () {
		guardAnim.speed = 2;
		// Halves the wait between volleys and doubles the guard's animation speed.
		shootIntervalFactor = 0.5f;
	}
	
	public override void PowerDown () {
		guardAnim.speed = 1;
		shootIntervalFactor = 1;
	}
	//-----
	
	//-----
	//-----
	public override void SetTarget () {
		
	}
}
