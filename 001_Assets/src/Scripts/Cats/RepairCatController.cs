/*
 * Drives a repair cat that heals the player's ship every frame while its HP is below max. Awake
 * hooks LevelUp, SetTarget, PowerUp and PowerDown into the CatController's callbacks, and
 * RepairCatAnimation forwards Ready, SelectTool and PlaySound here. SelectTool rolls against luck
 * to choose the little or huge repair, which sets the tool sprite scale and the heal multiplier
 * that Update applies. LevelUp refreshes healRate and luck from the cat level and switches the
 * cloth and tool frames.
 */
using UnityEngine;

[System.Serializable]
public class RepairCatController : WeaponController {
	private PlayerController player;
	
	/// <summary>
	/// Heal per second before the repair-type multiplier; LevelUp replaces it with WeaponManager's
	/// value for the cat level.
	/// </summary>
	private float healRate = 50f;
	public CatController cat;

	private float toggle;
	
	/// <summary>
	/// PowerUp sets this to 1.25 and PowerDown sets it back to 1; every heal in Update is
	/// multiplied by it.
	/// </summary>
	private float healRateFactor = 1;
    public ParticleEmitter ps;

    public Animator anim;
    
	public int repairType;//0, little; 1,huge
	
	public AudioClip repairClip;
	public exSpriteAnimation repairTool;
	
	/// <summary>
	/// Update heals nothing until Ready has set this.
	/// </summary>
	private bool ready;
	/// <summary>
	/// Compared against Random.value in SelectTool; LevelUp sets it through GetLuck.
	/// </summary>
	private float luck;
	
	public exSpriteAnimation clothAnimation;
    
    public ParticleSystem spark;
    public AudioClip takeWrenchClip;
	
	public void Awake(){
		cat = this.GetComponent(typeof(CatController)) as CatController;
		player = PlayerController.Instance();
		
		if(cat!=null){
			cat.levelUpFunc = LevelUp;
			cat.setTargetFunc = SetTarget;
            cat.powerUpFunc = PowerUp;
            cat.powerDownFunc = PowerDown;
        
            // Preview cats start at level 1, so rates and sprite frames are set without a real
            // level-up.
            if(cat.isCatPreview)
				SetLevel(1);
        }
            
        ps.emit = false;
	}
	
	public void Start(){
        anim.Play("CAT14_ready");
    }
	
	public void SetTarget(){
	}
	
	public void SetLevel(int _level){
		cat.level=_level;
		LevelUp();
	}
	
	public void SelectTool(){
		exSprite toolSprite = repairTool.GetComponent(typeof(exSprite)) as exSprite;
        
        // Random.value lies in 0..1, so with luck 0.65 about 65% of selections give the huge
        // repair.
        if(Random.value < luck){
            if(cat!=null && !cat.isCatPreview){
                AudioManager.Instance().PlaySFX(takeWrenchClip);
            }
            
            // Huge repair: Update uses a 1.5 heal multiplier and animation speed 1.5, and the tool
            // is drawn at double scale.
            repairType = 1;
            
            Vector2 scale = toolSprite.scale;
            scale.x = 2;
			scale.y = 2;
            toolSprite.scale = scale;
            
            spark.Play();
        }else{
            // Little repair: Update uses a 0.6 multiplier and animation speed 0.6, and the tool
            // keeps normal scale.
            repairType = 0;
            
            Vector2 scale = toolSprite.scale;
            scale.x = 1;
			scale.y = 1;
            toolSprite.scale = scale;
        }
	}

    public void Ready(){
        ready = true;
    }

	public void PlaySound(){
        AudioManager am = AudioManager.Instance();
		
		if(repairClip!=null && !cat.isCatPreview)
			am.PlaySFX(repairClip);
	}

	
	public void Update () {
		// Preview cats only loop the repair animation and never touch the player's HP.
		if(cat.isCatPreview){
            anim.Play("CAT14_repair"); 
			return;
		}
		
		Debug.Log(ready);
		
		if(ready){
		    Debug.Log(player.ship.HP < player.ship.maxHP);
            if(player.ship.HP >= player.ship.maxHP){
                anim.Play("CAT14_idle");
                ps.emit = false;
            }else{
                Debug.Log(repairType);
                
                anim.Play("CAT14_repair"); 
                if(repairType == 0){
                    anim.speed = 0.6f;
                    // Example: healRate 50, deltaTime 0.02 and factor 1 give 0.6*50*0.02 = 0.6 HP
                    // this frame.
                    player.Heal(0.6f*healRate * TimerController.deltaTime * healRateFactor);
                    Debug.Log(0.6f*healRate * TimerController.deltaTime * healRateFactor);
                }else if(repairType == 1){
                    anim.speed = 1.5f;
                    // Example: healRate 50, deltaTime 0.02 and PowerUp factor 1.25 give
                    // 1.5*50*0.02*1.25 = 1.875 HP this frame.
                    player.Heal(1.5f*healRate * TimerController.deltaTime * healRateFactor);
                    Debug.Log(1.5f*healRate * TimerController.deltaTime * healRateFactor);
                }
                
                ps.emit = true;
            }
		}
	}
	
	public void LevelUp(){
		healRate = GetHPS(cat.level);
		luck = GetLuck(cat.level);
		
		// Levels up to 2 use frame 0, levels 3 to 5 use frame 1, and level 6 and above use frame
		// 2.
		if(cat.level<=2){
			clothAnimation.SetFrame("RepairCatCloth", 0);
			repairTool.SetFrame("RepairCatTool", 0);
		}else if(cat.level<6){
			clothAnimation.SetFrame("RepairCatCloth", 1);
			repairTool.SetFrame("RepairCatTool", 1);
		}else{
			clothAnimation.SetFrame("RepairCatCloth", 2);
			repairTool.SetFrame("RepairCatTool", 2);
		}
    }
	
	/// <summary>
	/// The heal rate comes from WeaponManager's per-level cat DPS table under the RepairCat type.
	/// </summary>
	public float GetHPS(int _level){
		WeaponManager wm = WeaponManager.Instance();
		
		return wm.GetCatDps(WeaponType.RepairCat, _level);
    }
	
	public float GetLuck(int _level){
		// Thresholds are read from cat.level and differ from LevelUp's frame thresholds: level 6
		// still returns 0.65, and 0.80 starts at level 7.
		if(cat.level<=2)
			return 0.50f;
		else if(cat.level<7)
			return 0.65f;
		else
			return 0.80f;
    }
	
    public void PowerUp(){
    	this.healRateFactor = 1.25f;
    }
    
    public void PowerDown(){
    	this.healRateFactor = 1;
    }
}
