/*
 * Maps fixed sprite names to slots in the inspector-filled sprites array and copies the chosen
 * sprite's atlas and index onto another sprite. The switch hard-codes the slots, so the array
 * order must match it. For example, "UI_Coin" reads slot 10, and "UI_Heart" needs at least 14
 * entries. Unknown names log an error and return null, and SetSprite then leaves the target
 * unchanged.
 */
using UnityEngine;

[System.Serializable]
public class MenuSpriteManager : MonoBehaviour
{
	[System.NonSerialized]
	private static MenuSpriteManager instance;
	
	public exSprite[] sprites;
	
	public static MenuSpriteManager Instance(){
		if(instance == null){
			instance = FindObjectOfType(typeof(MenuSpriteManager)) as MenuSpriteManager;
		}
		return instance;
	}
	
	public virtual exSprite GetSprite(string _sprite)
	{
		switch(_sprite)
		{
		case "Level_Point_1":
			return sprites[0];
		case "Level_Point_2":
			return sprites[1];
		case "Level_Point_3":
			return sprites[2];
		case "Level_Point_4":
			return sprites[3];
		case "Level_Star_1":
			return sprites[4];
		case "Level_Star_2":
			return sprites[5];
		case "Level_EndlessPoint_1":
			return sprites[6];
		case "Level_EndlessPoint_2":
			return sprites[7];
		case "Level_Star_3":
			return sprites[8];
		case "Level_Star_4":
			return sprites[9];
		case "UI_Coin":
			return sprites[10];
		case "UI_Fish":
			return sprites[11];
		case "UI_Exp":
			return sprites[12];
		case "UI_Heart":
			return sprites[13];
		default:
			DebugMgr.LogError("sprtMgr no Sprite");
			return null;
		}
	}
	
	public virtual void SetSprite(exSprite _sprite, string _newSpriteName){
		exSprite sprite = null;
		sprite = GetSprite(_newSpriteName);
		if(sprite != null)
		_sprite.SetSprite(sprite.atlas, sprite.index, true);
	}
}
