/*
 * A MonoBehaviour whose constructor and Main are empty.
 */
using UnityEngine;
using System;

[Serializable]
public class OnPlayHavenPurchase : MonoBehaviour
{

public OnPlayHavenPurchase() {
	}

public virtual void  Main (){
	}
}
