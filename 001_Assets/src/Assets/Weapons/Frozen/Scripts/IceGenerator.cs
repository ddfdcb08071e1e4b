/*
 * Spawns count ice objects, picked at random from iceObjs, fanned evenly around this position with
 * -10 to 9 degrees of jitter and a grow speed of 4 or 5. For example, with count 3 they are spaced
 * 120 degrees apart.
 */
using UnityEngine;

[System.Serializable] 
public class IceGenerator : MonoBehaviour 
{
	public GameObject[] iceObjs;
	public int count;
	
	public virtual void Explode()
	{
		int i = 0;
		float step = 360f/count;
		for(i=0;i<count;i++)
		{
			GameObject iceObj = Instantiate(iceObjs[Random.Range(0,iceObjs.Length)],transform.position,Quaternion.identity) as GameObject;
			IceSword iceSword = iceObj.GetComponent<IceSword>();
			
			float angle = i*step+Random.Range(-10,10);
			
			Vector3 angles = iceSword.transform.eulerAngles;
			angles.z = angle;
			iceSword.transform.eulerAngles = angles;
			
			iceSword.speed = Random.Range(4,6);
			
		}
	}
}
