/*
 * Turns on the first N objects and turns off the rest, with N capped at the array length.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class UICount : MonoBehaviour
{

public GameObject[] gameObjects;
	
public UICount() {
	}

public virtual void  Start (){
	}

public virtual void  Update (){
	}

public virtual void ShowGameObejct ( int _num  ){
		// A zero or negative count turns every object off.
		if ( _num > gameObjects.Length ) _num = gameObjects.Length;
		int i = 0;
		for ( i = 0; i < gameObjects.Length; i++  ){
			if (i < _num)
				gameObjects[i].SetActive( true );
			else
				gameObjects[i].SetActive( false );
		}
	}
}
