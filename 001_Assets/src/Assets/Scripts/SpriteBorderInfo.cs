using UnityEngine;

// A button border look (ex2D GUI border and its atlas element) that the menus put on an exSpriteBorder:
// Database.blueBorder, grayBorder, purpleBorder, orangeBorder.
[System.Serializable]
public class SpriteBorderInfo
{
	public exGUIBorder guiBorder;
	public exAtlas atlas;
	public int index;

	public SpriteBorderInfo()
	{
	}

	public SpriteBorderInfo(string _name, int _index)
	{
		guiBorder = new exGUIBorder();
		guiBorder.name = _name;
		atlas = new exAtlas();
		atlas.name = "UI";
		index = _index;
	}
}
