/*
 * Fills one cat and subship slot from two flags. The cat avatar comes from WeaponManager.weapons,
 * indexed by the weapon type's numeric value, and the subship sprite is copied from the template
 * passed in. Team membership lightens or darkens the subship, shows or hides the icon, recolours
 * the arrow and sets or clears the icon button's callback. Purchase state decides whether the cat
 * appears normally or as a faded black silhouette with the unknown text.
 */
using UnityEngine;
using System;

[Serializable]
public class UISubshipInfo : MonoBehaviour
{

public exSprite catSprite;
	
public exSprite subshipSprite;
	
public exSpriteFont unknownText;
	
public exSprite arrowSprite;
	
public exSprite iconSprite;
	
public CustomButton iconBtn;
	
public UISubshipInfo() {
	}

public virtual void SetInfo ( WeaponType _weapon , exSprite _subshipSprite , bool _catInTeam , bool _catBought , Boo.Lang.ICallable _iconReleaseFunc  ){
		WeaponManager weaponManager = WeaponManager.Instance();
		if (catSprite != null)
		catSprite.SetSprite( weaponManager.weapons[(int)_weapon].GetAvatar().atlas , weaponManager.weapons[(int)_weapon].GetAvatar().index , true );
		if (_subshipSprite != null && subshipSprite != null)
		subshipSprite.SetSprite( _subshipSprite.atlas , _subshipSprite.index , true );
		
		if (_catInTeam){
			ShowSubship();
			iconSprite.gameObject.SetActive( true );
			arrowSprite.color = new Color( 0, 1f , 150/255f );
			// The caller's callback is attached only while the cat is in the team; otherwise the
			// release function is set to null.
			iconBtn.releaseFunc = _iconReleaseFunc;
		}else{
			HideSubship();
			iconSprite.gameObject.SetActive( false );
			arrowSprite.color = new Color( 40/255f , 82/255f , 105/255f );
			iconBtn.releaseFunc = null;
		}
		// Purchase state is applied last and independently, so a bought cat outside the team still
		// shows normally, only with a darkened subship.
		if (_catBought) ShowCatSlot(); else HideCatSlot();
	}

private  void ShowCatSlot (){
		// The colour is set first and then only its alpha is replaced, so the end result is opaque
		// white here and black at 0.4 alpha in HideCatSlot.
		catSprite.color = Color.white;
		float _alpha = 1f;
		Color c = catSprite.color;
		c.a = _alpha;
		catSprite.color = c;
		unknownText.gameObject.SetActive( false );
	}

private  void HideCatSlot (){
		catSprite.color = Color.black;
		float _alpha = 0.4f;
		Color c = catSprite.color;
		c.a = _alpha;
		catSprite.color = c;
		unknownText.gameObject.SetActive( true );
	}

private  void ShowSubship (){
		subshipSprite.color = new Color( 1 , 1 , 1 );
	}

private  void HideSubship (){
		// The same dark tint at 150/255 alpha that UISubshipIcon uses for slots that are not
		// owned.
		subshipSprite.color = new Color( 0 , 0 , 0 , 150/255f );
	}
}
