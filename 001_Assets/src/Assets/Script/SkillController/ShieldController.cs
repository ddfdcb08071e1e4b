/*
 * Raises a timed shield sprite whose collider is its active part. Open enters stage 1: it fades
 * the sprite in, enables the collider and sizes the shield for the current ship. Update closes the
 * shield after duartion, and on crossing 80% of that time it starts a ping-pong blink as a
 * warning. Every frame, including idle ones, copies the collider state into the player's shielding
 * flag. LevelUp resets interval and duartion from their base values.
 */
using UnityEngine;

[System.Serializable]
public class ShieldController : ShipSkill {
	public exSprite shield;
	float toggle = 0f;
	int stage = 0;
	float duartion = 5f;
	public AudioClip fieldSound;

	public float baseInterval = 20f;
	public float baseDuration = 5f;
	Vector3 originScale;
	public override void Awake () {
		base.Awake();
		openFunc = delegate(){Open();};
		rebornFunc = delegate(){Reborn();};
		itemName = "ITEM_0";
	}

	public override void Start () {
		base.Start();
		shield.collider.enabled = false;
		// The original scale is captured once, so repeated opens set sizes from it rather than
		// compounding the 1.2 factor.
		originScale = shield.transform.localScale;
	}

	public override void Reborn () {
		gameObject.SetActive(true);
		CloseShield();
	}

	public override void Open () {
		// The player's ship is read first, because its id picks the shield size below.
		Ship ship = PlayerController.Instance().ship;
		base.Open();
		if(stage == 0 && Fire()){
			stage = 1;
			toggle = 0f;
			TweenHelper.FadeTo(shield.gameObject, 0.5f, 0.4f);
			shield.collider.enabled = true;
			// For this ship id the shield is 1.2 times its original size in x and y, e.g. (100,
			// 80) becomes (120, 96). Every other ship is set back to the original size.
			if(ship.id == 100005){
				Debug.Log("a");
				float horizenScale = originScale.x * 1.2f;
				Vector3 scale = shield.transform.localScale;
				scale.x = horizenScale;
				shield.transform.localScale = scale;
				float verticalScale = originScale.y * 1.2f;
				Vector3 scale1 = shield.transform.localScale;
				scale1.y = verticalScale;
				shield.transform.localScale = scale1;
			}else{
				float horizenScale = originScale.x;
				Vector3 scale = shield.transform.localScale;
				scale.x = horizenScale;
				shield.transform.localScale = scale;
				float verticalScale = originScale.y;
				Vector3 scale1 = shield.transform.localScale;
				scale1.y = verticalScale;
				shield.transform.localScale = scale1;
			}
			AudioManager.Instance().PlaySFX(fieldSound);
		}
	}

	public virtual void CloseShield () {
		stage = 0;
		// The sprite fades out over 0.5s, but the collider turns off at once, so protection ends
		// before the fade does.
		TweenHelper.FadeTo(shield.gameObject, 0.5f, 0);
		shield.collider.enabled = false;
	}

	public override void Update () {
		base.Update();
		if(stage == 0){
			
		}else if(stage == 1){
			if(toggle >= duartion){
				CloseShield();
			}else{
				toggle += TimerController.deltaTime;
				// This is true only on the frame that crosses 80%: with duartion 5 the threshold
				// is 4, and a step from 3.98 to 4.01 starts the blink once.
				if(toggle > duartion * 0.8f && toggle - TimerController.deltaTime <= duartion * 0.8f){
					Color tempColor = shield.color;
					float alpha = 0.4f;
					tempColor.a = alpha;
					shield.color = tempColor;
					TweenHelper.FadeTo(shield.gameObject, 0.1f, 0.2f, iTween.LoopType.pingPong);
				}
			}
		}
		PlayerController player = PlayerController.Instance();
		// Because this runs every frame, shielding always tracks the collider, whatever the stage.
		player.shielding = shield.collider.enabled;
	}

	public override void LevelUp (int _level) {
		base.LevelUp(_level);
		interval = baseInterval;
		duartion = baseDuration;
	}
}
