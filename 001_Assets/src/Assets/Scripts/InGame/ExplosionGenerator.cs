using UnityEngine;

// A row of explosions (the ship destroyed, a big chest burst): alive while it goes on, then it hides itself.
[System.Serializable]
public class ExplosionGenerator : MonoBehaviour
{
	public GameObject explosionPrefab;
	public int count = 6;
	public float interval = 0.25f;
	public float range = 80;
	public bool alive;

	private int done;
	private float toggle;

	public virtual void OnEnable ()
	{
		Reset();
	}

	public virtual void Reset ()
	{
		alive = true;
		done = 0;
		toggle = interval;
	}

	public virtual void Update ()
	{
		if (!alive)
			return;
		toggle += TimerController.deltaTime;
		if (toggle < interval)
			return;
		toggle -= interval;
		if (done >= count)
		{
			alive = false;
			gameObject.SetActive(false);
			return;
		}
		done++;
		AudioManager.Instance().PlayExplosion();
		if (explosionPrefab != null)
		{
			Vector3 offset = new Vector3(Random.Range(-range, range), Random.Range(-range, range), -1);
			Instantiate(explosionPrefab, transform.position + offset, Quaternion.identity);
		}
	}
}
