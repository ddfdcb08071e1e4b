using UnityEngine;

// Where a sub ship or the combo ship flies beside the ship (its local position under the ship).
[System.Serializable]
public class SecondaryShipPos : MonoBehaviour
{
	public virtual Vector3 GetPosition ()
	{
		return transform.localPosition;
	}
}
