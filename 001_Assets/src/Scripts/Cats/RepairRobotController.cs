/*
 * Drives a repair robot that heals the player's ship at healRate per second whenever HP is below
 * max, switching between a repair object and an idle object and turning the particle emitter on or
 * off to match. Awake wires LevelUp, SetTarget, PowerUp and PowerDown into the CatController's
 * callbacks. LevelUp takes healRate from WeaponManager and picks hand frames by level. A preview
 * cat shows the repair state without healing. While it is repairing, a timer plays the repair
 * sound about every 0.33 seconds.
 */
using UnityEngine;

[System.Serializable]
public class RepairRobotController : WeaponController {
	private PlayerController player;
	
	/// <summary>
	/// Overwritten by LevelUp with WeaponManager's value whenever a level is applied.
	/// </summary>
	public float healRate = 50f;
	public CatController cat;

    public GameObject repairObj;
    public GameObject idleObj;

	/// <summary>
	/// Time accumulated since the last repair sound; the remainder carries over between sounds.
	/// </summary>
	private float toggle;
	
	private float healRateFactor = 1;
	
	public ParticleEmitter ps;
    
    public exSpriteAnimation idleRepairHand;
    public exSpriteAnimation actionRepairHand;

    public AudioClip repairClip;

	
	public void Awake () {
		player = PlayerController.Instance();
		
		// cat has to be assigned beforehand, because Awake does not look it up.
		if(cat!=null){
			cat.levelUpFunc = LevelUp;
			cat.setTargetFunc = SetTarget;
			cat.powerUpFunc = PowerUp;
            cat.powerDownFunc = PowerDown;
        
            if(cat.isCatPreview)
				SetLevel(1);
        }
        
        // Starts idle: repair visuals hidden, idle visuals shown, particles off.
        repairObj.SetActive(false);
        idleObj.SetActive(true);
            
        ps.emit = false;
	}

		
	public void Start() {}
	
	public void SetTarget(){
	}
	
	public void SetLevel(int _level){
		cat.level=_level;
		LevelUp();
	}

	public void Update () {
		if(cat.isCatPreview){
			// The activeInHierarchy check makes the switch happen once instead of every frame.
			if(!repairObj.activeInHierarchy){
				repairObj.SetActive(true);
				idleObj.SetActive(false);
				ps.emit = true;
			}
			return;
		}
		
		if(player.ship.HP < player.ship.maxHP){
			// Example: healRate 50, deltaTime 0.02 and PowerUp factor 1.10 heal 1.1 HP this frame.
			player.Heal(healRate * TimerController.deltaTime*healRateFactor);
            
            if(!repairObj.activeInHierarchy){
                repairObj.SetActive(true);
                idleObj.SetActive(false);
                ps.emit = true;
            }
            
            toggle += TimerController.deltaTime;
            
            // Subtracting rather than zeroing keeps leftover time; for example, 0.35 becomes 0.02,
            // so the sound cadence stays close to 0.33 s.
            if(toggle>0.33f){
                toggle-=0.33f;
                
                AudioManager am = AudioManager.Instance();
		
            	if(cat!=null && !cat.isCatPreview && !cat.isCatPreview)
    				am.PlaySFX(repairClip);
            }
		}else{
            if(!idleObj.activeInHierarchy){
                repairObj.SetActive(false);
                idleObj.SetActive(true);
                ps.emit = false;
            }
        }
	}
	
	public void LevelUp(){
		healRate = GetHPS(cat.level);
        
        // Levels up to 2 use frame 0, levels 3 to 5 use frame 1, and level 6 and above use frame
        // 2.
        if(cat.level<=2){
            idleRepairHand.SetFrame("Repair_Hand", 0);
            actionRepairHand.SetFrame("Repair_Hand", 0);
        }else if(cat.level<6){
            idleRepairHand.SetFrame("Repair_Hand", 1);
            actionRepairHand.SetFrame("Repair_Hand", 1);
        }else if(cat.level>=6){
            idleRepairHand.SetFrame("Repair_Hand", 2);
            actionRepairHand.SetFrame("Repair_Hand", 2);
        }
    }
	
	public float GetHPS(int _level){
		WeaponManager wm = WeaponManager.Instance();
		
		return wm.GetCatDps(WeaponType.RepairRobot, _level);
    }
    
    public void RankUp(){
        
    }
    
    /// <summary>
    /// The robot's power-up adds 10% to healing, against 25% for the repair cat.
    /// </summary>
    public void PowerUp(){
    	this.healRateFactor = 1.10f;
    }
    
    public void PowerDown(){
    	this.healRateFactor = 1;
    }
}
