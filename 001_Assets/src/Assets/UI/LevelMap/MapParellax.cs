/*
 * Each frame, sets this object's local x to the target's local x times factor, keeping its own y
 * and z; for example, x 10 with factor 0.5 gives 5.
 */
using UnityEngine;
using System;

[Serializable]
public class MapParellax : MonoBehaviour {
	
	public Transform target;
	public Transform myTransform;
	public float factor;
	
	public MapParellax(){
		factor = 1;
	}
	
	public virtual void Reset(){
		myTransform = this.transform;
	}
	
	public virtual void Update(){
		float x = target.localPosition.x * factor;
		myTransform.localPosition = new Vector3(x, myTransform.localPosition.y, myTransform.localPosition.z);
	}
}
