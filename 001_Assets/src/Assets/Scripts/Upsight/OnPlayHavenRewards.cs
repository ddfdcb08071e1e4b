/*
 * A MonoBehaviour whose constructor and Main are empty.
 */
using UnityEngine;
using System;

[Serializable]
public class OnPlayHavenRewards : MonoBehaviour
{

public OnPlayHavenRewards() {
	}

public virtual void  Main (){
	}
}
