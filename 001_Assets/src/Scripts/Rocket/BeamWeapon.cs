using UnityEngine;

public class BeamWeapon : MonoBehaviour {
	public Positron beam;
	public exSpriteAnimation beamHalo;
	public exSpriteAnimation beamAnimation;
	public AudioClip beamClip;
	
	/// <summary>
	/// Plays the sound and both animations, then calls Reset on the positron beam.
	/// </summary>
	public void Fire () {
		AudioManager.Instance().PlaySFX(beamClip);
		beamHalo.PlayDefault();
		beamAnimation.PlayDefault();
		
		beam.Reset();
	}
	
	public void Main () {
	
	}
}
