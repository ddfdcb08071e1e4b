/*
 * A ship skill whose Open, when Fire() allows, makes the weapon manager refresh the slots; Awake
 * routes the base hooks here, and LevelUp sets interval to baseInterval.
 */
using UnityEngine;

[System.Serializable]
public class SlotController : ShipSkill {
	public int stage = 0;
	public float baseInterval = 20f;
	public float baseDuration = 5f;

	public override void Awake () {
		base.Awake();
		levelUpFunc = delegate(){LevelUp();};
		openFunc = delegate(){Open();};
		rebornFunc = delegate(){Reborn();};
	}

	public override void Open () {
		if(Fire()){
			WeaponManager.Instance().RefreshSlots();
		}
	}

	public override void Start () {
	}

	public override void Reborn () {
		gameObject.SetActive(true);
	}

	public virtual void LevelUp () {
		interval = baseInterval;
	}
}
