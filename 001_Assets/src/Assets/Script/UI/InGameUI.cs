/*
 * Drives the in-battle HUD: each frame it refreshes buff timers, the fire and item-skill buttons,
 * and the armor bar from the player's ship. Awake fixes the buff order (attack-up, then heal), and
 * buffIndicators, buffTimers and buffButtons are read by that same index, so their entries must
 * follow that order. OnGameStart wires the skill and speed buttons for the current game mode. The
 * speed button cycles Time.timeScale through 1, 1.5 and 2 using a string state. Dropped chests
 * spawn a prefab at the enemy and update a count label.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InGameUI : MonoBehaviour
{
	public exSpriteFont chestNumText;
	public GameObject chestPrefab;
	
	// ==============================
	// armor
	
	public HPbar armorBar;
	public GameObject armorBarGameObject;
	
	// ==============================
	// buff
	
	public GameObject[] buffIndicators;
	public exSpriteFont[] buffTimers;
	public CustomButton[] buffButtons;
	public GameObject buffInfo;
	public exSpriteFont buffInfoText;
	
	// ==============================
	// skill
	
	public SkillButton fireBtn;
	public SkillButton skillBtn;
	
	public CustomButton speedBtn;
	public CustomButton speedLockedBtn;
	public GameObject speedNormalIcon;
	public GameObject speedUpIcon;
	public GameObject speedMaxIcon;
	public exSpriteFont speedText;
	// ==============================
	// chest
	
	private GameObject chestGameObject;
	
	// ==============================
	// weapon
	public WeaponSlot[] weaponSlots;
	
	// ==============================
	private List<PlayerBuff> playerBuffs = new List<PlayerBuff>();
	private float buffInfoTimer = 0;
    /// <summary>
    /// Once buffInfo is visible, buffInfoTimer counts up and the panel hides after this many
    /// seconds.
    /// </summary>
    private float buffInfoInterval = 3; // last 3 seconds
	
	//speed up
	private string speedUpState = "Normal";
	
	EnemyManager em;
    PlayerController player ;

    public virtual void Awake()
    {
        em = EnemyManager.Instance();
        player = PlayerController.Instance();
        
        // The list order set here is the index used for all three buff arrays.
        playerBuffs.Add(player.attackUpBuff);
        playerBuffs.Add(player.healBuff);
    }

    public virtual void Start () {
		chestNumText.gameObject.SetActive(false);

		// Loops over the buff count, so each buff array needs at least that many entries.
		for (int i = 0; i < playerBuffs.Count; i++)
		{
			//============
			// skill btn
			
			buffIndicators[i].SetActive(false);
			buffButtons[i].releaseFunc = null;
		}
		
		buffInfo.SetActive(false);
	}
	
	public virtual void Update () {
        UpdatePlayerBuff();
        UpdateSkillButton();
        UpdateArmor();
	}
	
	public virtual void OnGameStart () {
		
		chestNumText.gameObject.SetActive(false);
		
		InitSkillButton();
		
		if (EnemyManager.Instance().GetCurGameMode() == GameMode.Story){
			speedUpState = "Normal";
			// Resets the button display to x1 before the button is wired.
			UpdateSpeedBtn();
			speedBtn.releaseFunc = TimeScaleToggle;
			speedLockedBtn.releaseFunc = delegate(){
				MenuSystem.Instance().ShowFloatingWindow(Language.Get("ThreeStarMissionUnlock","Tip"), speedLockedBtn.transform, new Vector3(0, -100, 0));
			};
			
			// The speed button unlocks only when all three missions of the current level are
			// complete. Otherwise a locked button shows the unlock tip.
			if(EnemyManager.Instance().GetCurLevel().GetMissionCompleteNum()==3){
				speedBtn.gameObject.SetActive(true);
				speedLockedBtn.gameObject.SetActive(false);
			}
			else{
				speedBtn.gameObject.SetActive(false);
				speedLockedBtn.gameObject.SetActive(true);
			}
		}else{
			speedBtn.gameObject.SetActive(false);
		}
	}
	
	public virtual void OnGameOver(){
		for (int i = 0; i < playerBuffs.Count; i++)
		{
			//============
			// skill btn
			
			buffIndicators[i].SetActive(false);
			buffButtons[i].releaseFunc = null;
		}
		
		buffInfo.SetActive(false);
	}
	
	public virtual void PlayerBuffOn(PlayerBuff _buff) {
		
		int i = 0;
		
		// If _buff is not in the list, i ends equal to playerBuffs.Count and that slot of the
		// arrays is used.
		for (i = 0; i < playerBuffs.Count; i++)
		if (playerBuffs[i] == _buff)
			break;
		
		
		buffIndicators[i].SetActive(true);
		// The delegate captures i, and i does not change after the loop, so it keeps pointing at
		// this buff's entry.
		buffButtons[i].releaseFunc = delegate() {
			MenuSystem.Instance().ShowFloatingWindow(Language.Get(playerBuffs[i].Instruction(),"Menu"), buffButtons[i].transform, new Vector3(100, -175, 0));
		};
	}
	
	public virtual void PlayerBuffOff(PlayerBuff _buff) {
		
		int i = 0;
		
		for (i = 0; i < playerBuffs.Count; i++)
		if (playerBuffs[i] == _buff)
		{
			buffButtons[i].releaseFunc = null;
			buffIndicators[i].SetActive(false);
		}
	}
	
	public virtual void UpdatePlayerBuff() {
		
		int i;
		
		if (buffInfo.activeInHierarchy) {
            if (buffInfoTimer < buffInfoInterval)
				buffInfoTimer += TimerController.deltaTime;
			else
				buffInfo.SetActive(false);
		}
		
		for (i = 0; i < playerBuffs.Count; i++) {
			
			// Null or inactive buffs keep whatever text their timer last showed.
			if (playerBuffs[i] == null || !playerBuffs[i].IsOn())
				continue;
			
			float timeLeft = playerBuffs[i].TimeLeft();
			int min = Mathf.FloorToInt(timeLeft / 60);
			// Pads seconds to two digits. For example, 125.7 seconds gives min 2 and sec 5, shown
			// as "2:05".
			int sec = Mathf.FloorToInt(timeLeft % 60);
			
			string secStr;
			
			if (sec < 10)
				secStr = "0" + sec.ToString();
			else
				secStr = sec.ToString();
						
			buffTimers[i].text = string.Format("{0}:{1}", min.ToString(), secStr);
		}
	}
	
    public virtual void OnChestAdd(Transform _enemyTransform){
		// A chest still on screen is removed first, and the count label is updated for it.
		if(chestGameObject != null){
			GameObject.Destroy(chestGameObject);
			SetChestNum();
		}
		
		Vector3 pos = _enemyTransform.position;
		// Moves the chest 100 units toward negative z from the enemy's position.
		pos.z -= 100;
		
		chestGameObject = (GameObject)GameObject.Instantiate(chestPrefab,pos,Quaternion.identity);
		
		if(chestGameObject == null) return;
		
		DropChestAnimHandler chestAnimHandler = chestGameObject.GetComponent(typeof(DropChestAnimHandler)) as DropChestAnimHandler;
		
		if(chestAnimHandler == null) return;
		
		// The drop animation is given the count label's transform.
		chestAnimHandler.SetTextTransform(chestNumText.transform);
	}
	
	public virtual void TimeScaleToggle(){
		// Cycles Normal to 1.5 to 2 and back to Normal. An unknown state changes nothing except
		// the icon refresh.
		switch(speedUpState){
			case "Normal":
				speedUpState = "1.5";
				Time.timeScale = 1.5f;
			break;
			case "1.5":
				speedUpState = "2";
				Time.timeScale = 2;
			break;
			case "2":
				speedUpState = "Normal";
				Time.timeScale = 1;
			break;
		}
		
		UpdateSpeedBtn();
	}
	private void UpdateSpeedBtn(){
		switch(speedUpState){
			case "Normal":
				speedNormalIcon.SetActive(true);
				speedUpIcon.SetActive(false);
				speedMaxIcon.SetActive(false);
				speedText.text = "x1";
			break;
			case "1.5":
				speedNormalIcon.SetActive(false);
				speedUpIcon.SetActive(true);
				speedMaxIcon.SetActive(false);
				speedText.text = "x1.5";
			break;
			case "2":
				speedNormalIcon.SetActive(false);
				speedUpIcon.SetActive(false);
				speedMaxIcon.SetActive(true);
				speedText.text = "x2";
			break;
		}
	}
	private void UpdateArmor(){
		float amorRelativeValue = player.ship.armor.Get() / player.ship.armor.GetMax();
		SetArmorValue(amorRelativeValue);
	}
	private void SetArmorValue(float _value){
		// Clamping to 0..1 keeps the bar in range. Any value of zero or less hides the bar.
		_value = Mathf.Clamp(_value,0,1);
		
		if(_value > 0){
			armorBarGameObject.SetActive(true);
			armorBar.SetValue(_value);
		}else{
			armorBarGameObject.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Also removes the current chest. A count of zero hides the label; otherwise it punches the
	/// label's scale and shows, for example, "x3".
	/// </summary>
	private void SetChestNum(){
		int chestCount = ChestManager.Instance().GetLength();

		if(chestGameObject != null)
			GameObject.Destroy(chestGameObject);
		
		if(chestCount == 0){
			chestNumText.gameObject.SetActive(false);
		}else{
			iTween.PunchScale(chestNumText.gameObject,new Vector3(1.1f,1.1f,1.0f),1);
			chestNumText.gameObject.SetActive(true);
			chestNumText.text = "x" + chestCount;
		}
	}
	
	//============================================
	//============================================
	//============================================
	
	private void InitSkillButton(){
		fireBtn.releaseFunc = player.ship.FireWeapon;
		fireBtn.SetIcon( player.ship.fire.icon );
		
		// The skill button stays hidden during the Gameplay tutorial stage and in story mode, and
		// otherwise appears only when an item skill is equipped.
		if(TutorialManager.Instance().InTutorial(TutorialStage.Gameplay)){
			skillBtn.gameObject.SetActive(false);
			return;
		}
		
		if(EnemyManager.Instance().GetCurGameMode() == GameMode.Story){
			skillBtn.gameObject.SetActive(false);
			return;
		}
		
		ShipSkillType itemType = Database.Instance().player.item;
		
		if(itemType != ShipSkillType.None){
			skillBtn.gameObject.SetActive(true);
			skillBtn.releaseFunc = player.ship.FireSkill;
			skillBtn.SetIcon( player.ship.skill.icon );
		}else{
			skillBtn.gameObject.SetActive(false);
		}
	}
	
	private void UpdateSkillButton(){
		ShipSkill fireSkill = player.ship.fire;
		ShipSkill itemSkill = null;
		
		//========
		// Fire
		
		if(fireSkill != null){
			if(fireSkill.Ready){
				// The alive flag works as the edge check, so the ready sound plays once when the
				// skill becomes ready and not every frame.
				if(!fireBtn.alive){
					AudioManager.Instance().PlaySFX(PlayerController.Instance().readySound);
					fireBtn.SetEnabled(true);
				}
				
				fireBtn.SetCount(false,0);
				fireBtn.SetCoolDown(false,0);
			}else{
				if(fireBtn.alive) fireBtn.SetEnabled(false);
				
				fireBtn.SetCoolDown(true,fireSkill.GetCDRate());
			}
		}
		
		//========
		// Skill
		
		Database d = Database.Instance();
		
		ShipSkillType itemType = d.player.item;
		
		// With no item equipped, or none of that item left, the skill button is disabled and
		// hidden on every frame.
		if(itemType == ShipSkillType.None || d.shipSkills[(int)itemType].count == 0){
			skillBtn.SetEnabled(false);
			skillBtn.SetCoolDown(false,0);
			skillBtn.gameObject.SetActive(false);
			
			return;
		}
		
		itemSkill = player.ship.skill;
		
		if(itemSkill != null){
			if(itemSkill.Ready){
				// Shows the remaining number of uses for the equipped item.
				skillBtn.SetCount(true,d.shipSkills[(int)itemType].count);
				
				if(!skillBtn.alive){
					AudioManager.Instance().PlaySFX(PlayerController.Instance().readySound);
					skillBtn.SetEnabled(true);
				}
				
				skillBtn.SetCoolDown(false,0);
			}else{
				if(skillBtn.alive) skillBtn.SetEnabled(false);
				
				skillBtn.SetCoolDown(true,itemSkill.GetCDRate());
			}
		}
	}
}
