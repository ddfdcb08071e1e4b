/*
 * Homing projectile that starts at a spawn transform, steers toward a living enemy for up to
 * lifeTime seconds, then bursts into an explosion that carries its damage. Awake caches the Entity
 * and transform that Init later uses to re-arm a pooled ball. Update then runs two stages: stage 0
 * flies and retargets, and stage 1 waits for the smoke particles to die out before it marks the
 * entity dead.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class QigongBall : MonoBehaviour
{
	public Entity ent;
	
	// target
	private Entity target;
	
	// move 
	private Transform myTransform;

	// smoke effect
	public ParticleSystem[] smoke;
	
	// lifetime
	private float life;
	private float lifeTime = 2;
	
	// target
	private Vector3 targetPos;
	private Vector3 dir;
	
	public bool toDestroy;
	
	public GameObject explosionObj;
	
	/// <summary>
	/// 0 while flying and seeking, 1 after exploding or running out of enemies, while the smoke
	/// fades out.
	/// </summary>
	private int stage;
	private float damage;
	
	public virtual void SetDamage ( float _damage )
	{
		damage = _damage;
	}
	
	public virtual void SetTarget ( Entity _ent )
	{
		target = _ent;
	}
	
	public virtual void Awake ()
	{
		ent = GetComponent(typeof(Entity)) as Entity;
		myTransform = transform;
	}
	
	public virtual void Init ( Transform _t )
	{
		gameObject.SetActive(true);
		ent.alive = true;
		// Offset by -0.1 on z from the spawner; steering later zeroes the z of dir, so the
		// direction stays in the XY plane.
		myTransform.position = _t.position + new Vector3 (0, 0, -0.1f);
		life = 0;
		StartEmit();
		
		stage = 0;
		collider.enabled = true;
	}
	
	public virtual bool HasTarget ()
	{
		return target != null;
	}
	
	public virtual void Start ()
	{
	
	}
	
	public virtual void SearchTarget ()
	{
		EnemyManager em = EnemyManager.Instance();
		List<Enemy> list = em.GetEnemyList();
		// There is no break, so each alive enemy overwrites target and the last alive one in the
		// list is chosen.
		for (int i = 0; i < list.Count; ++i)
			if (list[i].ent.alive)
			{
				target = list[i].ent;
			}
			
		// With no living enemy the ball halts, stops emitting and disables its collider, the same
		// wind-down as Explode but with no explosion spawned.
		if (target == null)
		{
			stage = 1;
			ent.velocity = new Vector3 (0, 0, 0);
			StopEmit();
			collider.enabled = false;
		}
	}
	
	public virtual void StopEmit ()
	{
		for (int i = 0; i < smoke.Length; ++i)
			smoke[i].enableEmission = false;
	}
	
	public virtual bool EmitFinish ()
	{
		for (int i = 0; i < smoke.Length; ++i)
			if (smoke[i].particleCount > 0)
				return false;
		return true;
	}
	
	public virtual void StartEmit ()
	{
		for (int i = 0; i < smoke.Length; ++i)
			smoke[i].enableEmission = true;
	}
	
	public virtual void Update ()
	{
		if (!ent.alive)
		{
			if (toDestroy)
				Destroy (gameObject);
			else
				gameObject.SetActive(false);
		}
		
		if (stage == 0)
		{
			// Life counts TimerController time; at lifeTime (2 by default) the ball explodes where
			// it is, even if it hit nothing.
			if (life < lifeTime)
				life += TimerController.deltaTime;
			else
			{
				Explode();
				return;	// spent: no more steering
			}
			
			if (target != null && target.CanTarget())
			{
				targetPos = target.myTransform.position;
				dir = targetPos - ent.myTransform.position;
				dir.z = 0;
				// Re-aimed every frame at the target's current position with a fixed speed of 600,
				// so the ball curves after a moving target.
				ent.velocity = dir.normalized * 600;
			}
			else
				SearchTarget();
		}
		else if (stage == 1)
		{
			if (EmitFinish())
			{
				ent.alive = false;
				target = null;
			}
		}
	}
	
	public virtual void OnTriggerEnter ( Collider other )
	{
		if (other.CompareTag ("Enemy"))
		{
			Enemy e = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			// While a valid target exists, only that enemy sets the ball off and others pass
			// through; without one, any enemy triggers the explosion.
			if (target != null && target.CanTarget())
			{
				if (target.gameObject == other.gameObject)
					Explode();
			}
			else
				Explode();
		}
	}
	
	public virtual void Explode ()
	{
		stage = 1;
		ent.velocity = new Vector3 (0, 0, 0);
		StopEmit();
		collider.enabled = false;
		
		GameObject explosion = (GameObject)Instantiate(
			explosionObj, transform.position, Quaternion.identity);
			
		QigongExplosion qe = explosion.GetComponent(typeof(QigongExplosion)) as QigongExplosion;
		qe.SetDamage(damage);
		// The explosion is instantiated without the ball as parent and then put under
		// EnemyManager, so hiding or destroying the ball afterward leaves it in place.
		qe.transform.parent = EnemyManager.Instance().transform;
	}
}
