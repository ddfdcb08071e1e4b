using UnityEngine;

// The crosshair on the enemy the player tapped; it hides when the target is gone.
[System.Serializable]
public class Aim : MonoBehaviour
{
	public Transform target;
	public GameObject graphics;

	public virtual void SetTarget (Transform _target)
	{
		target = _target;
		// Updating at once shows or hides the crosshair in the same frame.
		Update();
	}

	public virtual void Update ()
	{
		Entity ent = target != null ? target.GetComponent(typeof(Entity)) as Entity : null;
		// An Entity shows while it can be targeted; any other transform shows while it is active.
		bool show = ent != null ? ent.CanTarget() : target != null && target.gameObject.activeInHierarchy;
		if (!show)
			target = null;
		if (graphics != null && graphics.activeSelf != show)
			graphics.SetActive(show);
		if (show)
			transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
	}
}
