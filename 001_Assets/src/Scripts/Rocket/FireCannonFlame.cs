using UnityEngine;

// The fire cannon's flame (FireCannonController.fire): while it fires, every enemy in the box ahead of the ship
// (rangeLength long, rangeWidth wide) burns for damage a second.
[System.Serializable]
public class FireCannonFlame : MonoBehaviour
{
	public float damage = 100;
	public float rangeWidth = 300;
	public float rangeLength = 1200;
	public bool firing;
	public GameObject flame;

	public virtual void Fire ()
	{
		firing = true;
		if (flame != null)
			flame.SetActive(true);
	}

	public virtual void StopFire ()
	{
		firing = false;
		if (flame != null)
			flame.SetActive(false);
	}

	public virtual void Update ()
	{
		if (!firing)
			return;
		Vector3 origin = transform.position;
		foreach (Enemy e in EnemyManager.Instance().GetEnemyList())
		{
			Vector3 offset = e.ent.myTransform.position - origin;
			// Box ahead of the origin on +x: 0 to rangeLength, and |y| up to rangeWidth/2 (150 by
			// default). Only alive enemies burn.
			if (e.ent.alive && offset.x >= 0 && offset.x <= rangeLength && Mathf.Abs(offset.y) <= rangeWidth / 2)
				e.Hurt(damage * TimerController.deltaTime * PlayerController.Instance().damageFactor, HurtType.Explosion, WeaponType.FireGun);
		}
	}
}
