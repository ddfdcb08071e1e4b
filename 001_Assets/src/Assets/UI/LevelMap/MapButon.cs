/*
 * One stage's button on the level map, identified by stageIndex. Each time it is enabled, it fills
 * its texts from the Database stage record, from per-stage PlayerPrefs keys and from localized
 * Language strings. Its lock state comes from IsLevelUnlock, which is true when the stage's
 * StageAvailable flag is 1 or the player's level meets requireLevel. A release on the button runs
 * Select. When the stage is unlocked, Select makes it the current stage, saves, refreshes the
 * ready menu's map preview and hides the map panel. Otherwise it plays an error sound and shakes
 * the requirement text. RequestUnlock builds a purchase request for the stage instead.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UniParseJSON;

[Serializable]
public class MapButon : MonoBehaviour {
	
	public int stageIndex;
	
	
	public GameObject lockObj;
	
	CustomButton btn;
	
	public MapPanel mapPanel;
	
	public exSpriteFont tRequireLevel;
	public exSpriteFont tName;
	public exSpriteFont tCoins;
	public exSpriteFont tExp;
	public GameObject selectObj;
	
	public exSpriteFont tMaxDistance;
	
	public GameObject sNew;
	
	public CustomButton unlockBtn;
	
	public void Awake(){
		// Cached in Awake so Start, which Unity runs later, can hook Select onto the button's
		// release.
		btn = (CustomButton)GetComponent(typeof(CustomButton));
	}
	
	public void Start(){
		btn.releaseFunc = this.Select;
	}
	
	public virtual void RequestUnlock(){
		ShopIAPItem item = new ShopIAPItem();
		Hash productID = new Hash();
		productID.Add("cm","CM_PRODUCT_ID");
		productID.Add("unicom","UNICOM_PRODUCT_ID");
		productID.Add("telcom","TELCOM_PRODUCT_ID");
		productID.Add("telcomAlter","TELCOM_ALTER_PRODUCT_ID");
		// The carrier ID table is JSON-encoded into one string, so it travels as a single
		// "productid" value in the product hash.
		string productIDJson = JSONHelper.JsonEncode(productID);
		
		// The "level" entry carries stageIndex, which ties the deal to this stage.
		item.SetProduct(new Hash{
			{"type","iapunlocklevel"},
			{"level",stageIndex},
			{"productname","解锁"},
			{"price","6"},
			{"productid",productIDJson},
		});
		item.RequestDeal();
	}
	
	public virtual void OnEnable(){
		var database = Database.Instance();
		var curLevel = database.GetStage(stageIndex);
				
		if(IsLevelUnlock()){
			lockObj.SetActive(false);
		}else{
			lockObj.SetActive(true);
			// The localized "Level" word is joined directly to the number, e.g. requireLevel 10
			// gives that word followed by "10", and the result fills the LockTip format.
			var title = string.Format("{0}{1}", Language.Get("Level","Menu"), curLevel.requireLevel);			
			tRequireLevel.text = string.Format(Language.Get("LockTip","Tip"), title);
		}
		
		// Stored per stage, e.g. key "LevelMaxDistance2" for stage 2, and defaults to 0 for a
		// stage never played; the clamp keeps the shown value between 0 and 9999999.
		var maxDistance = PlayerPrefs.GetFloat("LevelMaxDistance" + stageIndex, 0);
		maxDistance = Mathf.Clamp(maxDistance, 0, 9999999);
		tMaxDistance.text = string.Format("{0}km", maxDistance);
		
		// Factors are multipliers: coinsFactor 1.25 gives 0.25, which "P0" formats as a whole
		// percentage, 25%.
		float cPer = curLevel.coinsFactor - 1;
		float ePer = curLevel.expFactor - 1;
		tCoins.text = string.Format(Language.Get("CoinsFactor", "Tip"), cPer.ToString("P0"));
		tExp.text = string.Format(Language.Get("ExpFactor", "Tip"), ePer.ToString("P0"));
		tName.text = Language.Get(string.Format("Level{0}_Name", stageIndex), "Level");
		
		// Marks the stage that Database currently has selected.
		if(database.GetCurStageIndex() == stageIndex)
			selectObj.SetActive(true);
		else
			selectObj.SetActive(false);
		
		// Only value 1 shows the new badge; a missing key reads as 0 and hides it.
		var state = PlayerPrefs.GetInt("StageState"+stageIndex, 0);
		if(state == 1)
			sNew.SetActive(true);
		else
			sNew.SetActive(false);
	}
		
	public virtual bool IsLevelUnlock()
	{
		var database = Database.Instance();
		var curLevel = database.GetStage(stageIndex);
		var isAvailable = PlayerPrefs.GetInt( "StageAvailable"+ stageIndex, 0);
		var player_level  = Database.Instance().GetPlayerLevel();
		
		// A flag of 1 opens the stage whatever the player's level is.
		if(isAvailable == 1){
			unlockBtn.gameObject.SetActive(false);
			return true;
			
		}else{
			// Level rule, e.g. requireLevel 5 with player level 5 unlocks, and player level 4
			// stays locked.
			if(curLevel.requireLevel <= player_level){
				unlockBtn.gameObject.SetActive(false);
				return true;
				
			}else{
				unlockBtn.gameObject.SetActive(false);
				return false;
				
			}
		}		
	}
	
	public virtual void Select()
	{
		var control = EnemyManager.Instance();
		var am = AudioManager.Instance();
		if(IsLevelUnlock()){
			// Set and saved before the preview refresh, because UpdatePreview reads the current
			// stage index back from Database.
			Database.Instance().SetCurStage(stageIndex);
			Database.Instance().Save();
			MenuSystem.Instance().readyMenu.mapPreview.UpdatePreview();
			mapPanel.HideMenu();
		}else{
			am.PlaySound(am.errorClip);
			// A locked stage shakes its requirement text for 1 s at 1.1 times scale to draw the
			// eye to the tip.
			iTween.PunchScale(tRequireLevel.gameObject, new Vector3(1.1f, 1.1f, 1), 1);
		}
	}
}
