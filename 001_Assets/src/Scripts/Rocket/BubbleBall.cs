/*
 * Fired by Reset from a gun's position, a bubble drifts sideways each frame with a sine wobble
 * until it touches the opposing side or outlives lifeTime. Burst then turns off its collider and
 * object, and a later Reset reactivates it.
 */
using UnityEngine;

// A bubble of the bubble gun: it floats forward and bursts on the first enemy (or ship) it meets, or in time.
[System.Serializable]
public class BubbleBall : MonoBehaviour
{
	public bool alive;
	public WeaponFlag flag;
	public int damage = 10;
	public float speed = 600;
	public float lifeTime = 3;

	private float life;

	public virtual void Reset (Transform _gun)
	{
		gameObject.SetActive(true);
		alive = true;
		life = 0;
		transform.position = _gun.position + new Vector3(0, 0, -0.1f);
		if (collider != null)
			collider.enabled = true;
	}

	public virtual void Update ()
	{
		if (!alive)
			return;
		life += TimerController.deltaTime;
		float dir = flag == WeaponFlag.Player ? 1 : -1;
		// With a 1/30 s step at speed 600, x moves 20 units a frame toward +x for the player or -x
		// for enemies, while y sways by at most about 1.3.
		transform.position += new Vector3(dir * speed * TimerController.deltaTime, Mathf.Sin(life * 6) * 40 * TimerController.deltaTime, 0);
		if (life >= lifeTime)
			Burst();
	}

	public virtual void OnTriggerEnter (Collider other)
	{
		if (!alive)
			return;
		if (flag == WeaponFlag.Player && other.CompareTag("Enemy"))
		{
			Enemy e = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			if (e != null)
				e.Hurt(damage * PlayerController.Instance().damageFactor, HurtType.Shell, WeaponType.None);
			Burst();
		}
		else if (flag == WeaponFlag.Enemy && other.CompareTag("Player"))
		{
			PlayerController.Instance().Hurt(damage, HurtType.Shell);
			Burst();
		}
	}

	public virtual void Burst ()
	{
		alive = false;
		if (collider != null)
			collider.enabled = false;
		gameObject.SetActive(false);
	}
}
