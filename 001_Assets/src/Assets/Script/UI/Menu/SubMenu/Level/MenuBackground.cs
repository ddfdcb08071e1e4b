/*
 * A component whose Start and Update do nothing.
 */
using UnityEngine;

[System.Serializable]
public class MenuBackground : MonoBehaviour
{
	public virtual void Start ()
	{
	}

	public virtual void Update ()
	{

	}
}
