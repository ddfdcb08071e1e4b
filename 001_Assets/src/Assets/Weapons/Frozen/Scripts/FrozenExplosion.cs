/*
 * Drives a reusable freeze explosion. Reset places it at a given transform, hides the sprite,
 * sizes the trigger collider to explosionRange and gives the sprite a random spin; if an
 * IceGenerator is attached, Reset also has it spawn ice. Update then grows the sprite each frame
 * while fading alpha up to 1 and back to 0. After that the object is destroyed when toDestroy is
 * set, or deactivated for reuse otherwise. While anything overlaps, OnTriggerStay deals freeze
 * damage to enemies or to the player, depending on flag.
 */
using UnityEngine;

[System.Serializable]
public class FrozenExplosion : MonoBehaviour
{
	public Transform myTransform;
	public int stage;
	public exSprite exsprite;
	public WeaponFlag flag;
	public float damage = 1f;
	public bool toDestroy;
	public int explosionRange;
	
	public SphereCollider expCollider;
	
	public int damageCount;
	
	public IceGenerator generator;
	
	public virtual void Awake()
	{
		Color color = exsprite.color;
		// Start fully transparent so nothing shows before the first Reset.
		color.a = 0;
		exsprite.color = color;
	}
	
	public virtual void Reset(Transform _t)
	{
		gameObject.SetActive(true);
		myTransform.position = _t.position;
		stage = 0;
		Color color = exsprite.color;
		color.a = 0;
		exsprite.color = color;

		Vector2 scale = exsprite.scale;
		scale.x = explosionRange*5f/40;
		scale.y = scale.x;
		exsprite.scale = scale;

		expCollider.radius = explosionRange;
		
		exsprite.scale = new Vector2(0,0);
		damageCount = 0;
		
		int r = Random.Range(0,360);
		Vector3 angles = exsprite.transform.eulerAngles;
		angles.z = r;
		exsprite.transform.eulerAngles = angles;
		
		if(generator != null)
			generator.Explode();
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		Vector2 scale = exsprite.scale;
		scale.x += 3*TimerController.deltaTime;
		scale.y += 3*TimerController.deltaTime;
		exsprite.scale = scale;
		
		if(stage == 0)	//fade in
		{
			if(exsprite.color.a < 1)
			{
				Color color = exsprite.color;
				color.a += 3*TimerController.deltaTime;
				exsprite.color = color;
			}
			else
				stage = 1;
		}else if(stage == 1)	//fade away
		{
			if(exsprite.color.a > 0)
			{
				Color color = exsprite.color;
				color.a -= 3*TimerController.deltaTime;
				exsprite.color = color;
			}
			else
				if(toDestroy)
					Destroy(this.gameObject);
				else
					this.gameObject.SetActive(false);
		}
	}

	public virtual void OnTriggerStay(Collider other) 
	{
		if(flag == WeaponFlag.Player)
		{
			if(other.gameObject.CompareTag("Enemy"))
			{
				Enemy tempEnemy = other.gameObject.GetComponent<Enemy>();
				// Scaling by fixedDeltaTime and timeScale makes damage a per-second rate; e.g.
				// damage 10 with a 0.02 step at timeScale 1 deals 0.2 per step.
				tempEnemy.Hurt(damage*Time.fixedDeltaTime*Time.timeScale,HurtType.Freeze,WeaponType.FrozenGun);
			}
		}else if(flag == WeaponFlag.Enemy)
		{
			if(other.gameObject.CompareTag("Player"))
			{
				PlayerController tempPlayer = other.gameObject.GetComponent<PlayerController>();
				tempPlayer.Hurt(damage*Time.fixedDeltaTime*Time.timeScale,HurtType.Freeze);
			}
		}
	}

}
