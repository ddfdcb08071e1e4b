/*
 * A breakable part that Hurt destroys only when the hit type matches weak; damage and HP are
 * ignored.
 */
using UnityEngine;

[System.Serializable]
public class Protection : MonoBehaviour 
{
	public HurtType weak;
	
	public int maxHP = 40;
	public int HP;
	
	
	public virtual void Start()
	{

	}
	
	public virtual void Hurt(int _damage, HurtType _type)
	{
		if(weak == _type)
			Explode();
	}
	
	public virtual void Explode()
	{
		Destroy(this.gameObject);
	}
	
	public virtual void Update()
	{

	}
}
