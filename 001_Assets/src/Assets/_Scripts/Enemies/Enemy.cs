using UnityEngine;
using Boo.Lang;

// An enemy of the ship: its stats come from the enemy config by level; cats, skills and the ship hurt it;
// killed, it gives score and coins (a boss a chest); crashed into the ship or sent away, it gives nothing.
[System.Serializable]
public class Enemy : MonoBehaviour
{
	public Entity ent;
	public EnemyType type;
	public float level;

	public float HP;
	public float maxHP = 100;
	public float hitHurt = 100;
	public float damage = 50;
	public float originSpeed = 100;
	public int coins = 10;
	public int score = 10;

	public bool boss;
	public bool ghost;
	// counts for the end of the level's waves
	public bool inWave = true;
	public ICallable tapFunc;

	// weapon: a bullet (Missle or ThrowObject) shot at the ship every fireInterval, or a positron gun
	public GameObject bullet;
	public float fireInterval;
	public EnemyPositronGunController positronGun;

	// thrown over the monitor when it crashes into the ship
	public GameObject mud;
	public GameObject boom;

	private bool weaponOn = true;
	private float fireToggle;
	private float freezeToggle;

	public virtual void Awake ()
	{
		if (ent == null)
			ent = GetComponent(typeof(Entity)) as Entity;
	}

	public virtual void Start ()
	{
		if (HP <= 0)
			HP = maxHP;
	}

	public virtual void Update ()
	{
		if (ent == null || !ent.alive)
			return;
		// killed from outside (a reborn clears the screen)
		if (HP <= 0)
		{
			Die();
			return;
		}
		if (freezeToggle > 0)
			freezeToggle -= TimerController.deltaTime;

		// the skull heart's open mouth draws the enemies in and swallows them
		Transform mouth = EnemyManager.Instance().mouthTarget;
		if (mouth != null && !boss)
		{
			CustomPath path = GetComponent(typeof(CustomPath)) as CustomPath;
			if (path != null)
				path.StopMove();
			Vector3 d = mouth.position - ent.myTransform.position;
			d.z = 0;
			if (d.magnitude < 100)
			{
				ent.alive = false;
				if (collider != null)
					collider.enabled = false;
				EnemyManager.Instance().RemoveEnemy(this);
				ent.myTransform.parent = mouth;
				return;
			}
			ent.myTransform.position += d.normalized * 1500 * TimerController.deltaTime;
		}

		PlayerController player = PlayerController.Instance();
		if (weaponOn && fireInterval > 0 && player.ent.alive && !GetIsFreezing())
		{
			fireToggle += TimerController.deltaTime;
			if (fireToggle >= fireInterval)
			{
				fireToggle -= fireInterval;
				Fire();
			}
		}

		// left far behind the ship: it got away
		if (ent.myTransform.position.x < player.myTransform.position.x - 2000)
		{
			ScoreManager.Instance().ResetChain();
			Die();
		}
	}

	public virtual void LevelUp (float _level)
	{
		level = _level;
		ConfigHelper helper = ConfigHelper.Instance();
		if (helper != null && helper.enemyConfig != null && helper.enemyConfig.config != null)
			for (int i = 0; i < helper.enemyConfig.config.Length; ++i)
			{
				EnemyConfigData data = helper.enemyConfig.config[i];
				if (data.type != type)
					continue;
				maxHP = data.baseHP * (1 + _level * data.growHP);
				hitHurt = data.baseHitHurt * (1 + _level * data.growHitHurt);
				originSpeed = data.baseSpeed * (1 + _level * data.growSpeed);
				damage = data.baseDamage * (1 + _level * data.growDamage);
				coins = data.coins;
				score = data.score;
				break;
			}
		HP = maxHP;
	}

	public virtual void Hurt (float _damage, HurtType _type, WeaponType _weapon)
	{
		if (ent == null || !ent.alive)
			return;
		if (_type == HurtType.Freeze)
		{
			if (!GetIsFreezing())
				MissionManager.Instance().ReportFreezeEnemy();
			freezeToggle = 1;
		}
		HP -= _damage;
		if (HP > 0)
			return;
		HP = 0;
		if (_type == HurtType.Suicide && _weapon == WeaponType.None)
			Suicide();
		else
			Killed(_weapon);
	}

	// killed by the player's weapons: score, coins, a chest from a boss
	public virtual void Killed (WeaponType _weapon)
	{
		ScoreManager.Instance().EnemyKilled(this, _weapon);
		MissionManager.Instance().ReportKillEnemy(type, _weapon, GetIsFreezing());
		PlayerController.Instance().ReactEnemyKilled();
		if (boss)
		{
			ChestManager.Instance().AddChestByEnemyBoss(type);
			MenuSystem.Instance().inGameUI.OnChestAdd(ent.myTransform);
		}
		Die();
	}

	// crashed into the ship or eaten: no reward
	public virtual void Suicide ()
	{
		if (mud != null)
			Instantiate(mud, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -50), Quaternion.identity);
		Die();
	}

	public virtual void Die ()
	{
		if (!ent.alive)
			return;
		ent.alive = false;
		if (collider != null)
			collider.enabled = false;
		DisableWeapon();
		if (boom != null)
			Instantiate(boom, ent.myTransform.position, Quaternion.identity);
		EnemyManager.Instance().RemoveEnemy(this);
		Destroy(gameObject);
	}

	public virtual void Fire ()
	{
		PlayerController player = PlayerController.Instance();
		if (positronGun != null)
		{
			StartCoroutine(positronGun.Open());
			return;
		}
		if (bullet == null)
			return;
		GameObject g = Instantiate(bullet, ent.myTransform.position, Quaternion.identity) as GameObject;
		Missle missle = g.GetComponent(typeof(Missle)) as Missle;
		if (missle != null)
		{
			missle.flag = WeaponFlag.Enemy;
			missle.damage = damage;
			missle.toDestroy = true;
			missle.Reset(ent.myTransform);
			missle.SetTarget(player.ent.transform);
			missle.UpdateTarget();
		}
		ThrowObject shell = g.GetComponent(typeof(ThrowObject)) as ThrowObject;
		if (shell != null)
		{
			shell.ToDestroy();
			shell.Reset(ent.myTransform);
			shell.SetTargetPos(player.ent.myTransform.position);
		}
	}

	public virtual void EnableWeapon ()
	{
		weaponOn = true;
	}

	public virtual void DisableWeapon ()
	{
		weaponOn = false;
		if (positronGun != null)
			positronGun.Close();
	}

	public virtual float GetSpeed ()
	{
		return originSpeed;
	}

	public virtual bool GetIsFreezing ()
	{
		return freezeToggle > 0;
	}

	public virtual float GetHitHurt ()
	{
		return hitHurt;
	}
}
