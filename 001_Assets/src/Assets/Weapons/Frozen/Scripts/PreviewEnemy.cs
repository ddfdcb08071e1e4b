/*
 * Enemy that caches its Entity after base Start and does nothing per frame.
 */
using UnityEngine;

[System.Serializable]
public class PreviewEnemy : Enemy
{
	public override void Start()
	{
		base.Start();
		ent = GetComponent<Entity>();
	}
	
	public override void Update()
	{
		
	}
}
