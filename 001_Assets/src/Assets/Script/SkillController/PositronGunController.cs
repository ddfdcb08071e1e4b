/*
 * Runs the positron beam through four stages: 0 idle, 1 arms sliding out, 2 beam running, 3
 * closing. Open fades in the glow and tweens the up and down parts for one second. When the down
 * tween completes, iTween calls FireCannon by name, which enters stage 2 and starts the positron
 * if it isn't active. Update counts toggle up to positron.duration and then calls Finish, which
 * tweens the parts back after a one-second delay and calls Close by name to return to 0. LevelUp
 * copies the base values onto interval and the positron.
 */
using UnityEngine;

[System.Serializable]
public class PositronGunController : ShipSkill {
	public Positron positron;
	/// <summary>
	/// Open only acts in stage 0, so the beam can't be retriggered until Close runs.
	/// </summary>
	public int stage = 0;
	public int cost = 2;
	public AudioClip fireVoice;
	public GameObject up;
	public GameObject down;
	public AlphaChange glow;
	public float baseInterval = 40f;
	public float baseIntervalChina;
	public float baseDuration;
	public int baseDamage;
	public float toggle = 0f;
	public AudioClip fireClip;
	public override void Awake () {
		base.Awake();
		openFunc = delegate(){Open();};
		rebornFunc = delegate(){Reborn();};
		itemName = "ITEM_1";
	}

	public override void Start () {
		base.Start();
	}

	public override void Reborn () {
		gameObject.SetActive(true);
		stage = 0;

	}

	public override void Update () {
		base.Update();
		if(stage == 0){
			
		}else if(stage == 1){ //fire start
		}else if(stage == 2){ //fire running
			if(toggle >= positron.duration){
				Finish();
			}else{
				toggle += TimerController.deltaTime;			
			}
		}
	}
	public override void Open () {
		base.Open();
		if(stage == 0 && Fire()){
			toggle = 0f;
			stage = 1;
			glow.FadeIn(1);
			iTween.Stop(up);
			iTween.Stop(down);
			iTween.MoveTo(up, iTween.Hash("islocal", true, "x", 350, "y", 80, "time", 1));
			// iTween calls FireCannon through a method-name string, so renaming the method stops
			// the beam from firing without any compile error.
			iTween.MoveTo(down, iTween.Hash("islocal", true, "x", 350, "y", -190, "time", 1, "oncompletetarget", gameObject, "oncomplete", "FireCannon"));
		}
	}

	public virtual void Close () {
		stage = 0;
	}

	public virtual void Finish () {
		stage = 3;	// closing: Close brings it back to 0
		glow.FadeOut(1);
		iTween.MoveTo(up, iTween.Hash("islocal", true, "x", 390, "y",0, "time", 1, "delay", 1));
		// Close is also called through a name string when this return tween completes.
		iTween.MoveTo(down, iTween.Hash("islocal", true, "x", 390, "y", -120, "time", 1, "oncompletetarget", gameObject, "oncomplete", "Close", "delay", 1));
	}

	void FireCannon(){
		if(fireVoice != null)
			AudioManager.Instance().PlayVoice(fireVoice);
		stage = 2;
		// If the positron is already active, only the stage changes, and the duration timer still
		// runs.
		if(!positron.gameObject.activeInHierarchy){
			AudioManager.Instance().PlaySFX(fireClip);
			positron.Reset();
		}
	}

	public override void LevelUp (int _level) {
		base.LevelUp(_level);
		// These are set back to the base values on every level, and _level does not scale them
		// here.
		interval = baseInterval;
		positron.damage = baseDamage;
		positron.duration = baseDuration;
	}
}
