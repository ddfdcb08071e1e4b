/*
 * A cat weapon that strikes one enemy at a time with a lightning bolt. Update runs a two-stage
 * cycle on toggle. In stage 0 it waits out the interval and, with a live target, FireAction swaps
 * in the action object and plays its animation. In stage 1 it calls Fire when the timer crosses
 * 70% of fireInterval, and then ActionFinish returns to idle. Fire stretches and rotates the bolt
 * toward the target, applies beam damage and sometimes spawns an explosion.
 */
using UnityEngine;

//-----
public class RobotController : WeaponController {
	public exSprite lightening;
	public exSpriteAnimation lighteningAnimation;
	public Transform lighteningObj;
	
	public GameObject actionObj;
	public GameObject idleObj;
	
	public CatController cat;
	public Enemy target;
	public Entity ent;
	
	private float toggle;
	public float interval;
	public float fireInterval = 0.5f;
	
	private int stage = 0;
	
	public exSpriteAnimation actionAnimation;
	
	//-----
	private float damage = 100;
	
	private float damageFactor = 1;
	private float intervalFactor = 1;
	
	private AudioManager am;
	
	//lightning sound
	public AudioClip attackClip;
	
	public GameObject boom;
	
	public void Awake () {
		// cat is an inspector field, so the callbacks are wired only when it is assigned.
		if (cat != null) {
			cat.levelUpFunc = LevelUp;
			cat.setTargetFunc = SetTarget;
			cat.powerUpFunc = PowerUp;
			cat.powerDownFunc = PowerDown;
			
			if (cat.isCatPreview) SetLevel(0);
		}
		
		am = AudioManager.Instance();
	}
	
	public void OnTriggerStay (Collider other) {
		// Keeps the current target while its collider is enabled. Otherwise any targetable enemy
		// in the trigger replaces it.
		if (target != null && target.collider.enabled) return;
		if (other.collider.CompareTag("Enemy")) {
			Entity enemy = other.GetComponent(typeof(Entity)) as Entity;
			if (enemy.CanTarget())
			target = other.collider.GetComponent(typeof(Enemy)) as Enemy;
		}
	}
	
	//-----
	public virtual void SetLevel (int _level) {
		cat.level = _level;
		LevelUp();
	}
	
	public void Start () {
		actionObj.SetActive(false);
		idleObj.SetActive(true);
	}
	
	public void FireAction () {
		stage = 1;
		
		actionObj.SetActive(true);
		idleObj.SetActive(false);
		actionAnimation.Stop();
		actionAnimation.PlayDefault();
	}
	
	public void Fire () {
		// If the target is gone or dead nothing is hit, but the action animation still runs until
		// ActionFinish.
		if (target != null && target.ent.alive) {
			
			
			LightenningToTarget(target.ent.myTransform);
			
			target.Hurt(damage * PlayerController.Instance().damageFactor, HurtType.Beam, WeaponType.Robot);
			
			if (cat != null && !cat.isCatPreview) am.PlaySFX(attackClip);
			
			// About half of hits spawn an explosion parented to the target so that it moves with
			// it.
			if (Random.value > 0.5f) {
				GameObject explosion = Instantiate(boom, target.ent.myTransform.position + new Vector3(0, 0, -0.1f), Quaternion.identity) as GameObject;
				explosion.transform.parent = target.ent.myTransform;
			}
		}
	}
	
	public void ActionFinish () {
		lightening.gameObject.SetActive(false);
		// Resetting stage makes Update start waiting for the next interval.
		stage = 0;
		actionObj.SetActive(false);
		idleObj.SetActive(true);
	}
	
	public void LightenningToTarget (Transform _target) {
		lightening.gameObject.SetActive(true);
		Vector3 toTarget = _target.position - lighteningAnimation.transform.position;
		// Vector3.Angle is unsigned (0 to 180), so the sign of the z rotation is chosen from the x
		// side. A target on the left gives a positive angle and one on the right a negative angle.
		float angle = Vector3.Angle(toTarget, Vector3.up);
		Vector3 tmpEuler = lighteningObj.eulerAngles;
		if (toTarget.x <= 0) {
			tmpEuler.z = angle;
		}
		else {
			tmpEuler.z = -angle;
		}
		lighteningObj.eulerAngles = tmpEuler;
		// Bolt length scales with distance: 500 units gives scale 1 and 250 gives 0.5. The y scale
		// is then set equal to x so the bolt keeps its proportions.
		float scaleFactor = toTarget.magnitude * 0.002f;
		Vector2 tmpScale = lightening.scale;
		tmpScale.x = scaleFactor;
		lightening.scale = tmpScale;
		tmpScale = lightening.scale;
		tmpScale.y = tmpScale.x;
		lightening.scale = tmpScale;
		lighteningAnimation.PlayDefault();
	}
	
	public void Update () {
		// intervalFactor stays 1 in this class, so the wait equals interval.
		float tmpInterval = intervalFactor * interval;
		if (stage == 0) {
			if (toggle < tmpInterval) {
				toggle += TimerController.deltaTime;
			}
			else {
				if (target != null && target.ent.alive) {
					// Excess time carries into stage 1's timer before FireAction switches the
					// stage.
					toggle -= tmpInterval;
					toggle += TimerController.deltaTime;
					FireAction();
				}
			}
		}
		else if (stage == 1) {
			if (toggle < fireInterval) {
				// Fires only on the frame where the timer crosses 70% of fireInterval, so at most
				// once per cycle. With 0.5 s that is at 0.35 s.
				if (toggle < fireInterval * 0.7f && toggle + TimerController.deltaTime >= fireInterval * 0.7f)
				Fire();
				
				toggle += TimerController.deltaTime;
			}
			else {
				// Excess time carries over into the next stage-0 wait.
				toggle -= fireInterval;
				toggle += TimerController.deltaTime;
				ActionFinish();
			}
		}
	}
	//-----
	
	//-----
	//RankUp
	//-----
	public override void LevelUp () {
		// Strike damage is DPS times baseInterval times damageFactor. For example, DPS 50 with an
		// interval of 3, powered up, gives 300.
		damage = WeaponManager.Instance().GetCatDps(WeaponType.Robot) * baseInterval * damageFactor;
		interval = baseInterval;
		// The bolt animation variant follows the level bands: up to 2, 3 to 6, and 7 and up.
		if (cat.level <= 2) lighteningAnimation.defaultAnimation = lighteningAnimation.animations[0];
		else if (cat.level < 7) lighteningAnimation.defaultAnimation = lighteningAnimation.animations[1];
		else if (cat.level >= 7) lighteningAnimation.defaultAnimation = lighteningAnimation.animations[2];
	}
	public override float GetDamage (int _level) {
		WeaponManager wm = WeaponManager.Instance();
		return wm.GetCatDps(WeaponType.Robot, _level) * baseInterval;
	}
	public override float GetDPS (int _level) {
		WeaponManager wm = WeaponManager.Instance();
		return wm.GetCatDps(WeaponType.Robot, _level);
	}
	public override float GetSpeed () {
		return 1.0f / baseInterval;
	}
	public virtual int GetRange () {
		// Range is the trigger sphere's radius truncated to an int.
		return (int)(this.GetComponent(typeof(SphereCollider)) as SphereCollider).radius;
	}
	public float baseDamage = 100;
	public float baseInterval = 3;
	//----
	//PowerUp
	//----
	public override void PowerUp () {
		// Calling LevelUp applies the doubled factor to damage immediately.
		damageFactor = 2;
		LevelUp();
	}
	public override void PowerDown () {
		damageFactor = 1;
		LevelUp();
	}
	//-----
	
	//-----
	//-----
	public virtual void RankUp () {
		
	}
	
	public override void SetTarget () {
		// Copies the cat's chosen target and expects cat.target to be set.
		target = cat.target.gameObject.GetComponent(typeof(Enemy)) as Enemy;
	}
	//-----
}
//-----
