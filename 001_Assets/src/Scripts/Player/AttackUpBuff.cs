using UnityEngine;

// Doubles the damage of the cats while on.
[System.Serializable]
public class AttackUpBuff : PlayerBuff
{
	public float factor = 2;

	/// <summary>
	/// Reapplying while already on refreshes the timer in base.BuffOn and sets the factor again.
	/// </summary>
	public override void BuffOn ()
	{
		base.BuffOn();
		player.damageFactor = factor;
	}

	public override void BuffOff ()
	{
		base.BuffOff();
		// Always resets to 1, not to whatever damageFactor held before BuffOn.
		player.damageFactor = 1;
	}
}
