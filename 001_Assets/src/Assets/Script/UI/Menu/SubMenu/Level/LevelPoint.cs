/*
 * Holds one level-select marker's button, sprites, stars, number label and path dots. Reset fills
 * the sprite and button from components on the same object.
 */
using UnityEngine;

[System.Serializable]
public class LevelPoint : MonoBehaviour
{
	public CustomButton btn 	= null;
	public exSprite point 	= null;
    public exSprite[] stars;
	public bool isBoss = false;
	public exSpriteFont levelNum = null;
	public exSprite levelSprite = null;
	public exSprite[] linePoint;
	public virtual void Reset ()
	{
		point = GetComponent(typeof(exSprite)) as exSprite;
		btn = GetComponent(typeof(CustomButton)) as CustomButton;
	}
}
