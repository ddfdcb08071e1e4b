using UnityEngine;

// A sub ship beside the ship (player level 3 and up): a weapon one shoots the nearest enemy, a repair one heals
// the ship, a gold one brings coins, each every interval.
[System.Serializable]
public class Subship : MonoBehaviour
{
	public Ship ship;
	public SubshipType type = SubshipType.Weapon;
	public float interval = 1;
	public float damage = 30;
	public float heal = 20;
	public int coins = 1;

	private float toggle;

	public virtual void Init (SecondaryShipPos _pos)
	{
		gameObject.SetActive(true);
		transform.localPosition = _pos != null ? _pos.GetPosition() : new Vector3(-60, 80, 0);
		toggle = 0;
	}

	public virtual void Hide ()
	{
		gameObject.SetActive(false);
	}

	public virtual void Update ()
	{
		if (ship == null || ship.ent == null || !ship.ent.alive)
			return;
		toggle += TimerController.deltaTime;
		if (toggle < interval)
			return;
		toggle -= interval;
		if (type == SubshipType.Weapon)
		{
			Enemy target = null;
			foreach (Enemy e in EnemyManager.Instance().GetEnemyList())
				if (e.ent.CanTarget() && e.ent.myTransform.position.x > transform.position.x
					&& (target == null || e.ent.myTransform.position.x < target.ent.myTransform.position.x))
					target = e;
			if (target != null)
				target.Hurt(damage * PlayerController.Instance().damageFactor, HurtType.Shell, WeaponType.None);
		}
		else if (type == SubshipType.Repair)
			PlayerController.Instance().Heal(heal);
		else if (type == SubshipType.Gold)
			ScoreManager.Instance().AddCoins(coins);
	}
}
