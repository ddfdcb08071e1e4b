/*
 * Moves a fleet enemy through the stage string. While Approaching and CheckDistance passes, it
 * bobs on a sine wave and speeds up leftward from X_STARTSPEED to FLEET_SPEED. When the check
 * fails, it stops, and a coroutine waits WAITING_TIME before tweening it at the player. Update
 * changes no velocity during Assaulting. AfterAssault switches to MovingOn, which resumes leftward
 * cruising at FLEET_SPEED. stopMove zeroes both velocity axes in every stage.
 */
using UnityEngine;
using System.Collections;

public class FleetPath : CustomPath {
	
	float SPEEDUP_TIME = 5;
	float X_STARTSPEED = 162;
	string stage = "Approaching";
	float timeToggle;
	
	public override void Start () {
		ent.velocity.z = 0;
		ent.velocityOff = false;
		ent.velocity.x = -X_STARTSPEED;
		
		stage = "Approaching";
	}
	
	public override void Update () {
		if (!stopMove) {
			if (stage == "Approaching") {
				if (EnemyManager.Instance().CheckDistance(myTransform, ASSAULT_DISTANCE)) {
					ent.velocity.y = 0.2f * Mathf.Sin(Time.time) * enemy.GetSpeed();
					float _speed;
					if (timeToggle <= SPEEDUP_TIME){
						timeToggle += TimerController.deltaTime;
						// The lerp fraction runs from 0 to 1 over SPEEDUP_TIME, e.g. after 2.5 s
						// the speed is halfway from 162 to FLEET_SPEED.
						_speed = Mathf.Lerp(X_STARTSPEED, FLEET_SPEED, timeToggle/SPEEDUP_TIME);
					}else{
						_speed = FLEET_SPEED;	
					}
					
					if (enemy.GetIsFreezing()) ent.velocity.x = -_speed * 0.4f;
					else ent.velocity.x = -_speed;
				} else {
					ent.velocity.y = 0;
					ent.velocity.x = 0;
					stage = "Assaulting";
					StartCoroutine(StartAssault());
				}	
			} else {
				if (stage == "Assaulting") {
					
				} else if (stage == "MovingOn") {
					float _speed;
					_speed = FLEET_SPEED;
					ent.velocity.y = 0.2f * Mathf.Sin(Time.time) * enemy.GetSpeed();
					if (enemy.GetIsFreezing()) ent.velocity.x = -_speed * 0.4f;
					else ent.velocity.x = -_speed;
					
				}
			}
		}else {
			ent.velocity.y = 0;
			ent.velocity.x = 0;
		}
	}
	
	void Move () {
		
	}
	
	IEnumerator StartAssault () {
		yield return new WaitForSeconds(WAITING_TIME);
		Ship playerShip;
		playerShip = PlayerController.Instance().ship;
		
		// The tween's oncomplete calls AfterAssault on this object; if the player is dead, the
		// fleet moves on at once.
		if (PlayerController.Instance().ent.alive) iTween.MoveTo(gameObject, iTween.Hash("easetype", iTween.EaseType.easeInCubic, 
			"position", playerShip.transform.position, "islocal", false, "time", 2f, 
				"oncomplete", "AfterAssault", "oncompletetarget", gameObject));
		else AfterAssault();
	}
	
	void AfterAssault () {
		stage = "MovingOn";
	}
}
