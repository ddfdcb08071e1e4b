/*
 * UIValue is an empty base for value displays. UIValueBorder maps a 0 to 1 fraction onto a border
 * sprite's width. It uses the width the border had on the first successful SetValue as the full
 * width.
 */
using UnityEngine;
using System;

[Serializable]
public class UIValue : MonoBehaviour
{

public UIValue() {
	}

public virtual void  Start (){
	}

public virtual void SetValue ( float _percentage  ){
	}
}

[Serializable]
public class UIValueBorder : UIValue
{

public exSpriteBorder border;
	
private float maxWidth;
	
public UIValueBorder() {
	}

public override void SetValue ( float _percentage  ){
		base.SetValue(_percentage);
		// A zero maxWidth means the full width has not been captured yet. If no border is found it
		// stays zero, and capture is retried on the next call.
		if (maxWidth == 0) Init();
		_percentage = Mathf.Clamp( _percentage , 0 , 1 );
		// The width never drops below 200. With maxWidth 600, 0.5 gives 300, but 0.1 gives 60,
		// which is raised to 200.
		border.width = Mathf.Clamp( maxWidth * _percentage , 200 , maxWidth );
	}

private  void Init (){
		if (border == null) {
			border = GetComponent( typeof( exSpriteBorder ) ) as exSpriteBorder;
			if (border == null) return;
		}
		
		maxWidth = border.width;
	}
}
