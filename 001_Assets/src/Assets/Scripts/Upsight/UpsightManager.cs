/*
 * Instance returns the cached manager and searches the scene with FindObjectOfType when nothing is
 * cached, so it returns null if the scene has none.
 */
using UnityEngine;
using System;

[Serializable]
public class UpsightManager : MonoBehaviour
{

[NonSerialized]private static UpsightManager instance;
	
public UpsightManager() {
	}

public static UpsightManager Instance (){
		if (instance == null) instance = FindObjectOfType( typeof( UpsightManager ) ) as UpsightManager;
		return instance;
	}

public virtual void  Main (){
	}
}
