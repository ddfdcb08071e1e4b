using UnityEngine;

// Heals the ship a little every second while on.
[System.Serializable]
public class HealBuff : PlayerBuff
{
	public float healPerSecond = 20;

	/// <summary>
	/// base.Update runs first, so on the frame the buff expires no heal is applied.
	/// </summary>
	public override void Update ()
	{
		base.Update();
		if (on && player.ship != null && player.ent.alive)
			player.Heal(healPerSecond * TimerController.deltaTime);
	}
}
