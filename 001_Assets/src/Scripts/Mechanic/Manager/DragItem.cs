using UnityEngine;

// Something the player picks up with a touch and drags along while the finger stays down.
[System.Serializable]
public class DragItem : MonoBehaviour
{
	public bool dragging;

	public virtual void Tap ()
	{
		dragging = true;
	}

	public virtual void Update ()
	{
		if (!dragging)
			return;
		// Lifting the finger ends the drag, and the item stays where it was last placed.
		if (!InputManager.Instance().mouseDown)
		{
			dragging = false;
			return;
		}
		Vector3 pos = Camera.main.ScreenToWorldPoint(InputManager.Instance().mousePos);
		// The item keeps its own z, so only x and y follow the finger.
		transform.position = new Vector3(pos.x, pos.y, transform.position.z);
	}
}
