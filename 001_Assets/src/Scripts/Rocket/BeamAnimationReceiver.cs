using UnityEngine;

public class BeamAnimationReceiver : MonoBehaviour {
	public BeamWeaponController bwc;
	
	/// <summary>
	/// Fires one beam by its index in the controller's array; an out-of-range index throws.
	/// </summary>
	public void Fire (int _index) {
		bwc.beamWeapons[_index].Fire();
	}
	
	/// <summary>
	/// Fires every beam, in array order.
	/// </summary>
	public void AllFire () {
		for (int i = 0; i < bwc.beamWeapons.Length; i++) {
			bwc.beamWeapons[i].Fire();
		}
	}
	
	public void Main () {
		
	}
}
