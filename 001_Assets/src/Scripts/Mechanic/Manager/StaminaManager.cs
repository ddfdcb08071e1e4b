using UnityEngine;
using System;

// The player's stamina (cookies): a game costs one; below the maximum one comes back every rechargeMinutes
// (PlayerData.nextRechargeTime is when the next one comes); infinite stamina (bought) never runs out.
[Serializable]
public class StaminaManager : MonoBehaviour
{
	[NonSerialized]
	private static StaminaManager instance = null;

	public int maxStamina = 5;
	public float rechargeMinutes = 10;

	public static StaminaManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(StaminaManager)) as StaminaManager;
		return instance;
	}

	public virtual void Update()
	{
		Recharge();
	}

	// the stamina that came back while the game ran or was closed
	public virtual void Recharge()
	{
		Database db = Database.Instance();
		ProfileManager pm = ProfileManager.Instance();
		// Nothing comes back before the profile is loaded, while stamina is infinite, or at the
		// maximum.
		if (pm == null || !pm.gameLoaded || db.player.infiniteStamina || GetCurrentStamina() >= maxStamina)
			return;
		DateTime now = DateTime.Now;
		if (now < db.player.nextRechargeTime)
			return;
		TimeSpan interval = TimeSpan.FromMinutes(rechargeMinutes);
		// One for the due time plus one per whole interval since. At 10 minutes, 25 minutes past
		// the due time gives 1 + 2 = 3.
		int gain = 1 + (int)((now - db.player.nextRechargeTime).Ticks / interval.Ticks);
		// Never more than the stamina missing from the maximum.
		gain = Mathf.Min(gain, maxStamina - GetCurrentStamina());
		// The due time moves by whole intervals, so the part of an interval already waited counts
		// toward the next one. In the example above, the next one is due 5 minutes from now.
		db.player.nextRechargeTime = db.player.nextRechargeTime.AddTicks(interval.Ticks * gain);
		db.AddStamina(gain);
		db.Save();
	}

	public virtual int GetCurrentStamina()
	{
		return Database.Instance().player.GetStamina();
	}

	// enough stamina for a game
	public virtual bool StaminaCheck()
	{
		Database db = Database.Instance();
		return db.player.infiniteStamina || GetCurrentStamina() > 0;
	}

	public virtual void DecreaseStamina()
	{
		Database db = Database.Instance();
		if (db.player.infiniteStamina || GetCurrentStamina() <= 0)
			return;
		// The count-down starts only when stamina leaves the maximum. Below it, the running
		// count-down is kept.
		if (GetCurrentStamina() >= maxStamina)
			db.player.nextRechargeTime = DateTime.Now.AddMinutes(rechargeMinutes);
		db.AddStamina(-1);
		db.Save();
	}

	public virtual void FullStamina()
	{
		Database db = Database.Instance();
		if (GetCurrentStamina() < maxStamina)
			db.AddStamina(maxStamina - GetCurrentStamina());
	}
}
