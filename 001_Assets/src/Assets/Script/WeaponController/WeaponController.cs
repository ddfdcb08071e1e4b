using UnityEngine;

[System.Serializable]
public class WeaponController : MonoBehaviour {
	// the cat this weapon belongs to, and its stats at the cat's level
	public Entity target;
	public float damage;

	protected CatController Cat {
		get { return GetComponent(typeof(CatController)) as CatController; }
	}

	public virtual float GetDamage (int _level) {
		return GetDPS(_level) / GetSpeed();
	}

	public virtual float GetDPS (int _level) {
		return WeaponManager.Instance().GetCatDps(Cat.type, _level);
	}

	// shots a second
	public virtual float GetSpeed () {
		return 1;
	}

	public virtual void LevelUp () {
		damage = GetDamage(Cat.level);
	}

	// a combo or full energy: the subclass speeds up
	public virtual void PowerUp () {
	}

	public virtual void PowerDown () {
	}

	public virtual void SetTarget () {
		target = Cat.target;
	}
}
