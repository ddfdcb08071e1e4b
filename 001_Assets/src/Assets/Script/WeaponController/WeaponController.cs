using UnityEngine;

[System.Serializable]
public class WeaponController : MonoBehaviour {
	// the cat this weapon belongs to, and its stats at the cat's level
	public Entity target;
	public float damage;
	public bool powered;

	protected CatController Cat {
		get { return GetComponent(typeof(CatController)) as CatController; }
	}

	public virtual void SetLevel (int _level) {
		if (Cat == null) return;
		Cat.level = _level;
		LevelUp();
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

	public virtual int GetShootCount (int _level) {
		return 1;
	}

	public virtual int GetRange () {
		SphereCollider range = GetComponent(typeof(SphereCollider)) as SphereCollider;
		return range != null ? (int)range.radius : 0;
	}

	public virtual void LevelUp () {
		damage = GetDamage(Cat.level);
	}

	public virtual void RankUp () {
		SetLevel(Cat.level + 1);
	}

	public virtual void PowerUp () {
		powered = true;
	}

	public virtual void PowerDown () {
		powered = false;
	}

	public virtual void SetTarget () {
		target = Cat.target;
	}
}
