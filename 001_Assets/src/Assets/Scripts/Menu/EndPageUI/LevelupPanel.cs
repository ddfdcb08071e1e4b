using System;
using UnityEngine;

/// <summary>
/// Tells the player the new level reached.
/// </summary>
[Serializable]
public class LevelupPanel : BasePanel
{
	public exSpriteFont textLevel;

	public override void ShowMenu()
	{
		base.ShowMenu();
		textLevel.text = string.Format("{0}{1}", Language.Get("Level", "Menu"), Database.Instance().GetPlayerLevel());
		AudioManager am = AudioManager.Instance();
		am.PlaySFX(am.rankUp);
	}
}
