/*
 * Drives one pooled projectile that weaves forward, explodes and then retires itself. In stage 0,
 * Update speeds the bomb along dir, overwrites its vertical speed with a sine wave, and eases its
 * z rotation toward its heading. Explode runs when the lifetime runs out or an enemy is hit: it
 * switches to stage 1, which holds the bomb still until the smoke has no particles left and then
 * clears ent.alive. The next Update after that deactivates the bomb for reuse, or destroys it if
 * toDestroy is set. Reset brings it back from the pool with a fresh random wave.
 */
using UnityEngine;

[System.Serializable]
public class FishBomb : MonoBehaviour {
	public Entity ent;
	public float damage;
	public ParticleEmitter smoke;
	public GameObject head;
	/// <summary>
	/// 0 while flying, 1 after Explode while the smoke dies out.
	/// </summary>
	int stage = 0;
	/// <summary>
	/// When this is set, a bomb that finishes destroys its own object instead of being deactivated.
	/// </summary>
	public bool toDestroy = false;
	public GameObject boom;
	public virtual void Start () {
	}

	float life = 0f;
	public float lifeTime = 4f;
	Vector3 dir;

	float targetRotation = 0f;

	float frequent;
	float offset;
	float factor;

	public virtual void Update () {
		if(!ent.alive){
			if(toDestroy){
				Destroy(gameObject);
			}else{
				gameObject.SetActive(false);
			}
		}else{
			if(stage == 0){
				if(life >= lifeTime){
					Explode();
				}else{
					life += TimerController.deltaTime;
				}
				// Speed grows with elapsed life, so the bomb accelerates: at 1s it is 2500 along
				// dir, at 2s it is 5000.
				ent.velocity = dir.normalized * 2500 * life;
				// This replaces the y from the line above, so the wave grows too: with factor 1000
				// and life 2, y swings between -2000 and 2000.
				ent.velocity.y = Mathf.Sin((Time.time + offset) * frequent) * factor * life;

				// Near-zero velocity keeps the last heading. Vector3.Angle is unsigned (0 to 180),
				// so the sign comes from x: moving right gives a negative, clockwise z.
				if(Mathf.Abs(ent.velocity.x) + Mathf.Abs(ent.velocity.y) > 0.1f){
					if(ent.velocity.x > 0){
						targetRotation = - Vector3.Angle(ent.velocity, Vector3.up);
					}else{
						targetRotation = Vector3.Angle(ent.velocity, Vector3.up);
					}
				}
			}else if(stage == 1){
				ent.velocity = new Vector3(0, 0, 0); 
				if(smoke.particleCount == 0){
					ent.alive = false;
				}
			}
			// LerpAngle takes the short way around 360 degrees, so the bomb never spins the long
			// way.
			float angle = Mathf.LerpAngle(ent.myTransform.eulerAngles.z, targetRotation, TimerController.deltaTime * 15);
			Vector3 angles = ent.myTransform.eulerAngles;
			angles.z = angle;
			ent.myTransform.eulerAngles = angles;
		}
	}
	
	/// <summary>
	/// A hit damages the enemy, and Explode then disables this collider.
	/// </summary>
	public virtual void OnTriggerEnter(Collider other){
		if(other.gameObject.CompareTag("Enemy")){
			Enemy enemy = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			enemy.Hurt(damage, HurtType.Shell, WeaponType.None);
			Explode();	
		}
	}
	
	public virtual void Reset(Transform t){
		gameObject.SetActive(true);
		head.SetActive(true);
		life = 0f;
		ent.alive = true;
		// Random.Range with int arguments excludes its maximum, so the vertical offset is -400 to
		// 399. frequent is 5 to 9 and factor is 800 to 1499.
		ent.myTransform.position = t.position + new Vector3(0, Random.Range(-400, 400), -0.1f);
		ent.myTransform.rotation = t.rotation;
		dir = new Vector3(1, 0, 0);
		offset = Random.Range(0f, 3.1415927f);
		frequent = Random.Range(5, 10);
		factor = Random.Range(800, 1500);
		collider.enabled = true;
		stage = 0;
		smoke.emit = true;
	}

	public virtual void Explode(){
		stage = 1;
		AudioManager.Instance().PlayExplosion();
		head.SetActive(false);
		smoke.emit = false;
		collider.enabled = false;
		Instantiate(boom, ent.myTransform.position, Quaternion.identity);
	}
}
