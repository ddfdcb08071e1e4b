/*
 * Opens the skull's mouth for a damage-over-time attack on every enemy. After Open, stage 1 waits
 * fireInterval, then starts both particle systems and a camera shake. Stage 2 then hurts each
 * enemy by damage per second for duration and points em.mouthTarget at this transform. After that
 * the Finish coroutine fades the eyes and closes the mouth. Two seconds later it plays the boom
 * and sounds, heals the player and destroys every Entity under this object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SkullheartController : ShipSkill {
	public GameObject ship;
	CameraController cc;
	public AudioClip skullClip;
	public AudioClip eatClip;
	int stage = 0;
	float toggle = 0;
	public ParticleEmitter boom;
	public float duration;
	float fireToggle = 0f;
	public float fireInterval = 1f;
	public ParticleSystem ps;
	public ParticleSystem ps2;
	public exSprite eye1;
	public exSprite eye2;
	EnemyManager em;
	public float damage = 1f;
	public float baseIntervalChina;
	public override void Awake() {
		base.Awake();
		openFunc = delegate(){Open();};
		rebornFunc = delegate(){Reborn();};
		cc = CameraController.Instance();
		em = EnemyManager.Instance();
		itemName = "ITEM_1";
	}

	public override void Start () {
		base.Start();
	}

	public override void Update () {
		base.Update();
		// Cleared every frame, so mouthTarget is only set on frames that run stage 2.
		em.mouthTarget = null;
		if(stage == 0){
			
		}else if(stage == 1){ //shaking stage
			if(fireToggle >= fireInterval){
				ps.Play();
				ps2.Play();
				stage = 2;
				cc.ShakeCamera(3f, duration);
				// The overshoot past fireInterval is kept rather than dropped, and Open resets
				// fireToggle before the next use.
				fireToggle -= fireInterval;
				fireToggle += TimerController.deltaTime;
			}else{
				fireToggle += TimerController.deltaTime;
			}
		}else if(stage == 2){ //red mouse stage
			if(toggle < duration){
				toggle += TimerController.deltaTime;
				em.mouthTarget = transform;
				Enemy enemy;
				foreach(Enemy item in em.GetEnemyList()){
					enemy = item;
					// Scaling by frame time makes damage a per-second rate: with damage 1 at 60
					// frames per second, each enemy loses about 0.0167 per frame.
					enemy.Hurt(damage * TimerController.deltaTime, HurtType.Suicide, WeaponType.None);
				}
			}else{
				ps.Stop();
				ps2.Stop();
				toggle -= duration;
				toggle += TimerController.deltaTime;
				// The ending runs as a coroutine so the two-second wait in Finish doesn't block
				// Update.
				StartCoroutine(Finish());
			}
		}
	}

	public override void Reborn () {
		gameObject.SetActive(true);
	}

	public virtual IEnumerator Finish () {
		Color targetColor;
		targetColor = eye1.color;
		targetColor.a = 0;
		TweenHelper.ColorTo(eye1.gameObject, 0.5f, targetColor, iTween.LoopType.none);
		targetColor = eye2.color;
		targetColor.a = 0;
		TweenHelper.ColorTo(eye2.gameObject, 1, targetColor, iTween.LoopType.none);
		ship.animation.Play("SkullHeart_MouthClose");
		// The stage is reset before the wait, so Open can start a new cycle during the two seconds
		// before the boom.
		stage = 0;
		yield return new WaitForSeconds(2f);
		cc.ShakeCamera(10, 1);
		boom.Emit();
		AudioManager.Instance().PlaySFX(eatClip);
		AudioManager.Instance().PlaySFX(skullClip);
		/*Eat all enemies*/
		Component[] entities = GetComponentsInChildren(typeof(Entity));
		int i = 0;
		PlayerController.Instance().Heal(entities.Length * 200);
		for(i = 0; i < entities.Length; i ++){
			Destroy(entities[i].gameObject);
		}
	}

	public override void Open () {
		base.Open();
		if(stage == 0 && Fire()){
			ship.animation.Play("SkullHeart_MouthOpen");
			stage = 1;
			fireToggle = 0f;
			toggle = 0f;
			Color targetColor;
			targetColor = eye1.color;
			targetColor.a = 1;
			TweenHelper.ColorTo(eye1.gameObject, 0.5f, targetColor, iTween.LoopType.none);
			targetColor = eye2.color;
			targetColor.a = 1;
			TweenHelper.ColorTo(eye2.gameObject, 1, targetColor, iTween.LoopType.none);
		}
	}

	public override void LevelUp (int _level) {
		base.LevelUp(_level);
	}
}
