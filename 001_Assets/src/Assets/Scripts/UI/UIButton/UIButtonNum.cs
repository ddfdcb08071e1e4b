/*
 * Shows a badge with a count or a label. A count of zero or less hides the whole object; otherwise
 * the background is set to 128 wide for numbers or 200 wide for text.
 */
using UnityEngine;
using System;

[Serializable]
public class UIButtonNum : MonoBehaviour
{

public exSpriteFont numText;
	
public exSpriteBorder numBG;
	
public UIButtonNum() {
	}

public virtual void  Start (){
	}

public virtual void  Update (){
	}

public virtual void ShowWithNum ( int _num  ){
		// Hiding leaves the old text in place, so it shows again if the object is later activated
		// by other means.
		if (_num <= 0) gameObject.SetActive( false );
		else {
			if (numBG != null)
				numBG.width = 128;
			gameObject.SetActive( true );
			numText.text = _num.ToString();
		}
	}

public virtual void ShowWithText ( string _text  ){
		gameObject.SetActive( true );
		if (numBG != null)
			numBG.width = 200;
		numText.text = _text;
	}
}
