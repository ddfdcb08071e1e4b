using UnityEngine;

// A timed buff of the player (attack up, healing), shown with its time left by InGameUI.
[System.Serializable]
public class PlayerBuff
{
	public float duration = 60;
	protected float timeLeft;
	protected bool on;
	protected PlayerController player;

	public virtual void Awake ()
	{
		player = PlayerController.Instance();
	}

	public virtual void Update ()
	{
		// Only a buff that is on counts down.
		if (!on)
			return;
		timeLeft -= TimerController.deltaTime;
		if (timeLeft <= 0)
			BuffOff();
	}

	/// <summary>
	/// The timer is reset before the early return, so triggering an active buff restarts its
	/// duration without a second PlayerBuffOn.
	/// </summary>
	public virtual void BuffOn ()
	{
		timeLeft = duration;
		if (on)
			return;
		on = true;
		MenuSystem.Instance().inGameUI.PlayerBuffOn(this);
	}

	public virtual void BuffOff ()
	{
		on = false;
		timeLeft = 0;
		MenuSystem.Instance().inGameUI.PlayerBuffOff(this);
	}

	public virtual bool IsOn ()
	{
		return on;
	}

	public virtual float TimeLeft ()
	{
		// Never reports a negative time to the UI.
		return Mathf.Max(0, timeLeft);
	}

	// the key of its instruction in the "Menu" sheet
	public virtual string Instruction ()
	{
		return GetType().Name + "Instruction";
	}
}
