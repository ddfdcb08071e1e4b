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
		if ( _num > gameObjects.Length ) _num = gameObjects.Length;
		int num = 0;
		for ( num = 0; num < gameObjects.Length; num++  ){
			if (num < _num)
				gameObjects[num].SetActive( true );
			else
				gameObjects[num].SetActive( false );
		}
	}
}
