using UnityEngine;

// A cat on the ship: its level and target, and the hooks its weapon (RichCatController, RobotController,
// RepairCatController, ...) fills; power up by a combo or full energy, knocked down for a while, dead with the ship.
[System.Serializable]
public class CatController : MonoBehaviour
{
	public int level;
	public WeaponType type = WeaponType.None;
	public Entity target;
	public bool isCatPreview;
	public bool alive = true;

	public System.Action levelUpFunc;
	public System.Action powerUpFunc;
	public System.Action powerDownFunc;
	public System.Action setTargetFunc;

	// speech bubble
	public exSpriteFont text;

	public float energyDuration = 5;
	public float hitDownDuration = 2;

	/// <summary>
	/// Each timer counts down by TimerController.deltaTime and runs while it is above zero.
	/// </summary>
	private bool powered;
	private float energyToggle;
	private float textToggle;
	private float hitDownToggle;
	private WeaponController weapon;

	public virtual void Awake ()
	{
		weapon = GetComponent(typeof(WeaponController)) as WeaponController;
		if (text != null)
			text.gameObject.SetActive(false);
	}

	// shown again after a reborn: back to work
	public virtual void OnEnable ()
	{
		// Only a dead cat revives, never a preview, and only while the player's ship is alive.
		if (alive || isCatPreview || !PlayerController.Instance().ent.alive)
			return;
		alive = true;
		if (weapon != null)
			weapon.enabled = true;
	}

	public virtual void Update ()
	{
		if (textToggle > 0)
		{
			textToggle -= TimerController.deltaTime;
			if (textToggle <= 0 && text != null)
				text.gameObject.SetActive(false);
		}
		if (energyToggle > 0)
		{
			energyToggle -= TimerController.deltaTime;
			// The end of the energy time does not power down a cat that still holds a combo
			// power-up.
			if (energyToggle <= 0 && !powered && powerDownFunc != null)
				powerDownFunc();
		}
		if (hitDownToggle > 0)
		{
			hitDownToggle -= TimerController.deltaTime;
			// A cat that died during the knock-down keeps its weapon off.
			if (hitDownToggle <= 0 && alive && weapon != null)
				weapon.enabled = true;
		}
	}

	public virtual void SetLevel (int _level)
	{
		level = _level;
		if (levelUpFunc != null)
			levelUpFunc();
	}

	// three of a kind
	public virtual void PowerUp ()
	{
		powered = true;
		if (powerUpFunc != null)
			powerUpFunc();
		ShowText("!!", 2, true);
	}

	public virtual void PowerDown ()
	{
		powered = false;
		// While the energy time runs, power stays on; Update calls powerDownFunc once that time
		// ends.
		if (energyToggle <= 0 && powerDownFunc != null)
			powerDownFunc();
	}

	// the energy skill: powered up for energyDuration
	public virtual void FullEnergy ()
	{
		energyToggle = energyDuration;
		if (powerUpFunc != null)
			powerUpFunc();
		ShowText("^o^", energyDuration, true);
	}

	public virtual void SetTarget (Entity _target)
	{
		target = _target;
		if (setTargetFunc != null)
			setTargetFunc();
	}

	public virtual void ShowText (string _text, float _duration, bool _force)
	{
		if (text == null || isCatPreview)
			return;
		// A text that is not forced never replaces one still showing.
		if (!_force && textToggle > 0)
			return;
		text.text = _text;
		text.gameObject.SetActive(true);
		textToggle = _duration;
	}

	// knocked down (an enemy positron hit the ship): no attack for a while
	public virtual void HitDown ()
	{
		if (!alive)
			return;
		hitDownToggle = hitDownDuration;
		if (weapon != null)
			weapon.enabled = false;
		ShowText(">_<", hitDownDuration, true);
	}

	// the ship is destroyed
	public virtual void Die ()
	{
		// Only the first Die of a live cat is reported, and previews never are.
		if (alive && !isCatPreview)
			MissionManager.Instance().ReportCatDie();
		alive = false;
		target = null;
		if (weapon != null)
			weapon.enabled = false;
		ShowText("x_x", 3, true);
	}
}
