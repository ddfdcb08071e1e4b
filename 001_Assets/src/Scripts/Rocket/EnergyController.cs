using UnityEngine;

public class EnergyController : ShipSkill {
	public int stage = 0;
	
	public AudioClip energySound;
	
	public float baseInterval = 2;
	
	public GameObject heartPrefab;
	
	public override void Awake () {
		base.Awake();
		// The cast selects the LevelUp overload that takes no arguments instead of the inherited
		// one that takes a level.
		levelUpFunc = (System.Action)LevelUp;
		openFunc = Open;
		rebornFunc = Reborn;
	}
	
	public void GenerateHeart (Vector3 _pos) {
		Instantiate(heartPrefab, _pos, Quaternion.identity);
	}
	
	/// <summary>
	/// Does not call base.Open; when Fire returns true, it plays the sound and fills the energy of
	/// every cat in an equip slot.
	/// </summary>
	public override void Open () {
		if (Fire()) {
			AudioManager.Instance().PlaySFX(energySound);
			InputManager inputManager = InputManager.Instance();
			for (int i = 0; i < inputManager.equipSlots.Length; i++) {
				CatController cat = inputManager.equipSlots[i].cat;
				// Empty slots are skipped.
				if (cat != null) {
					cat.FullEnergy();
					// The heart spawns 10 units above the cat, shifted by -0.5 on z.
					GenerateHeart(cat.transform.position + new Vector3(0, 10, -0.5f));
				}
			}
		}
	}
	
	public override void Start () {
		
	}
	
	public void Reborn () {
		gameObject.SetActive(true);
	}
	
	public void LevelUp () {
		// The interval is always set back to baseInterval.
		interval = baseInterval;
	}
}
