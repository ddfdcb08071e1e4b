using UnityEngine;

// Everything that flies in the game: moved each frame by its velocity (local units per second) unless velocityOff;
// alive from the moment it is spawned or fired (a pooled bullet waits dead).
[System.Serializable]
public class Entity : MonoBehaviour
{
	public bool alive;
	public Vector3 velocity;
	public bool velocityOff;
	public Transform myTransform;

	public virtual void Awake ()
	{
		if (myTransform == null)
			myTransform = transform;
	}

	public virtual void Update ()
	{
		if (alive && !velocityOff)
			myTransform.localPosition += velocity * TimerController.deltaTime;
	}

	// a target for the cats: alive, shown and still hittable
	public virtual bool CanTarget ()
	{
		return alive && gameObject.activeInHierarchy && collider != null && collider.enabled;
	}
}
