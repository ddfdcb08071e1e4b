using UnityEngine;

// Mud an enemy throws over the monitor: it stays for a while, and a reborn wipes it.
public class EnemyMud : MonoBehaviour
{
	public float lifeTime = 5;
	private float life;

	public virtual void Update ()
	{
		life += TimerController.deltaTime;
		if (life >= lifeTime)
			Die();
	}

	public virtual void Die ()
	{
		Destroy(gameObject);
	}
}
