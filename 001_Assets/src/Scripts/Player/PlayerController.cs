/*
 * Owns the player's ship for a run: GameStart spawns the chosen ship under myTransform, and Heal
 * and Hurt pass HP changes through the Ship and refresh the HP bar. Update follows a stage value:
 * 0 while flying, 1 while falling after Die, -1 and 2 inside GameOverCountDown, where the reborn
 * menu counts down until GameOver sets 3 and tears down the ship and cat slots. The fish and video
 * paths end in Reborn, which returns to stage 0; after an iTween move, RebornFinish restores the
 * cats, the AI and movement. A lazily found singleton gives other scripts access, and the class
 * also holds buffs and enemy-killed callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Hash = Boo.Lang.Hash;
using ICallable = Boo.Lang.ICallable;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class PlayerController : MonoBehaviour {
	/// <summary>
	/// Filled by Instance() from a scene search on first use.
	/// </summary>
	private static PlayerController instance;
	
	public float speed;
	public Transform myTransform;
	public HPbar bar;
	public exSprite fulllHpBAR;
	public Entity ent;
	public Transform target;
    private int stage;
    public AudioClip readySound;
    public Ship ship;
    public Transform cameraTarget;

    /// <summary>
    /// Seconds left on the reborn countdown; reset to countDownInterval each time the menu opens
    /// and counted down in stage 2.
    /// </summary>
    public float countDnwonToggle = 5.0f;
    public float countDownInterval;
    public CameraFade cameraFade;

    /// <summary>
    /// Revives used this run; it selects the revive name, price tier and fish cost, and Reset
    /// clears it.
    /// </summary>
    public int continueCount;
    public bool test;

    private WeaponManager wm;
    private ProfileManager pm;
    private ScoreManager sm;
    private InputManager im;
    private EnemyManager em;
    private GameManager gm;
    private CameraController cc;
    private Database data;
    private InGameUI inGameUI;
    
    public bool bossBattle;
    public bool boosting;
    public bool shielding;
    
    /// <summary>
    /// While set, stage 2 in Update stops counting down, for example during a purchase or a video.
    /// </summary>
    private bool freezeCountDown;
    public bool screenShotTaken;
    
    public CustomButton rechargeBtn;
    public int VideoPlayTimes;
    
    /// <summary>
    /// Returns the cached instance or searches the scene, so the result is null if no
    /// PlayerController exists.
    /// </summary>
    public static PlayerController Instance(){
		if(instance == null)
			instance = FindObjectOfType(typeof(PlayerController)) as PlayerController;
		return instance;
	}
	
	public void Awake(){
		wm = WeaponManager.Instance();
		pm = ProfileManager.Instance();
		sm = ScoreManager.Instance();
		im = InputManager.Instance();
		em = EnemyManager.Instance();
        gm = GameManager.Instance();
        cc = CameraController.Instance();
        data = Database.Instance();
        inGameUI = MenuSystem.Instance().inGameUI;
        
        // The buff objects come from field initializers, so they exist before this Awake runs.
        attackUpBuff.Awake();
        healBuff.Awake();
	}
	
	public void GameStart () {
        cc.FollowPlayer();

		em.alive = true;
		// The current ship entry's Key is parsed as an integer ship ID; a key that is not numeric
		// makes int.Parse throw.
		GenerateShip(int.Parse(GameManager.Instance().GetCurShip().Key as string));
	    ScoreManager.Instance().StartTimer();
        
        bossBattle = false;
	}
	
	public void Stop(){
		TweenHelper.SpeedTo(ent, 1.0f, 0.0f);
	}
	
	public void Run(){
		TweenHelper.SpeedTo(ent, 1.0f, speed);
	}
	
	public void GenerateShip(int _shipID){
        stage = 0;
        ent.alive = true;
        
        ShipData curShip = data.GetShipByID(_shipID);
        // Spawns the ship prefab at the player position, takes its Ship component, and links the
        // ship data to it.
        ship = (((GameObject)Instantiate(curShip.prefab, myTransform.position, Quaternion.identity)).GetComponent(typeof(Ship)) as Ship);
        ship.ship = curShip;
        
        // Parenting makes the ship move with myTransform as ent moves the player.
        ship.transform.parent = myTransform;
        
        ship.LevelUp();
        ship.Init();
        
        // set up ui
        bar.SetValue(ship.HP/ship.maxHP);
        
		speed = curShip.speed;
		ent.velocity.x = speed;
		ent.velocity.y = 0;
        
        cc.FollowPlayer();
	}

    /// <summary>
    /// Fisher–Yates shuffle in place: each index i swaps with a random index in [i, length), since
    /// integer Random.Range excludes its maximum.
    /// </summary>
    public void Shuffle(Array items){
        for(int i = 0; i< items.length; i++){
            var tmp = items[i];
            var r = Random.Range(i, items.length);
            items[i] = items[r];
            items[r] = tmp;
        }
    }
	
	/// <summary>
	/// The ship heals first, ScoreManager is credited with the full requested amount, and HP is
	/// then clamped to maxHP before the bar updates.
	/// </summary>
	public void Heal(float _point){
		ship.Heal(_point);
		
		ScoreManager.Instance().Healing(_point);
		
		if(ship.HP > ship.maxHP)
			ship.HP = ship.maxHP;
			
		bar.SetValue(ship.HP/ship.maxHP);
	}

	public void Hurt(float _damage, HurtType _type){
		// check if in freeze mode (timeScale = 0)
		if(Time.timeScale==0)
			return;

		// check if using boost skills
		if(boosting)
			return;

        // check if using shield skills
        if(shielding)
            return;
        
		// The score records the damage before the ship applies it.
		sm.Hurt(_damage, _type);
		
		// if damage would kill player
		if(!ship.Hurt(_damage, _type)){
            // During the gameplay tutorial, or with test set, a lethal hit does not trigger Die.
            if(!TutorialManager.Instance().InTutorial(TutorialStage.Gameplay) && !test){
                Die();
            }
		}
			
		bar.SetValue(ship.HP/ship.maxHP);
	}

	public void Update (){
        if(ship == null) return;
        
        // press D to die (for testing)
        if(DebugMgr.IsOn && Input.GetKeyDown(KeyCode.D)){
            Die();
        }
        
        attackUpBuff.Update();
        healBuff.Update();
        
		if(stage == 0){
            if(ent.alive){
                // Sin(Time.time)*20 gives a vertical speed between -20 and 20, a slow bob with a
                // period of about 6.28 s.
                ent.velocity.y = Mathf.Sin(Time.time)*20;
            }
		}else if(stage == 1){              
            // Falling: downward speed is three times the forward speed, so speed 100 gives -300.
            ent.velocity.y = -3*speed;
            
			if(!ship.explosion.alive){
				// GameOverCountDown sets stage -1 before its first yield, so this branch does not
				// start it again on the next frame.
				StartCoroutine(GameOverCountDown());
			}
		}else if(stage == 2){
            if(!freezeCountDown){
                if(countDnwonToggle <= 0){
                    GameOver();
                }else{
                    // With countDownInterval 5, GameOver fires after about 5 s of unfrozen
                    // countdown.
                    countDnwonToggle -= TimerController.realDeltaTime;
                }
            }
        }
	}
    
    public void FreezeCountDown(){
        freezeCountDown = true;
    }
    
    public void ResumeCountDown(){
        freezeCountDown = false;
    }
	
    /// <summary>
    /// Builds a JSON map of product IDs keyed by channel, requests an IAP deal for the item refill,
    /// and then pauses by setting timeScale to 0.
    /// </summary>
    public void RequestRecharge(){
        ShopIAPItem iapItem = new ShopIAPItem();
        Hash h = new Hash();
        h.Add("cm","004");
        h.Add("unicom","140403031180");
        h.Add("telcom","136473");
        h.Add("telcomAlter","137372");
        string productID = UniParseJSON.JSONHelper.JsonEncode((object)h);
        iapItem.SetProduct(new Hashtable{{"type", "iapitems"},{"productname", "补充"},{"price", "5"},{"productid", productID}});
        TransactionRecord transaction = iapItem.RequestDeal();
        
        Time.timeScale = 0;
    }

    public void RechargeItem(){
        // The player's equipped item value indexes shipSkills; the skill count is refilled to 10
        // and the skill button is shown and enabled.
        ShipSkillData curSkill = Database.Instance().shipSkills[(int)Database.Instance().player.item];
        InGameUI inGameUI = MenuSystem.Instance().inGameUI;
        
        inGameUI.skillBtn.gameObject.SetActive(true);
        
        curSkill.count = 10;
        inGameUI.skillBtn.SetCount(true, curSkill.count);
        inGameUI.skillBtn.SetEnabled(true);
        ship.skill.enabled = true;
        
        rechargeBtn.gameObject.SetActive(false);

        // Ends the pause from RequestRecharge with the enemy manager's time scale rather than with
        // 1.
        Time.timeScale = EnemyManager.Instance().GetTimeScale();
        Debug.Log("time scale " + Time.timeScale);
    }

	/// <summary>
	/// Returns the player to a pre-run state: start position, zero velocity, flags and revive count
	/// cleared.
	/// </summary>
	public void Reset(){
		shielding = false;
		boosting = false;
        continueCount = 0;
        
        ent.alive = false;
		myTransform.localPosition = new Vector3(-113,0,0);
		ent.velocity = Vector3.zero;

        screenShotTaken = false;
        
        // DestroyImmediate removes the ship at once instead of at the end of the frame.
        if(ship != null)
            DestroyImmediate(ship.gameObject);

        rechargeBtn.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Takes one screenshot until Reset clears the flag, stops enemies, kills the ship, and kills
	/// and hides every equipped cat slot.
	/// </summary>
	public void Die(){
        if(!screenShotTaken){
            StartCoroutine(Database.Instance().TakeScreenShot());
            screenShotTaken= true;
        }

		em.alive = false;
		
        ship.Die();
		ent.alive = false;
		// Stage 1 makes Update drop the ship until its explosion ends.
		stage = 1;
		
		for(int i=0; i<im.equipSlots.Length; i++){
			if(im.equipSlots[i].weaponObj != null)
				im.equipSlots[i].cat.Die();
				
			if(im.equipSlots[i].gameObject != null)
				im.equipSlots[i].gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Checks the flag before the delay, then takes the screenshot and sets the flag.
    /// </summary>
    public IEnumerator TakeScreenShot(float _delay){
        if(!Instance().screenShotTaken){
            yield return new WaitForSeconds(_delay);

            StartCoroutine(Database.Instance().TakeScreenShot());
            Instance().screenShotTaken = true;
        }
    }
    
    /// <summary>
    /// Chooses the revive label: one for 0 revives, one for 1, and one for 2 or more; a negative
    /// count gives an empty string.
    /// </summary>
    public string GetRebornName(){
        return (continueCount==0)? "原地复活" :
            (continueCount==1)? "再次复活" :
            (continueCount>1)? "终极复活" : 
            "";
    }
    
    /// <summary>
    /// The price and per-channel product IDs rise with continueCount: tier 1, tier 2, then tier 4
    /// for every later revive. Only the purchase request and a countdown freeze happen here; this
    /// method does not call Reborn.
    /// </summary>
    public void RebornWithRMB(){
        string price = null;
        string productID = null;
        string productName = null;
        
        if(continueCount==0){
            price = "1";
            
            Hash h = new Hash();
            h.Add("cm","005");
            h.Add("unicom","140403031181");
            h.Add("telcom","136474");
            h.Add("telcomAlter","137373");
            productID = UniParseJSON.JSONHelper.JsonEncode((object)h);
            
            productName = "原地复活";
        }else if(continueCount==1){
            price = "2";
            
            Hash h = new Hash();
            h.Add("cm","006");
            h.Add("unicom","140403031182");
            h.Add("telcom","136475");
            h.Add("telcomAlter","137374");
            productID = UniParseJSON.JSONHelper.JsonEncode((object)h);
            
            productName = "再次复活";
        }else if(continueCount>1){
            price = "4";
            
            Hash h = new Hash();
            h.Add("cm","007");
            h.Add("unicom","140403031183");
            h.Add("telcom","136476");
            h.Add("telcomAlter","137375");
            productID = UniParseJSON.JSONHelper.JsonEncode((object)h);
            
            productName = "终极复活";
        }
    
        ShopIAPItem iapItem = new ShopIAPItem();
    
        Hashtable h1 = new Hashtable(); 
            h1.Add("type", "iapreborn");
            h1.Add("count", continueCount);     
            h1.Add("productname", productName);
            h1.Add("price", price);
            h1.Add("productid", productID);

        iapItem.SetProduct(h1);
        TransactionRecord transaction = iapItem.RequestDeal();
    
        FreezeCountDown();
    }

    public IEnumerator GameOverCountDown(){
        MenuSystem menuSys = MenuSystem.Instance();
        
        // Stage -1 matches no branch in Update, so the player drifts with its current velocity
        // during the 0.5 s wait.
        stage = -1;
        
        GameManager.Instance().HidePauseButton();
        
        // wait... fly forward
        yield return new WaitForSeconds(0.5f);
        stage = 2;
        
        // stop ent
        ent.velocity = Vector3.zero;
		ent.velocity.y = 0;
        ent.velocity.x = 0;
        
        // check fish to revive
        int amount = 0;
        // Same cost formula as RebornWithFish: 2^continueCount capped at 32.
        amount = (int) Mathf.Pow(2, continueCount);
        amount = Mathf.Clamp(amount, 0, 32);
        
        // When the SlotCat tutorial entry equals 1, the run ends without offering a revive.
        if(Database.Instance().tutorials[(int)TutorialStage.SlotCat]==1){
            GameOver();
        }else{
            // display reborn menu
            menuSys.countDownMenu.ShowMenu();
            
            countDnwonToggle = countDownInterval;
    
            var localPos = transform.position;
            int checkPoint;
            // Parks the player at world y -2500 while the menu shows; Reborn's iTween later moves
            // it to local y 40.
            checkPoint = -2500;
            
            localPos.y = checkPoint;
            transform.position = localPos;
            
            // The back button ends the game during the countdown; GameOver and Reborn both remove
            // this handler.
            InputManager.Instance().AddBackFunction(GameOver);
        }
	}
	
	public void GameOver(){
        MenuSystem menuSys = MenuSystem.Instance();
        
        ScoreManager.Instance().StopTimer();
        InputManager.Instance().RemoveBackFunction(GameOver);

        // Stage 3 matches no branch in Update, so the countdown cannot call GameOver a second
        // time.
        stage = 3;

        menuSys.countDownMenu.HideMenu();

        // despawn player
        Destroy(ship.gameObject);

        // Destroys the ship and equipped cat slots, resets combo reinforcement, and notifies
        // GameManager and, with AI on, AIManager.
        ComboReinforcementMgr.Instance().Reset();
        
		for(int i=0; i<im.equipSlots.Length; i++)
			if(im.equipSlots[i].gameObject != null)
				Destroy(im.equipSlots[i].gameObject);

        gm.GameOver();
        
        if(im.AIOn)
            AIManager.Instance().GameOver();
	}
	
    /// <summary>
    /// A revive costs 2^continueCount fish capped at 32; with too few fish it returns with no
    /// change. Example: continueCount 2 costs 4 fish.
    /// </summary>
    public void RebornWithFish(){
        int amount = 0;
        amount = (int) Mathf.Pow(2, continueCount);
        amount = Mathf.Clamp(amount, 0, 32);
        
        if(data.player.GetFish() < amount)
             return;
            
        data.player.AddFish(-amount);
        Stats.Analytics.LogEventCount("SpendFish", amount, "Item", "Reborn");

        Reborn();
    }

    /// <summary>
    /// Freezes the countdown until the OK message is closed, which resumes it.
    /// </summary>
    public void NoVideo(){
        FreezeCountDown();
        
        MessageManager.Instance().AddOKMessage(Language.Get("Message", "Menu"), 
            Language.Get("VideoAdNoVideo", "Tip"), 
            ResumeCountDown);
    }
    
    /// <summary>
    /// The countdown freezes while the video plays; on success the player revives after the OK
    /// message, and on failure the menu shows its free button and the countdown resumes.
    /// </summary>
    public void RebornWithVideo(){
        MenuSystem menuSys = MenuSystem.Instance(); 
        
        WatchVideoManager.Instance().Play( 
            placement: Placement.reborn,
            
            startFunction: () => 
            {
                FreezeCountDown();
            },
            
            successFunction: () => MessageManager.Instance().AddOKMessage(Language.Get("Message", "Menu"), 
                Language.Get("VideoAdRebornSuccess", "Tip"),
                () =>{
                    Reborn();
                    ResumeCountDown();
                }),
            
            failedFunction: () => 
            {
                menuSys.countDownMenu.DisplayCountDownMenuWithFreeButton();
                ResumeCountDown();
            },
            
            beforeMsgBoxFunction: () => 
            {
                menuSys.countDownMenu.DisplayCountDownMenuWithFreeButton();
            }
        );
    }

	public void Reborn(){
        MenuSystem menuSys = MenuSystem.Instance();
        
        ResumeCountDown();
        
		InputManager.Instance().RemoveBackFunction(GameOver);
		
		// Incrementing here raises the next revive's fish cost and price tier.
		continueCount++;
		
		stage = 0;
		
        menuSys.countDownMenu.HideMenu();
        
        Stats.Analytics.LogEvent("GameOverContinue");
        cameraFade.Lightening(0.2f);
        
        // destroy all enemies
        if(em.GetCurGameMode() != GameMode.Story){
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            for(int i =0; i<enemies.Length; i++){
                Enemy enemy = enemies[i].GetComponent(typeof(Enemy)) as Enemy;
                if(enemy!=null && !enemy.boss)
                    enemy.HP = -1;
            }
        }
        
        ship.Reborn();
        
        bar.SetValue(ship.HP/ship.maxHP);
        
        ship.explosion.Reset();
        
        // After a 1 s delay, tweens to local y 40 over 1 s and then calls RebornFinish by name;
        // ent stays not alive until then, so Update does not bob the ship.
        iTween.MoveTo(gameObject, iTween.Hash("y", 40, "islocal", true, "time", 1.0f, 
            "delay", 1.0f, "oncompletetarget", gameObject, "oncomplete", "RebornFinish"));
	}
	
    /// <summary>
    /// Restores play after the revive tween: the ship and enemies become alive, equipped cats are
    /// shown again, and EnemyMud objects are killed.
    /// </summary>
    public void RebornFinish(){
        GameManager.Instance().ShowPauseButton();
        
        ent.alive = true;
    	em.alive = true;
        
        // run AI
        if(im.AIOn)
            AIManager.Instance().UpdateWeapons(0.5f);
        
        // show cat
        for(int i=0; i<im.equipSlots.Length; i++)
            if(im.equipSlots[i].gameObject != null)
                im.equipSlots[i].gameObject.SetActive(true);
        
        // remove mud that covers on the monitor
        EnemyMud[] mudEnemys = (EnemyMud[])FindObjectsOfType(typeof(EnemyMud));
        for(int i=0; i< mudEnemys.Length; i++)            
            mudEnemys[i].Die();
        
        // run the plane
        if(!bossBattle)
            Run();

        ent.velocity.y = 0;
        
        ScoreManager.Instance().ResumeTimer();
        
        MissionManager.Instance().ReportGameoverContinue();
        
        ship.RebornFinish();
    }
    
    /// <summary>
    /// Callbacks are called with no arguments by ReactEnemyKilled; nulls are rejected on register,
    /// duplicates are kept, and Remove drops one matching entry.
    /// </summary>
    public List<ICallable> EnemyKilledFuncs = new List<ICallable>();
    
    public void ReactEnemyKilled(){
        for(int i=0; i<EnemyKilledFuncs.Count; i++){
            EnemyKilledFuncs[i].Call(new object[0]);   
        }    
    }

    public void RegisterEnemyKilled(ICallable _func){
        if( _func != null)
            EnemyKilledFuncs.Add(_func);
    }
    
    public void UnregisterEnemyKilled(ICallable _func){
        EnemyKilledFuncs.Remove(_func); 
    }
    
    /// <summary>
    /// Awake wakes both buffs and Update advances them every frame once a ship exists.
    /// </summary>
    public PlayerBuff attackUpBuff = new AttackUpBuff();
    public PlayerBuff healBuff = new HealBuff();
    
    public void AttackUpBuffOn(){
        attackUpBuff.BuffOn();
    }
    
    public void HealBuffOn(){
        healBuff.BuffOn();
    }
    
    public float damageFactor = 1f;
}
