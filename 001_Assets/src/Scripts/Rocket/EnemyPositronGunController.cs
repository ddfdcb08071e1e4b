/*
 * Drives an enemy positron beam through stages. Open, a coroutine, fades in the glow for a second
 * and then fires. Stage 2 keeps the beam up for positron.duration, and Finish fades out and resets
 * to stage 0. Start copies the base damage and duration into the positron.
 */
using System.Collections;
using UnityEngine;

public class EnemyPositronGunController : MonoBehaviour {
	public Positron positron;
	
	public int stage = 0;
	
	public AlphaChange glow;
	
	public float toggle = 0;
	
	public float baseInterval = 40;
	public float baseDuration = 0;
	public float baseDamage = 0;
	
	public AudioClip positronClip;
	
	public void Awake() {
	}
	
	public void Start () {
		positron.damage = baseDamage;
		positron.duration = baseDuration;
	}
	
	public void Update () {
	
		if (stage == 0) return;
		
		//preparing
		if (stage == 1) return;
		
		//firing
		if (stage == 2) {
			if (toggle < positron.duration) {
				toggle += TimerController.deltaTime;
			}
			else {
				// Finish sets stage 3 before its first yield, so this branch starts only one
				// coroutine.
				StartCoroutine(Finish());
			}
		}
	}
	
	public IEnumerator Open () {
		if (stage == 0) {
			toggle = 0;
			stage = 1;
			
			glow.FadeIn(1);
			yield return new WaitForSeconds(1);
			Fire();
		}
	}
	
	public void Close () {
		stage = 0;
	}
	
	public IEnumerator Finish () {
		stage = 3;	// fading out: Close brings it back to 0
		glow.FadeOut(1);
		yield return new WaitForSeconds(1);
		Close();
	}
	
	public void Fire () {
		stage = 2;
		// The positron is reset and its sound played only when it is not already active.
		if (!positron.gameObject.activeInHierarchy) {
			AudioManager.Instance().PlaySFX(positronClip);
			positron.Reset();
		}
	}
	
	public void Main () {
		
	}
}
