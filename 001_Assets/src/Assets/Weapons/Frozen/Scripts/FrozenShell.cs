/*
 * A thrown frozen shell that flies from its start position toward a target. When its flight time
 * runs out, it passes damage and range to a detached FrozenExplosion and resets that explosion at
 * the shell's position. SetTargetPos should follow Reset, because UpdateTarget reads startPos,
 * which Reset records. Update advances life in stage 0, Explode switches to stage 1, and the next
 * frame marks the entity dead; the shell then deactivates, or is destroyed if ToDestroy was
 * called.
 */
using UnityEngine;

[System.Serializable]
public class FrozenShell : ThrowObject
{
	private Transform myTransform;
	
	public Vector3 targetPos;
	
	private float life;
	public float lifeTime = 1;
	
	public float explosionDamage;
	
	private int stage;
	
	public GameObject head;
	
	public  WeaponFlag flag;
	
	public FrozenExplosion explosion;
	
	private bool toDestroy;
	
	public int explosionRange;
	
	public override void ToDestroy()
	{
		toDestroy = true;
	}
	
	public override void Awake()
	{
		ent = this.GetComponent<Entity>();
		myTransform = this.transform;
		
		explosion.flag = flag;
		
		// Detached so the explosion stays put and keeps animating after the shell deactivates.
		explosion.transform.parent = null;
	}
	
	public override void Reset(Transform t)
	{
		gameObject.SetActive(true);
		head.SetActive(true);
		
		life = 0;
		ent.alive = true;
	
		myTransform.position = t.position;
		
		myTransform.rotation = t.rotation;
		
		stage = 0;
		
		startPos = myTransform.position;
	}
	
	public override void SetTargetPos(Vector3 _targetPos)
	{
		targetPos = _targetPos;
		UpdateTarget();
	}
	
	public override void UpdateTarget()
	{
        dir = targetPos - startPos;
        
        initVel = GetInitVel(2000,1250,startPos,targetPos);
        // Flight time is horizontal distance over horizontal launch speed; e.g. 500 units at 1000
        // per second gives 0.5 seconds.
        lifeTime = dir.x/initVel.x;
        dir.z = 0f;
        if(dir.y > 0)
            angle = Vector3.Angle(new Vector3(1,0,0),dir);
        else
            angle = -Vector3.Angle(new Vector3(1,0,0),dir);
	}
	
	public virtual void OnDestroy()
	{
		if(explosion != null)
			if(explosion.gameObject.activeInHierarchy)
				explosion.toDestroy = true;
			else
				Destroy(explosion.gameObject);
	}
	
	public override void Update()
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
				
				myTransform.position = GetPathPos(initVel.x,life);
				
			}else if(stage == 1)	//explode
			{	
				ent.velocity = new Vector3(0,0,0);
				ent.alive = false;
			}
		}
	}
	
	
	public override void Explode()	
	{
		head.SetActive(false);
		stage = 1;
		
		if(explosion != null)
		{
			explosion.damage = explosionDamage;
			explosion.explosionRange = explosionRange;
			explosion.Reset(myTransform);
		}
	}
}
