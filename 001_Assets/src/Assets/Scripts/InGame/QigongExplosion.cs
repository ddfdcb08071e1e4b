/*
 * Freezes and damages enemies caught in a smoke cloud, then releases them. OnTriggerStay records
 * and halts each new enemy; Update ages the cloud, Die stops emission, and once no particles
 * remain the recorded enemies are resumed and the object destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class QigongExplosion : MonoBehaviour
{
	// lifetime
	private float life;
	private float lifeTime = 5;
	
	// smoke
	private ParticleSystem smoke;
	
	// stage
	private int stage;
	
	// enemies
	public List<Enemy> enemies;
	
	// damage
	private float damage;
	
	public virtual void SetDamage ( float _damage )
	{
		damage = _damage;
	}
	
	public virtual void Awake ()
	{
		smoke = GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		enemies = new List<Enemy>();
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		if (stage == 0)
		{
			if (life < lifeTime)
				life += TimerController.deltaTime;
			else
				Die();
		}
		else if (stage == 1)
		{
			// escape
			if (smoke.particleCount == 0)
			{
				for (int i = 0; i < enemies.Count; ++i)
					if (enemies[i] != null)
					{
						enemies[i].EnableWeapon();
						CustomPath cp = enemies[i].GetComponent(typeof(CustomPath)) as CustomPath;
						cp.ResumeMove();
					}
				Destroy (gameObject);
			}
		}
	}
	
	public virtual void Die ()
	{
		smoke.enableEmission = false;
		stage = 1;
	}
	
	public virtual void OnTriggerStay ( Collider other )
	{
		if (other.CompareTag ("Enemy"))
		{
			Enemy e = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			if (!enemies.Contains(e))
			{
				CustomPath cp = e.GetComponent(typeof(CustomPath)) as CustomPath;
				if (cp != null)
				{
					cp.StopMove();
					e.DisableWeapon();
					enemies.Add(e);
				}
			}
			// Runs on every trigger-stay callback, so damage repeats while an enemy overlaps, and
			// it also hits enemies without a CustomPath, which are never recorded or frozen.
			e.Hurt(damage, HurtType.Explosion, WeaponType.PandaCat);
		}
	}
}
