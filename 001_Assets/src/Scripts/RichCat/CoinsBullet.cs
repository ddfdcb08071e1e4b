using UnityEngine;

// A coin the rich cat's guard throws at the enemies: it flies on the throw path and hurts the first enemy it hits.
[System.Serializable]
public class CoinsBullet : ThrowObject
{
	public float damage;

	public virtual void Init (Transform _t)
	{
		Reset(_t);
		if (collider != null)
			collider.enabled = true;
	}

	public virtual void SetDamage (float _damage)
	{
		damage = _damage;
	}

	public virtual void OnTriggerEnter (Collider other)
	{
		if (!ent.alive || !other.CompareTag("Enemy"))
			return;
		Enemy e = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
		if (e != null)
			e.Hurt(damage, HurtType.Shell, WeaponType.RichCat);
		Explode();
	}

	public override void Explode ()
	{
		base.Explode();
		if (collider != null)
			collider.enabled = false;
	}
}
