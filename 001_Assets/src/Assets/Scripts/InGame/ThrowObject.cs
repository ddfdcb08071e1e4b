/*
 * Moves an object along a parabola from its spawn point to a target point, then marks it dead.
 * Reset must come before SetTargetPos, because UpdateTarget solves the launch velocity from
 * startPos. Update then moves the object along the path each frame until the flight time runs out.
 * Dead objects are destroyed once ToDestroy was called, otherwise deactivated for reuse.
 */
using UnityEngine;

[System.Serializable]
public class ThrowObject : MonoBehaviour
{
	// ent
	public Entity ent;
	
	// throw angle
	protected float angle;
	
	// local start pos
	protected Vector3 startPos;
	
	// direction
	protected Vector3 dir;
	
	// first velocity
	protected Vector2 initVel;
	
	// flight
	protected Vector3 targetPos;
	protected float life;
	protected float lifeTime = 1;
	protected int stage;
	protected bool toDestroy;
	
	public virtual void ToDestroy ()
	{
		toDestroy = true;
	}
	
	public virtual void Awake ()
	{
		ent = GetComponent(typeof(Entity)) as Entity;
	}
	
	public virtual void Reset (Transform t)
	{
		gameObject.SetActive(true);
		life = 0;
		stage = 0;
		ent.alive = true;
		transform.position = t.position;
		transform.rotation = t.rotation;
		startPos = transform.position;
	}
	
	public virtual void SetTargetPos (Vector3 _targetPos)
	{
		targetPos = _targetPos;
		UpdateTarget();
	}
	
	public virtual void UpdateTarget ()
	{
		dir = targetPos - startPos;
		initVel = GetInitVel(2000, 1250, startPos, targetPos);
		// Flight time is horizontal distance over horizontal speed; e.g. a throw from x 0 to 1000
		// at the same height gives vx of about 1975, so about 0.51 s.
		lifeTime = dir.x / initVel.x;
	}
	
	public virtual void Update ()
	{
		if (!ent.alive)
		{
			if (toDestroy)
				Destroy(gameObject);
			else
				gameObject.SetActive(false);
			return;
		}
		if (stage == 0)
		{
			life += TimerController.deltaTime;
			if (life >= lifeTime)
				Explode();
			else
				transform.position = GetPathPos(initVel.x, life);
		}
	}
	
	// landed or hit: done
	public virtual void Explode ()
	{
		stage = 1;
		ent.alive = false;
	}
	
	// for different throw speed
	public virtual Vector2 GetInitVel (float speed, float g, Vector3 fromPos, Vector3 toPos)
	{
		float deltaX = toPos.x - fromPos.x;
		float deltaY = toPos.y - fromPos.y;
		// Solves a·T² − T + (a + deltaY/deltaX) = 0 for T, the slope of a launch direction at this
		// speed and gravity that passes through the target; theta1 and theta2 are slopes, not
		// angles.
		float a = g * deltaX / (2 * speed * speed);
		float theta1 = (1 + Mathf.Sqrt(1 - 4 * a * (a + deltaY / deltaX))) / (2 * a);
		float theta2 = (1 - Mathf.Sqrt(1 - 4 * a * (a + deltaY / deltaX))) / (2 * a);
		
		Vector2 vel;
		// A negative discriminant (target out of reach) gives NaN and a flat throw; otherwise the
		// root theta2 is used, e.g. about 0.16 for a level throw of 1000 at speed 2000 and gravity
		// 1250. The vector (1, slope) is then scaled to the speed.
		if (float.IsNaN(theta2))
		{
			vel.x = 1;
			vel.y = 0;
		}
		else
		{
			vel.x = 1;
			vel.y = theta2 * vel.x;
		}
		
		vel = vel.normalized * speed;
		return vel;
	}
	
	public virtual Vector3 GetPathPos (float _speed, float _timer)
	{
		Vector3 pos;
		
		Quaternion rot = Quaternion.Euler(0, 0, 0);
		Vector3 translate = startPos;
		Vector3 scale = new Vector3(1, 1, 1);
		Matrix4x4 m = Matrix4x4.TRS(translate, rot, scale);
		
		pos.x = _speed * _timer;
		// This gravity of 1250 must match the g passed to GetInitVel, or the arc misses the
		// target.
		pos.y = _timer * initVel.y - _timer * _timer * 1250 / 2;
		pos.z = 0;
		
		// With identity rotation and unit scale, the matrix only offsets the local arc by
		// startPos.
		return m.MultiplyPoint(pos);
	}
}
