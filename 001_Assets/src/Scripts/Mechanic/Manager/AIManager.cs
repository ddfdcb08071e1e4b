/*
 * Every interval seconds of game time while running, it picks the targetable enemy at or ahead of
 * the ship's x that is nearest the ship and points every equipped cat at it. GameStart and
 * UpdateWeapons switch it on; GameOver stops it.
 */
using UnityEngine;

// The auto player (InputManager.AIOn): it sets the cats' target to the nearest enemy ahead of the ship.
[System.Serializable]
public class AIManager : MonoBehaviour
{
	private static AIManager instance;

	public float interval = 0.5f;
	public bool running;
	private float toggle;

	public static AIManager Instance ()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(AIManager)) as AIManager;
		return instance;
	}

	public virtual void GameStart ()
	{
		running = true;
		toggle = 0;
	}

	public virtual void GameOver ()
	{
		running = false;
	}

	// pick targets again after _delay seconds
	public virtual void UpdateWeapons (float _delay)
	{
		running = true;
		// Starting the timer below zero delays the next pick: interval 0.5 and _delay 0.2 give
		// 0.3, so the pick comes after 0.2 s; a _delay of 1 gives -0.5, a full second.
		toggle = interval - _delay;
	}

	public virtual void Update ()
	{
		if (!running)
			return;
		toggle += TimerController.deltaTime;
		if (toggle < interval)
			return;
		toggle = 0;

		Entity target = null;
		float best = float.MaxValue;
		Vector3 shipPos = PlayerController.Instance().myTransform.position;
		foreach (Enemy e in EnemyManager.Instance().GetEnemyList())
		{
			if (!e.ent.CanTarget() || e.ent.myTransform.position.x < shipPos.x)
				continue;
			// The squared distance is used because it keeps the same order as the real distance.
			float d = (e.ent.myTransform.position - shipPos).sqrMagnitude;
			if (d < best)
			{
				best = d;
				target = e.ent;
			}
		}
		if (target == null)
			return;
		InputManager im = InputManager.Instance();
		for (int i = 0; i < im.equipSlots.Length; i++)
			if (im.equipSlots[i].cat != null && im.equipSlots[i].cat.target != target)
				im.equipSlots[i].cat.SetTarget(target);
	}
}
