/// <summary>
/// Ship skill that, when opened, fills the player ship's armor to the ship's maximum HP, setting
/// both the armor cap and its current amount.
/// </summary>
[System.Serializable]
public class ArmorController : ShipSkill
{
	public ArmorController ()
	{
	}

  	public override void Awake ()
	{
		base.Awake ();
		// Hooks Open and Reborn into the base skill's openFunc and rebornFunc delegates.
		openFunc = Open;
		rebornFunc = Reborn;
		this.itemName = "ITEM_3";
	}

	public override void Open ()
	{
		UnityEngine.Debug.Log ("armor controller");
		base.Open ();
		PlayerController playerController = PlayerController.Instance ();
		playerController.ship.armor.SetMax (playerController.ship.maxHP);
		playerController.ship.armor.Set (playerController.ship.maxHP);
	}
}
