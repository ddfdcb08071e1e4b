/*
 * A missile whose speed grows with its age. After Reset, it steers toward a live target Entity if
 * SetTarget gave one, and eases its rotation toward its velocity. It explodes on hitting an
 * opposing enemy, player or shield, or when lifeTime runs out. Explode stops the smoke, disables
 * the collider, resets the detached DamageExplosion if one is attached, and spawns the boom prefab
 * if one is set. The entity is marked dead only once the smoke particles are gone; Update then
 * deactivates it, or destroys it if toDestroy is set.
 */
using UnityEngine;

[System.Serializable]
public class Missle : MonoBehaviour 
{
	public Entity target;
	
	private float life;
	public float lifeTime = 1f;
	
	public float damage = 50;
	
	public Entity ent;
	
	private int stage;
	
	public GameObject head;
	
	public  WeaponFlag flag;

	public bool toDestroy;
	
	private Vector3 targetPos;
	
	public GameObject boom;
	
	public ParticleEmitter smoke;
	
	private float targetRotation;
	
	public AudioClip explodeClip;
	
	public DamageExplosion explosion;

	

	
	private Transform myTransform;
	
	private Vector3 startPos;

    private float angle;

    private Vector3 dir;

    private float offset;
	
	
	public virtual void Awake()
	{
		ent = this.GetComponent<Entity>();
		myTransform = this.transform;
		
		if(explosion != null)
		{
			explosion.flag = flag;
			explosion.transform.parent = null;
		}
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Reset(Transform t)
	{
		gameObject.SetActive(true);
		head.SetActive(true);
		
		life = 0;
		ent.alive = true;
	
		ent.myTransform.position = t.position + new Vector3(0,0,-0.1f);
		ent.myTransform.rotation = t.rotation;
		ent.velocityOff = false;
		
		lifeTime = 1;
		
		collider.enabled = true;
		
		stage = 0;
		smoke.emit = true;
		
		startPos = myTransform.position;
		
		offset = Random.Range(0,2);
		offset *=Mathf.PI;
        

		
		// Without a target the missile keeps this dir: right for player shots, left for enemy
		// shots.
		if(flag == WeaponFlag.Player)
			dir = new Vector3(1,0,0);
		else if(flag == WeaponFlag.Enemy)
			dir = new Vector3(-1,0,0);



	}
	
	public virtual void SetTarget(Transform _target)
	{
		target = _target.GetComponent<Entity>();
	}
	
	public virtual void OnTriggerEnter(Collider other) 
	{
		if(flag == WeaponFlag.Player)
		{
			if(other.CompareTag("Enemy"))
			{
				Enemy enemy = other.gameObject.GetComponent<Enemy>();
				
				if(target != null)
				{
					// With a DamageExplosion attached, the enemy is not hurt directly; the
					// explosion deals the damage.
					if(explosion == null)
						enemy.Hurt(damage,HurtType.Shell,WeaponType.MissleLauncher);
					Explode();
				}else
				{
					if(explosion == null)
						enemy.Hurt(damage,HurtType.Shell,WeaponType.MissleLauncher);
						
					Explode();
				}
			}
		}else if(flag == WeaponFlag.Enemy)
		{
			if(other.gameObject.CompareTag("Player"))
			{
				PlayerController player = PlayerController.Instance();
				player.Hurt(damage,HurtType.Shell);
				
				Explode();
			}
			
			if(other.gameObject.CompareTag("Shield"))
			{
				Explode();
			}
		}
	}
	
	public virtual Vector3 GetPathPos(float _timer,float _duration)
	{
		float t = _timer/_duration;
        Vector3 path = new Vector3();
		Quaternion rotation = Quaternion.Euler(0.0f, 0.0f, angle);
        Matrix4x4 matrix  = Matrix4x4.TRS(startPos,rotation, new Vector3(dir.magnitude,1,1));
		path.x = t*t;
        path.y = 0;
        path.z = 0;
		return  matrix.MultiplyPoint(path);
	}
	
	public virtual void UpdateRotation()
	{
		Vector3 angles = myTransform.eulerAngles;
		if(ent.velocity.x <= 0)
			angles.z = Vector3.Angle(ent.velocity,Vector3.up);
		else
			angles.z = -Vector3.Angle(ent.velocity,Vector3.up);
		myTransform.eulerAngles = angles;
	}

    public virtual void UpdateTarget()
    {   
       
        targetPos = target.myTransform.position;
        
        dir = targetPos - startPos;
        lifeTime = dir.magnitude / 1300;
        dir.z = 0f;
        if (dir.y > 0)
            angle = Vector3.Angle(new Vector3(1, 0, 0), dir);
        else
            angle = -Vector3.Angle(new Vector3(1, 0, 0), dir);
    }
	
	public virtual void Update()
	{
		if(!ent.alive)
		{
			if(toDestroy)
				Destroy(this.gameObject);
			
			gameObject.SetActive(false);
			
		}else
		{
			if(stage == 0)	//flying
			{
			
				
				if(life < lifeTime)
					life +=TimerController.deltaTime;
				else
					Explode();

				if (target != null && target.alive && target.collider.enabled)
				{
					targetPos = target.myTransform.position;
					dir = targetPos - ent.myTransform.position;
					dir.z = 0f;

					// Speed grows linearly with life; e.g. at life 0.2 the missile moves 500 units
					// per second.
					ent.velocity = dir.normalized * 2500 * life;

					// At launch life is zero, so velocity is zero; this check keeps the previous
					// heading instead of taking an angle from a zero vector.
					if (Mathf.Abs(ent.velocity.x) + Mathf.Abs(ent.velocity.y) > 0.1f)
					{
						// Vector3.Angle is unsigned, so the sign comes from the x component to
						// turn the sprite's up axis toward the velocity.
						if (ent.velocity.x <= 0)
							targetRotation = Vector3.Angle(ent.velocity, Vector3.up);
						else
							targetRotation = -Vector3.Angle(ent.velocity, Vector3.up);
					}
				}else
                {
					ent.velocity = dir.normalized * 2500 * life;

					if (Mathf.Abs(ent.velocity.x) + Mathf.Abs(ent.velocity.y) > 0.1f)
					{
						if (ent.velocity.x <= 0)
							targetRotation = Vector3.Angle(ent.velocity, Vector3.up);
						else
							targetRotation = -Vector3.Angle(ent.velocity, Vector3.up);
					}
				}
				
			}else if(stage == 1)	//explode
			{	
				ent.velocity = new Vector3(0,0,0);
				// Waiting for zero particles lets the trail fade before the missile is hidden.
				if(smoke.particleCount == 0)
					ent.alive = false;
			}
			
		}
		
		// Runs in every stage and wraps across 360 degrees, easing z toward targetRotation by ten
		// times deltaTime per frame.
		float tfixedZ = Mathf.LerpAngle(ent.myTransform.eulerAngles.z, targetRotation, TimerController.deltaTime * 10);
		
		Vector3 angles = ent.myTransform.eulerAngles;

		angles.z = tfixedZ;

		ent.myTransform.eulerAngles = angles;
		
	}
	
	public virtual void Explode()	
	{
		AudioManager.Instance().PlaySFX(explodeClip);
		
		head.SetActive(false);
		stage = 1;
		
		smoke.emit = false;
		collider.enabled = false;
		
		if(explosion != null)
		{
			explosion.Reset(myTransform);
			explosion.damage = (int)damage;
		}
		
		if(boom != null)
			Instantiate(boom,ent.myTransform.position,Quaternion.identity);

	}
	
	public virtual void OnDestroy()
	{
		// An active explosion is flagged to destroy itself after fading; an inactive, detached one
		// is destroyed now so it does not linger.
		if(explosion != null)
			if(explosion.gameObject.activeInHierarchy)
				explosion.toDestroy = true;
			else
				Destroy(explosion.gameObject);
	}


}
