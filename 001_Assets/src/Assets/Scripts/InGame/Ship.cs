/*
 * Player ship state: HP, the main weapon and optional skill, damage particle effects and the
 * helper subships. Awake caches the Entity and optional ColorFlash. Init then builds the equipped
 * item skill from Database, levels the main weapon and, in Endless, RunEndless and Story modes,
 * creates subships; LevelUp sets maxHP and refills HP. Weapon and skill behavior runs by calling
 * their openFunc and rebornFunc objects as Boo callables. Die and Reborn switch the collider,
 * Entity and skill objects off and on, and RebornFinish rebuilds the subships after a revive.
 */
using UnityEngine;

[System.Serializable]
public class Ship : MonoBehaviour
{
	// explosion
	public ExplosionGenerator explosion;

	// id
	public int id;

	// ship data
	public ShipData ship;
	
	// HP
	public float HP;
	public float maxHP;
	
	// smoke
	public ParticleEmitter smoke;
	public ParticleEmitter lightning1;
	public ParticleEmitter lightning2;
	
	// Color flash
	private ColorFlash cf;
	
	// Skill
	public ShipSkill fire;
	public ShipSkill skill;
	public ShipSkill shield;
	public ShipSkill armorSkill;
	public ShipSkill boost;
	
	// Armor
	public Armor armor;
	
	// entity
	public Entity ent;

	
	/// <summary>
	/// Returns false only once HP falls below zero, clamping it to 0; e.g. HP 10 hit for 10 gives 0
	/// and true, hit for 12 gives 0 and false. The flash runs on every hit.
	/// </summary>
	public virtual bool Hurt ( float _damage, HurtType _type )
	{
		if (cf != null)
			cf.Flash();
		HP -= _damage;
		if (HP < 0)
		{
			HP = 0;
			return false;
		}
		
		return true;
	}
	
	public virtual void DisableCollider ()
	{
		if (collider != null)
			collider.enabled = false;
	}

	public virtual void Heal ( float _point )
	{
		// Already full: nothing to do; otherwise capped at maxHP, e.g. HP 90 of 100 healed by 25
		// becomes 100.
		if (HP >= maxHP)
			return;
		
		HP = Mathf.Min(HP + _point, maxHP);
	}
	
	public virtual void Awake ()
	{
		// ColorFlash is optional; without it cf stays null and Hurt skips the flash.
		Component flash = GetComponent(typeof(ColorFlash));
		if (flash != null)
			cf = flash as ColorFlash;
		
		ent = GetComponent(typeof(Entity)) as Entity;
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
	}
	
	public virtual void Init ()
	{
		// The player's chosen item indexes Database.shipSkills by its enum value; None means no
		// extra skill object is created.
		ShipSkillType skillType = Database.Instance().player.item;
		if (skillType != ShipSkillType.None)
		{
			ShipSkillData shipSkill = Database.Instance().shipSkills[(int)skillType];
			// create ship skill
			GameObject skillObj = (GameObject)Instantiate(
				shipSkill.skillObj,	
				transform.position + new Vector3 (0, 0, -1),
				Quaternion.identity);
			skill = skillObj.GetComponent(typeof(ShipSkill)) as ShipSkill;
			// Parented to the ship so it moves with it; spawned 1 unit toward negative z from the
			// ship.
			skill.transform.parent = transform;
			
			skill.LevelUp(shipSkill.level);
		}
		
		// init fire
		fire.LevelUp(ship.levelDamage);
		
		ent.alive = true;
		
		// Subships exist only in these three modes; Die and RebornFinish test the same set.
		if (EnemyManager.Instance().GetCurLevel().mode == GameMode.Endless
			|| EnemyManager.Instance().GetCurLevel().mode == GameMode.RunEndless
			|| EnemyManager.Instance().GetCurLevel().mode == GameMode.Story)
			InitSubship();
	}
	
	public virtual void FireWeapon ()
	{
		// The shot is reported before fire.openFunc is coerced to a Boo callable and called with
		// no arguments.
		MissionManager.Instance().ReportCannonFired();
		((Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(fire.openFunc, typeof(Boo.Lang.ICallable))).Call(new object[0]);
	}
	
	public virtual void FireSkill ()
	{
		((Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(skill.openFunc, typeof(Boo.Lang.ICallable))).Call(new object[0]);
	}
	
	public virtual void BuyWeapon ()
	{
		ItemManager.Instance().AddItemToBag(Database.Instance().GetItemData(fire.itemName).item);
	}
	
	public virtual void BuyShield ()
	{
		ItemManager.Instance().AddItemToBag(Database.Instance().GetItemData(shield.itemName).item);
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		// for smoke
		if (HP >= maxHP * (1.0f / 2.0f))
		{
			// Lightning is toggled only when both emitters are assigned.
			if (lightning1 != null && lightning2 != null)
			{
				lightning1.emit = false;
				lightning2.emit = false;
			}
			if (smoke != null)
				smoke.emit = false;
		}
		// The three checks run in order, so the last one that matches wins: at or above half HP
		// all effects are off, below half only smoke runs, and below a fifth smoke and both
		// lightning emitters run; e.g. with maxHP 1000 there is nothing at 600, smoke at 400 and
		// everything at 150.
		if (HP < maxHP * (1.0f / 2.0f))
		{
			if (lightning1 != null && lightning2 != null)
			{
				lightning1.emit = false;
				lightning2.emit = false;
			}
			if (smoke != null)
				smoke.emit = true;
		}
		if (HP < maxHP * (1.0f / 5.0f))
		{
			if (lightning1 != null && lightning2 != null)
			{
				lightning1.emit = true;
				lightning2.emit = true;
			}
			if (smoke != null)
				smoke.emit = true;
		}
	}
	
	public virtual void Die ()
	{
		if (collider != null)
			collider.enabled = false;
		if (ent != null)
			ent.alive = false;
		else
		{
			// Falls back to looking up the Entity when Awake has not cached it yet.
			ent = GetComponent(typeof(Entity)) as Entity;
			if (ent != null)
				ent.alive = false;
		}
		
		// disable skill
		if (fire != null)
			fire.gameObject.SetActive(false);
		if (skill != null)
			skill.gameObject.SetActive(false);
		
		// explosion is used without a null check, so it must be assigned.
		explosion.gameObject.SetActive(true);
		
		if (EnemyManager.Instance().GetCurLevel().mode == GameMode.Endless
			|| EnemyManager.Instance().GetCurLevel().mode == GameMode.RunEndless
			|| EnemyManager.Instance().GetCurLevel().mode == GameMode.Story)
			HideSubship();
		// The combo ship is hidden in every mode, but HideComboShip returns early below player
		// level 3.
		HideComboShip();
	}
	
	public virtual void Reborn ()
	{
		if (collider != null)
			collider.enabled = true;
		if (ent != null)
			ent.alive = true;
		else
		{
			ent = GetComponent(typeof(Entity)) as Entity;
			if (ent != null)
				ent.alive = true;
		}
		
		// A revive restores full HP, then runs the weapon's and skill's reborn callables; subships
		// are rebuilt only later, in RebornFinish.
		HP = maxHP;
		if (fire != null)
			((Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(fire.rebornFunc, typeof(Boo.Lang.ICallable))).Call(new object[0]);
		if (skill != null)
			((Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(skill.rebornFunc, typeof(Boo.Lang.ICallable))).Call(new object[0]);
		
		// refresh weapon slots
		WeaponManager.Instance().RefreshSlots();
	}
	
	public virtual void RebornFinish ()
	{
		if (EnemyManager.Instance().GetCurLevel().mode == GameMode.Endless
				|| EnemyManager.Instance().GetCurLevel().mode == GameMode.RunEndless
				|| EnemyManager.Instance().GetCurLevel().mode == GameMode.Story)
				InitSubship();
	}
	
	public virtual void OnTriggerEnter ( Collider other )
	{
		if (other.gameObject.CompareTag ("Enemy"))
		{
			Enemy e = other.gameObject.GetComponent(typeof(Enemy)) as Enemy;
			if (!e.ghost)
			{
				PlayerController.Instance().Hurt(e.GetHitHurt(), HurtType.Explosion);
				// Ramming: the player takes the enemy's hit damage and the enemy is dealt its own
				// current HP with type Suicide; ghost enemies are ignored.
				e.Hurt(e.HP, HurtType.Suicide, WeaponType.None);
				MissionManager.Instance().ReportEnemyCollision(e.type);
			}
		}
	}
	
	public virtual void LevelUp ()
	{
		if (TutorialManager.Instance().InTutorial(TutorialStage.Gameplay))
		{
			// During the gameplay tutorial maxHP is fixed at 1440 whatever the ship level; in both
			// branches HP is refilled.
			maxHP = 1440;
			HP = maxHP;
		}
		else
		{
			maxHP = ship.GetHPByLevel(GameManager.Instance().GetCurShipLevel());
			HP = maxHP;
		}
	}

	////////////////////////////////////////////////////////////////////////////////
	// Enter Sub Ship Mode
	////////////////////////////////////////////////////////////////////////////////
	public SubshipInfo[] subshipInfos;			// pos data
	public SecondaryShipPos comboshipPos;
	/// <summary>
	/// Built by InitSubship with one slot per ship.catsAndSubShips entry; slots whose type is not
	/// granted stay null. HideSubship walks this array, so InitSubship must have run first.
	/// </summary>
	private Subship[] subships;
	public ComboShip comboShip;					// combine ship
	public virtual void InitSubship ()
	{
		Database d = Database.Instance();
		// Subships unlock at player level 3; below that nothing is built, and the hide methods
		// return early on the same test.
		if (d.GetPlayerLevel() < 3)	return;
		int numWeapon = 0;
		GameObject subshipObj = null;
		// Rebuilding destroys the previous subship objects first, so repeated calls from Init and
		// RebornFinish don't pile up copies.
		if (subships != null)
		{
			for (int i = 0; i < subships.Length; ++i)
				if (subships[i] != null)
					Destroy(subships[i].gameObject);
			subships = null;
		}
		// subshipInfos is read with the same index, so it must be at least as long as
		// ship.catsAndSubShips.
		subships = new Subship[ship.catsAndSubShips.Length];
		for (int i = 0; i < ship.catsAndSubShips.Length; ++i)
		{
			// is weapon?
			if (subshipInfos[i].type == SubshipType.Weapon && numWeapon < ship.GetSubShipNum(SubshipType.Weapon))
			{
				// Weapon slots are filled in order up to GetSubShipNum(Weapon); e.g. with a limit
				// of 2 and three weapon-typed slots, the third stays null. Repair and gold slots
				// are filled only when their count is exactly 1.
				numWeapon++;
				subshipObj = (GameObject)Instantiate(d.subshipPrefab[(int)SubshipType.Weapon]);
				subshipObj.transform.parent = transform;
				subships[i] = subshipObj.GetComponent(typeof(Subship)) as Subship;
				// Each subship gets a back-reference to this ship before Init places it with the
				// slot's posInfo.
				subships[i].ship = this;
				subships[i].Init(subshipInfos[i].posInfo);
			}
			// is repair?
			else if (subshipInfos[i].type == SubshipType.Repair && ship.GetSubShipNum(SubshipType.Repair) == 1)
			{
				subshipObj = (GameObject)Instantiate(d.subshipPrefab[(int)SubshipType.Repair]);
				subshipObj.transform.parent = transform;
				subships[i] = subshipObj.GetComponent(typeof(Subship)) as Subship;
				subships[i].ship = this;
				subships[i].Init(subshipInfos[i].posInfo);
			}
			// is gold?
			else if (subshipInfos[i].type == SubshipType.Gold && ship.GetSubShipNum(SubshipType.Gold) == 1)
			{
				subshipObj = (GameObject)Instantiate(d.subshipPrefab[(int)SubshipType.Gold]);
				subshipObj.transform.parent = transform;
				subships[i] = subshipObj.GetComponent(typeof(Subship)) as Subship;
				subships[i].ship = this;
				subships[i].Init(subshipInfos[i].posInfo);
			}
		}
	}
	public virtual void HideSubship ()
	{
		Database d = Database.Instance();
		if (d.GetPlayerLevel() < 3)	return;
		int numWeapon = 0;
		// Applies the same slot rules as InitSubship and skips null slots, so only subships that
		// were created get hidden.
		for (int i = 0; i < subships.Length; ++i)
		{
			if (subships[i] == null)	continue;
			// is weapon?
			if (subshipInfos[i].type == SubshipType.Weapon && numWeapon < ship.GetSubShipNum(SubshipType.Weapon))
			{
				numWeapon++;
				subships[i].Hide();
			}
			// is repair?
			else if (subshipInfos[i].type == SubshipType.Repair && ship.GetSubShipNum(SubshipType.Repair) == 1)
			{
				subships[i].Hide();
			}
			// is gold?
			else if (subshipInfos[i].type == SubshipType.Gold && ship.GetSubShipNum(SubshipType.Gold) == 1)
			{
				subships[i].Hide();
			}
		}
	}
	public virtual void InitComboShip (WeaponType _weaponType)
	{
		// The weapon is set before Init places the combo ship at comboshipPos.
		comboShip.SetWeapon(_weaponType);
		comboShip.Init(comboshipPos);
	}
	public virtual void HideComboShip ()
	{
		Database d = Database.Instance();
		if (d.GetPlayerLevel() < 3)	return;
		comboShip.Hide();
	}
}
