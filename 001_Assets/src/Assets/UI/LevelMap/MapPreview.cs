/*
 * Shows the stage currently selected in Database on the ready screen: its name, coin and
 * experience bonuses and a preview picture. UpdatePreview rereads everything each call. It runs at
 * Start, when the language changes, and when a map button selects a stage.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class MapPreview : MonoBehaviour {
	public exSpriteFont tName;
	public exSpriteFont tCoins;
	public exSpriteFont tExp;

	public exSprite preview;

	// Use this for initialization
	public virtual void Start () 
	{
		UpdatePreview();
	}

	public virtual void UpdatePreview()
	{
		var db = Database.Instance();
		var curIndex = db.GetCurStageIndex();
		var level = db.GetStage(curIndex);
		
		var title = string.Format("LV.{0}", level.requireLevel);				
		float cPer = level.coinsFactor - 1;
		float ePer = level.expFactor - 1;
		tCoins.text = string.Format(Language.Get("CoinsFactor", "Tip"), cPer.ToString("P0"));
		tExp.text = string.Format(Language.Get("ExpFactor", "Tip"), ePer.ToString("P0"));
		tName.text = Language.Get(string.Format("Level{0}_Name", curIndex), "Level");
		
		var index = curIndex;
		// Indexes past the preview array use the last image, e.g. stage 7 with 5 previews shows
		// index 4; negative indexes use 0.
		index = Mathf.Clamp(index, 0, EnemyManager.Instance().levelPreview.Length - 1);
		var sprite = EnemyManager.Instance().levelPreview[index];
		preview.SetSprite(sprite.atlas, sprite.index, true);
	}
	
	public virtual void ChangedLanguage(LanguageCode _code)
	{
		UpdatePreview();
	}
}
