using UnityEngine;

// The shooting cats that have no controller of their own (machine gun, missile launcher, frozen gun, panda cat, ...):
// every interval a shot at the tapped target, else at an enemy ahead inside the range trigger; the shot is the
// bullet prefab (a Missle, a ThrowObject such as FrozenShell, a QigongBall) or, without one, a direct hit.
[System.Serializable]
public class GunCatController : WeaponController {
	public GameObject bullet;
	public Transform muzzle;
	public float interval = 0.5f;
	public HurtType hurtType = HurtType.Shell;
	public AudioClip shootClip;

	private CatController cat;
	private float toggle;
	private float intervalFactor = 1;

	/// <summary>
	/// Taking over the cat's hooks routes level, target and power changes to this gun.
	/// </summary>
	public void Awake () {
		cat = Cat;
		if (cat != null) {
			cat.levelUpFunc = LevelUp;
			cat.setTargetFunc = SetTarget;
			cat.powerUpFunc = PowerUp;
			cat.powerDownFunc = PowerDown;
		}
	}

	public override float GetSpeed () {
		// Shots per second at the base interval: 0.5 s gives 2. The power-up factor is not
		// included.
		return 1.0f / interval;
	}

	public override void PowerUp () {
		// Power halves the wait: an interval of 0.5 s becomes 0.25 s.
		intervalFactor = 0.5f;
	}

	public override void PowerDown () {
		intervalFactor = 1;
	}

	public void OnTriggerStay (Collider other) {
		// A current target that is still targetable is kept; a new one is picked only without one.
		if (target != null && target.CanTarget()) return;
		if (!other.CompareTag("Enemy")) return;
		Entity e = other.GetComponent(typeof(Entity)) as Entity;
		// Only enemies ahead of the cat (greater x) are picked.
		if (e != null && e.CanTarget() && e.myTransform.position.x > transform.position.x)
			target = e;
	}

	public void Update () {
		if (cat == null || cat.isCatPreview) return;
		// The timer stops at the full interval while no target is set, so a new target is shot at
		// once.
		if (toggle < interval * intervalFactor) {
			toggle += TimerController.deltaTime;
			return;
		}
		// Clearing a lost target lets OnTriggerStay pick the next enemy.
		if (target == null || !target.CanTarget()) {
			target = null;
			return;
		}
		toggle = 0;
		Shoot();
	}

	void Shoot () {
		// Every shot is scaled by the player's damageFactor.
		float dmg = damage * PlayerController.Instance().damageFactor;
		Transform from = muzzle != null ? muzzle : transform;
		if (shootClip != null) AudioManager.Instance().PlaySFX(shootClip);
		// Without a bullet prefab the hit is immediate, and only on a target that has an Enemy.
		if (bullet == null) {
			Enemy e = target.GetComponent(typeof(Enemy)) as Enemy;
			if (e != null) e.Hurt(dmg, hurtType, cat.type);
			return;
		}
		// One prefab can carry several of these components; each one present is set up.
		GameObject shot = Instantiate(bullet, from.position, Quaternion.identity) as GameObject;
		Missle missle = shot.GetComponent(typeof(Missle)) as Missle;
		if (missle != null) {
			missle.flag = WeaponFlag.Player;
			missle.damage = dmg;
			missle.toDestroy = true;
			missle.Reset(from);
			missle.SetTarget(target.transform);
			missle.UpdateTarget();
		}
		ThrowObject shell = shot.GetComponent(typeof(ThrowObject)) as ThrowObject;
		if (shell != null) {
			FrozenShell frozen = shell as FrozenShell;
			if (frozen != null) frozen.explosionDamage = dmg;
			CoinsBullet coins = shell as CoinsBullet;
			if (coins != null) coins.SetDamage(dmg);
			shell.ToDestroy();
			shell.Reset(from);
			shell.SetTargetPos(target.myTransform.position);
		}
		QigongBall ball = shot.GetComponent(typeof(QigongBall)) as QigongBall;
		if (ball != null) {
			ball.toDestroy = true;
			ball.Init(from);
			ball.SetDamage(dmg);
			ball.SetTarget(target);
		}
	}
}
