/*
 * A timed trigger blast. Reset moves it to a transform, reactivates it and empties its hit list.
 * Update ends it after lifeTime seconds of TimerController.deltaTime, destroying it or only
 * deactivating it depending on toDestroy. OnTriggerStay hurts enemies or the player according to
 * flag.
 */
using UnityEngine;
using System.Collections.Generic;

// The blast of a missile: it hurts once everything of the other side inside its collider, then goes out.
[System.Serializable]
public class DamageExplosion : MonoBehaviour
{
	public WeaponFlag flag;
	public float damage = 50;
	public bool toDestroy;
	public float lifeTime = 0.5f;

	private float life;
	private List<GameObject> hit = new List<GameObject>();

	public virtual void Reset (Transform _t)
	{
		gameObject.SetActive(true);
		transform.position = _t.position;
		life = 0;
		hit.Clear();
	}

	public virtual void Update ()
	{
		life += TimerController.deltaTime;
		if (life < lifeTime)
			return;
		if (toDestroy)
			Destroy(gameObject);
		else
			gameObject.SetActive(false);
	}

	public virtual void OnTriggerStay (Collider other)
	{
		// OnTriggerStay runs on every physics step while colliders overlap, so this list keeps any
		// object from being hurt more than once per blast.
		if (hit.Contains(other.gameObject))
			return;
		if (flag == WeaponFlag.Player && other.CompareTag("Enemy"))
		{
			hit.Add(other.gameObject);
			Enemy enemy = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			if (enemy != null)
				enemy.Hurt(damage, HurtType.Explosion, WeaponType.MissleLauncher);
		}
		else if (flag == WeaponFlag.Enemy && other.CompareTag("Player"))
		{
			hit.Add(other.gameObject);
			PlayerController.Instance().Hurt(damage, HurtType.Explosion);
		}
	}
}
