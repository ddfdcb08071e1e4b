/*
 * A ship skill that heals the player: Awake routes the base class's level-up, open and reborn
 * hooks to this class's methods, and each Open that Fire() allows punches the health bar, heals by
 * HPAdd and plays a sound.
 */
using UnityEngine;

[System.Serializable]
public class HealthController : ShipSkill {
	public int stage = 0;
	public AudioClip healthSound;

	public float baseInterval = 20f;
	public float baseHPadd = 500;
	public float HPAdd;
	public override void Awake () {
		base.Awake();
		levelUpFunc = delegate(){LevelUp();};
		openFunc = delegate(){Open();};
		rebornFunc = delegate() {Reborn();};
	}

	public override void Open () {
		if(Fire()){
			iTween.PunchScale(PlayerController.Instance().bar.gameObject, new Vector3(1.05f, 1.05f, 5f), 1);
			PlayerController.Instance().Heal(HPAdd);
			AudioManager.Instance().PlaySFX(healthSound);
		}
	}

	public override void Start () {
	}

	public override void Reborn () {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// HPAdd has no initial value, so an Open before LevelUp passes 0 to Heal.
	/// </summary>
	public virtual void LevelUp () {
		interval = baseInterval;
		HPAdd = baseHPadd;
	}
}
