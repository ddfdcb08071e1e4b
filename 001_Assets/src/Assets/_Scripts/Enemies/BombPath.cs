/*
 * Moves a bomb enemy left at its own speed while EnemyManager.CheckDistance returns true for
 * BOMB_ASSAULT_DISTANCE. When the check first fails, it stops the bomb and starts an assault
 * coroutine. After BOMB_WAITING_TIME seconds, that coroutine tweens the bomb to the player ship,
 * or kills the bomb if there is no ship.
 */
using UnityEngine;
using System.Collections;

public class BombPath : CustomPath {
	string stage = "Approaching";
	float timeToogle;
	
	float BOMB_WAITING_TIME = 3;
	float BOMB_ASSAULT_DISTANCE = 1050;
	
	public override void Start () {
		ent.velocity.z = 0;
		ent.velocityOff = false;
		ent.velocity.x = -enemy.GetSpeed();
	}
	
	public override void Update () {
		if (!stopMove) {
			if (EnemyManager.Instance().CheckDistance(myTransform, BOMB_ASSAULT_DISTANCE)) {
				float _speed;
				_speed = enemy.GetSpeed();
				// Freezing cuts horizontal speed to 40%, e.g. speed 100 gives velocity.x of -40.
				if (enemy.GetIsFreezing()) ent.velocity.x = -_speed * 0.4f;
				else ent.velocity.x = -_speed;
			} else {
				// The stage switch makes the stop and coroutine start happen only once.
				if (stage == "Approaching") {
					ent.velocity.y = 0;
					ent.velocity.x = 0;
					stage = "Assaulting";
					StartCoroutine(StartAssault());
				}
			}
		} else {
			ent.velocity.y = 0;
			ent.velocity.x = 0;
		}
	}

	IEnumerator StartAssault(){
		// The ship reference is taken before the wait, but its position is read after it.
		Ship playerShip = PlayerController.Instance().ship;

		yield return new WaitForSeconds(BOMB_WAITING_TIME);
		if (playerShip != null) iTween.MoveTo(gameObject, iTween.Hash("easetype", iTween.EaseType.easeInCubic, "position", playerShip.transform.position, "islocal", false, "time", 3f));

		else if (enemy != null) enemy.Die();
	}
}
