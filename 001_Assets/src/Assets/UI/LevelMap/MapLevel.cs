/*
 * Greys out a level-map stage and shows its lock object whenever it is enabled, if the player's
 * level is below the stage's required level.
 */
using UnityEngine;
using System;

[Serializable]
public class MapLevel : MonoBehaviour {
	
		
	public int stageIndex;
	
	
	public GameObject lockObj;
	public Level levelInfo;
	
	MissionManager mm;
	
	public exSprite graphics;
	
	public exSpriteFont tLevel;
	public exSpriteFont tCoinsFactor;
	
	public void Awake(){
		mm = MissionManager.Instance();
	}
	
	public void OnEnable(){
			
		if(IsLevelUnlock()){
			graphics.color = Color.white;
			lockObj.SetActive(false);
		}else{
			graphics.color = Color.gray;
			lockObj.SetActive(true);
		}
		
	}
	
	/// <summary>
	/// Besides returning the result, this reloads levelInfo and fills both labels, so OnEnable
	/// relies on it for text. For example, requireLevel 5 with player level 5 counts as unlocked.
	/// </summary>
	public virtual bool IsLevelUnlock()
	{
		var database = Database.Instance();
		levelInfo = database.GetStage(stageIndex);
		
		var title = string.Format("LV.{0}", levelInfo.requireLevel);	
		tLevel.text = string.Format(Language.Get("LockTip","Tip"), title);
		tCoinsFactor.text = string.Format("x{0}", levelInfo.coinsFactor);
		var player_level  = Database.Instance().GetPlayerLevel();
		if(levelInfo.requireLevel <= player_level ){ 
			return true;
		}else{
			return false;
		}
	}
	
	public virtual int GetStageIndex()
	{
		return stageIndex;
	}
	
}
