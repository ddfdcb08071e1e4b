// The in-game prefabs and placeholder clips that the game loads with Resources.Load and plays: placeholders carrying
// the game's real components and colliders (ships with their cannon and equip slots, ship skills, sub ships, cats,
// enemies and their bullets, the dropped chest); the art they name (sprites, labels, sounds, particles) is blank.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Every path registered here is paired with a builder delegate rather than a built object, so each
/// prefab is put together by its builder method below.
/// </summary>
public static class GamePrefabs
{
	// ship art by ship id 100000.. (Database.shipArt) and the cats each ship carries
	static readonly int[] ShipArt = { 6, 1, 2, 3, 4, 5 };
	/// <summary>
	/// Parallel to ShipArt: entry i is how many EquipSlot children ship i gets. For example, index
	/// 3 uses art 3, gets id 100003 and has 4 slots.
	/// </summary>
	static readonly int[] ShipSlots = { 2, 3, 3, 4, 4, 5 };

	public static void Register()
	{
		Clips();
		for (int i = 0; i < ShipArt.Length; i++)
		{
			// n copies the loop index so that each lambda keeps its own ship. The for variable is
			// shared across iterations, so capturing i would leave every builder reading its final
			// value 6, which is past the end of ShipArt.
			int n = i;
			// For n = 0 this registers GamePlay/ship6 and GamePlay/ship6_Previews, and both
			// builders give the ship id 100000.
			Resources.Register("GamePlay/ship" + ShipArt[n], () => Ship(n));
			Resources.Register("GamePlay/ship" + ShipArt[n] + "_Previews", () => Preview(n));
		}
		// Skill types that SkillType maps to no controller get no path. A foreach variable is
		// fresh on each pass, so no copy like n is needed here.
		foreach (ShipSkillType t in Enum.GetValues(typeof(ShipSkillType)))
			if (SkillType(t) != null) Resources.Register("GamePlay/Skill_" + t, () => Skill(t));
		foreach (SubshipType t in Enum.GetValues(typeof(SubshipType)))
			if (t != SubshipType.None) Resources.Register("GamePlay/Subship_" + t, () => Subship(t));
		foreach (WeaponType t in Enum.GetValues(typeof(WeaponType)))
			if (t != WeaponType.None)
			{
				// Every weapon type except None gets two paths, and both are built by Cat: the
				// aboard one with the preview flag off and the _Previews one with it on.
				Resources.Register("GamePlay/Cats/" + t, () => Cat(t, false));
				Resources.Register("GamePlay/" + t + "_Previews", () => Cat(t, true));
			}
		// Only enum values numbered below EnemyType.All are registered, so All itself and anything
		// after it get no prefab.
		foreach (EnemyType t in Enum.GetValues(typeof(EnemyType)))
			if ((int)t < (int)EnemyType.All) Resources.Register("GamePlay/Enemies/" + t, () => EnemyPrefab(t));
		// InGameUI.chestPrefab
		Resources.Register("GamePlay/DropChest", DropChest);
		// the level backgrounds that the story fail menu shows (Level.GetPreview)
		for (int i = 0; i < 3; i++)
			Resources.Register("UI/LevelPreview" + i, () => Prefab("LevelPreview", "Untagged", 0, typeof(exSprite)));
	}

	// ---- placeholder clips: name, length, the animation events the scripts expect from them ----
	static void Clips()
	{
		// Each tuple is an event time inside the clip's length, the event name and its argument
		// (null for none). Here Attack falls at 0.25 of a 0.5 clip.
		AnimationClips.Register("CAT16_attack", 0.5f, (0.25f, "Attack", null));
		AnimationClips.Register("CAT14_ready", 0.5f, (0.45f, "Ready", null));
		AnimationClips.Register("CAT14_repair", 1f, (0.1f, "SelectTool", null), (0.5f, "PlaySound", null));
		AnimationClips.Register("CAT14_idle", 1f);
		// The two Fire events pass 0 and 1, the same count as the two BeamWeapon children that
		// Cannon's art 6 case builds.
		AnimationClips.Register("Ship6Attack", 1f, (0.2f, "Fire", 0), (0.4f, "Fire", 1), (0.7f, "AllFire", null));
		AnimationClips.Register("BigChestOpen", 2f, (0f, "Init", null), (0.6f, "Explosion", null), (1f, "ShowParticle", null), (1.8f, "GetCat", null));
		// Links the OpenChest trigger name to the BigChestOpen clip registered on the line above.
		AnimationClips.RegisterTrigger("OpenChest", "BigChestOpen");
		AnimationClips.Register("uiOpenChest", 0.6f, (0.3f, "AfterOpenAnim", null), (0.55f, "AfterAnim", null));
		AnimationClips.Register("ChestDrop", 0.5f, (0.45f, "AfterChestDroped", null));
		// These clips carry no events, and each is 0.5 long.
		foreach (var clip in new[] { "WhaleMouthOpen", "WhaleMouthClose", "SkullHeart_MouthOpen", "SkullHeart_MouthClose", "PositronStart", "PositronEnd", "Lightening0", "Lightening1", "Lightening2", "RobotAction" })
			AnimationClips.Register(clip, 0.5f);
		AnimationClips.Register("Positron", 1f);
	}

	// ---- ships ----
	static GameObject Ship(int n)
	{
		// The ship root is tagged Player on layer 0 and carries Entity and Ship. Box gives it a
		// 200 by 100 trigger that is 100 deep.
		var g = Prefab("ship" + ShipArt[n], "Player", 0, typeof(Entity), typeof(Ship));
		Box(g, 200, 100);
		var ship = g.GetComponent<Ship>();
		// Ids count up from 100000 by array index, not by art number, so the ship6 art at index 0
		// gets id 100000.
		ship.id = 100000 + n;
		ship.armor = new Armor();
		ship.explosion = Child(g, "explosion", typeof(ExplosionGenerator)).GetComponent<ExplosionGenerator>();
		ship.explosion.gameObject.SetActive(false);
		ship.comboShip = Child(g, "comboShip", typeof(ComboShip)).GetComponent<ComboShip>();
		ship.comboShip.gameObject.SetActive(false);
		ship.comboshipPos = Pos(g, "comboshipPos", -60, -80);
		// a place for each sub-ship that a ship may take (SubshipMenu.SUBSHIP_MAX_COUNT): Weapon, Repair, Gold, then Weapon ones
		ship.subshipInfos = new SubshipInfo[5];
		// Places 0 to 2 take the sub-ship types numbered 0, 1 and 2 by cast, and places 3 and 4
		// are Weapon again. Place i sits at x = -80 - 40i, so place 4 is at x = -240, and every
		// place is at y = 90.
		for (int i = 0; i < 5; i++)
			ship.subshipInfos[i] = new SubshipInfo { type = i < 3 ? (SubshipType)i : SubshipType.Weapon, posInfo = Pos(g, "subshipPos" + i, -80 - 40 * i, 90) };
		// Slots are spaced 40 apart starting at x = -60, so a 5-slot ship puts its last slot at x
		// = 100. All slots sit at y 50 and z -1.
		for (int i = 0; i < ShipSlots[n]; i++)
		{
			var slot = Child(g, "slot" + i, typeof(EquipSlot));
			slot.transform.localPosition = new Vector3(-60 + 40 * i, 50, -1);
			slot.GetComponent<EquipSlot>().frame = Child(slot, "frame");
		}
		// Cannon chooses the controller from the art number, not from the index, and builds it on
		// a child named fire.
		ship.fire = Cannon(Child(g, "fire"), ShipArt[n], g);
		// Fill runs last and only fills fields that are still empty, so the links set above
		// (explosion, comboShip, slots, fire) are kept.
		Fill(g);
		return g;
	}

	// a ship on the hangar's ship board
	static GameObject Preview(int n)
	{
		var g = Prefab("ship" + ShipArt[n] + "_Previews", "Untagged", 0, typeof(ShipInfo), typeof(exSprite));
		// The preview carries the same id as the ship built from the same index.
		g.GetComponent<ShipInfo>().id = 100000 + n;
		return g;
	}

	static ShipSkill Cannon(GameObject g, int art, GameObject shipRoot)
	{
		// Arts 6, 1, 2, 3 and 4 have their own cases. With the values in ShipArt, only art 5
		// reaches the Skullheart default.
		switch (art)
		{
			case 6:
			{
				var beam = g.AddComponent<BeamWeaponController>();
				beam.interval = 15;
				// The Animator and the receiver share one child, and the receiver points back at
				// the beam controller.
				var body = Child(g, "ship", typeof(Animator), typeof(BeamAnimationReceiver));
				body.GetComponent<BeamAnimationReceiver>().bwc = beam;
				beam.anim = body.GetComponent<Animator>();
				beam.beamWeapons = new BeamWeapon[2];
				for (int i = 0; i < 2; i++)
				{
					var w = Child(g, "beamWeapon" + i, typeof(BeamWeapon)).GetComponent<BeamWeapon>();
					// The two weapons mirror around the middle: i = 0 sits at y 30 and i = 1 at y
					// -30, both at x 60.
					w.transform.localPosition = new Vector3(60, 30 - 60 * i, 0);
					// Both beams are given the animated body child as their ship, not the ship
					// root, with damage 40 and duration 3.
					w.beam = Positron(w.gameObject, WeaponFlag.Player, body, 40, 3);
					beam.beamWeapons[i] = w;
				}
				return beam;
			}
			case 1:
			{
				var cannon = g.AddComponent<FireCannonController>();
				cannon.fire = Child(g, "flame", typeof(FireCannonFlame)).GetComponent<FireCannonFlame>();
				cannon.baseDamage = 150; cannon.baseFireInterval = 3; cannon.baseRangeWidth = 300; cannon.baseRangeLength = 1200;
				return cannon;
			}
			case 2:
			{
				var gun = g.AddComponent<PositronGunController>();
				// Here the beam is given the ship root that came in as shipRoot.
				gun.positron = Positron(g, WeaponFlag.Player, shipRoot, 100, 3);
				gun.baseDamage = 100; gun.baseDuration = 3; gun.baseInterval = 20;
				return gun;
			}
			case 3:
			{
				var gun = g.AddComponent<BubbleGunController>();
				// The bubble is a separate root, not a child of the ship, and it is switched off
				// before the gun takes it as its bullet.
				var ball = Prefab("bubble", "Untagged", 0, typeof(BubbleBall));
				Sphere(ball, 30);
				ball.SetActive(false);
				gun.bullet = ball;
				gun.baseDamage = 40; gun.baseFireInterval = 0.3f; gun.baseInterval = 20;
				return gun;
			}
			case 4:
			{
				var whale = g.AddComponent<FishBombController>();
				whale.ship = Child(g, "ship", typeof(Animation));
				var bomb = Prefab("fishBomb", "Untagged", 0, typeof(Entity), typeof(FishBomb));
				Sphere(bomb, 30);
				// Fill runs on the bomb here because it is its own root, and the ship's later Fill
				// only walks the ship's own children.
				bomb.GetComponent<FishBomb>().ent = bomb.GetComponent<Entity>();
				Fill(bomb);
				whale.fishBombPrefab = bomb;
				whale.poolSize = 10;
				whale.damage = 60;
				whale.interval = 20;
				return whale;
			}
			default:
			{
				var skull = g.AddComponent<SkullheartController>();
				skull.ship = Child(g, "ship", typeof(Animation));
				skull.duration = 3;
				skull.damage = 60;
				skull.interval = 20;
				return skull;
			}
		}
	}

	/// <summary>A beam: a sprite stretched along x with a long trigger box, pushing `ship` back while it burns.</summary>
	static Positron Positron(GameObject parent, WeaponFlag flag, GameObject ship, float damage, float duration)
	{
		var g = Child(parent, "positron", typeof(exSprite), typeof(Positron));
		// The box is 1200 long, and its centre moves 600 toward the firing side. A player beam
		// therefore covers local x 0 to 1200 and an enemy beam x -1200 to 0.
		var box = Box(g, 1200, 60);
		box.center = new Vector3(flag == WeaponFlag.Player ? 600 : -600, 0, 0);
		var p = g.GetComponent<Positron>();
		p.flag = flag; p.ship = ship; p.damage = damage; p.duration = duration;
		return p;
	}

	// ---- ship skills (the equipped item) ----
	static Type SkillType(ShipSkillType t)
	{
		switch (t)
		{
			case ShipSkillType.Shield: return typeof(ShieldController);
			case ShipSkillType.Slot: return typeof(SlotController);
			case ShipSkillType.Health: return typeof(HealthController);
			case ShipSkillType.Boost: return typeof(BoostController);
			case ShipSkillType.Energy: return typeof(EnergyController);
			case ShipSkillType.Cannon: return typeof(FireCannonController);
			case ShipSkillType.Armor: return typeof(ArmorController);
			// A null here means Register gives that skill type no path.
			default: return null;
		}
	}

	static GameObject Skill(ShipSkillType t)
	{
		// SkillType(t) is never null here, because Register only builds skills whose type maps to
		// a controller.
		var g = Prefab("Skill_" + t, "Untagged", 0, SkillType(t));
		var skill = g.GetComponent<ShipSkill>();
		skill.shipSkill = t;
		// Every skill gets consume on and interval 10. The branches below then set the values that
		// only one controller has.
		skill.consume = true;
		skill.interval = 10;
		if (skill is ShieldController shield)
		{
			var s = Child(g, "shield", typeof(exSprite));
			s.tag = "Shield";
			// The shield's sphere of radius 150 starts with its collider switched off.
			Sphere(s, 150).enabled = false;
			shield.shield = s.GetComponent<exSprite>();
			shield.baseInterval = 10;
		}
		else if (skill is FireCannonController cannon)
		{
			cannon.fire = Child(g, "flame", typeof(FireCannonFlame)).GetComponent<FireCannonFlame>();
			// The same base values as the art 1 ship cannon, plus a base interval of 10.
			cannon.baseInterval = 10; cannon.baseDamage = 150; cannon.baseFireInterval = 3; cannon.baseRangeWidth = 300; cannon.baseRangeLength = 1200;
		}
		else if (skill is BoostController boost) boost.baseInterval = 10;
		else if (skill is HealthController health) health.baseInterval = 10;
		else if (skill is SlotController slot) slot.baseInterval = 10;
		else if (skill is EnergyController energy) { energy.baseInterval = 10; energy.heartPrefab = Prefab("heart", "Untagged", 0); }
		// Fill comes after the branches, so the shield sprite and flame set above are kept.
		Fill(g);
		return g;
	}

	static GameObject Subship(SubshipType t)
	{
		var g = Prefab("Subship_" + t, "Untagged", 0, typeof(Subship));
		// The root is named after the type, and the Subship component is told the same type.
		g.GetComponent<Subship>().type = t;
		return g;
	}

	// ---- cats ----
	// a cat aboard (its range a trigger sphere), or its preview in the menus
	static GameObject Cat(WeaponType t, bool preview)
	{
		// The base CatController is added first, and each case adds a type-specific controller
		// next to it on the same root. A preview's name ends in _Previews.
		var g = Prefab(t + (preview ? "_Previews" : ""), "Untagged", 0, typeof(CatController));
		// Only a cat aboard gets a range sphere, always with radius 1500. A preview has none.
		if (!preview) Sphere(g, 1500);
		var cat = g.GetComponent<CatController>();
		cat.isCatPreview = preview;
		cat.type = t;
		switch (t)
		{
			case WeaponType.RichCat:
			{
				var rich = g.AddComponent<RichCatController>();
				var guard = Child(g, "Guard", typeof(Animator), typeof(RichCatGuardAnimation));
				guard.GetComponent<RichCatGuardAnimation>().cat = rich;
				rich.guardAnim = guard.GetComponent<Animator>();
				// The coin is a root of its own, not a child of the cat. The shell field name is
				// on Fill's skip list, so Fill leaves this link alone.
				var coin = Prefab("coin", "Untagged", 0, typeof(Entity), typeof(CoinsBullet));
				Sphere(coin, 20);
				rich.shell = coin;
				break;
			}
			case WeaponType.Robot:
			{
				var robot = g.AddComponent<RobotController>();
				robot.cat = cat;
				robot.lighteningObj = Child(g, "lighteningObj").transform;
				robot.lighteningAnimation = Child(robot.lighteningObj.gameObject, "lightening", typeof(exSprite), typeof(exSpriteAnimation)).GetComponent<exSpriteAnimation>();
				robot.lightening = robot.lighteningAnimation.GetComponent<exSprite>();
				// The names Lightening0 to Lightening2 match the placeholder clips that Clips
				// registers.
				for (int i = 0; i < 3; i++) robot.lighteningAnimation.animations.Add(new exSpriteAnimClip("Lightening" + i));
				robot.actionAnimation = Child(Child(g, "actionObj"), "action", typeof(exSpriteAnimation)).GetComponent<exSpriteAnimation>();
				// actionObj is taken as the parent of the action animation, which is the actionObj
				// child made by the nested Child calls.
				robot.actionObj = robot.actionAnimation.transform.parent.gameObject;
				robot.actionAnimation.defaultAnimation = new exSpriteAnimClip("RobotAction");
				break;
			}
			case WeaponType.RepairCat:
			{
				g.AddComponent<Animator>();
				var repair = g.AddComponent<RepairCatController>();
				repair.cat = cat;
				g.AddComponent<RepairCatAnimation>().repairCat = repair;
				// anim reads back the Animator that was added at the top of this case.
				repair.anim = g.GetComponent<Animator>();
				repair.repairTool = Child(g, "repairTool", typeof(exSprite), typeof(exSpriteAnimation)).GetComponent<exSpriteAnimation>();
				break;
			}
			case WeaponType.RepairRobot:
			{
				var repair = g.AddComponent<RepairRobotController>();
				repair.cat = cat;
				repair.idleRepairHand = Child(Child(g, "idleObj"), "hand", typeof(exSpriteAnimation)).GetComponent<exSpriteAnimation>();
				repair.idleObj = repair.idleRepairHand.transform.parent.gameObject;
				repair.actionRepairHand = Child(Child(g, "repairObj"), "hand", typeof(exSpriteAnimation)).GetComponent<exSpriteAnimation>();
				repair.repairObj = repair.actionRepairHand.transform.parent.gameObject;
				break;
			}
			default:
			{
				var gun = g.AddComponent<GunCatController>();
				// More than one check can apply to a type. Where none applies, bullet and hurtType
				// keep the values the controller starts with.
				if (t == WeaponType.MissleLauncher) gun.bullet = Missle(WeaponFlag.Player);
				if (t == WeaponType.FrozenGun) { gun.hurtType = HurtType.Freeze; gun.bullet = FrozenShell(); }
				if (t == WeaponType.PandaCat || t == WeaponType.Dragonball) gun.bullet = QigongBall();
				if (t == WeaponType.LaserGun || t == WeaponType.BeamGun) gun.hurtType = HurtType.Beam;
				gun.muzzle = Child(g, "muzzle").transform;
				// The muzzle sits 20 ahead of the cat along x.
				gun.muzzle.localPosition = new Vector3(20, 0, 0);
				break;
			}
		}
		Fill(g);
		return g;
	}

	// ---- enemies ----
	static GameObject EnemyPrefab(EnemyType t)
	{
		// A boss is any enemy whose enum name contains Boss, such as EnemyBoss03_Beam. Bosses get
		// a 300 by 300 box, and all other enemies 100 by 100.
		bool boss = t.ToString().Contains("Boss");
		// Enemies are tagged Enemy on layer 8. Only BunesShip takes a type of its own, which is
		// read back below as Enemy.
		var g = Prefab(t.ToString(), "Enemy", 8, typeof(Entity), t == EnemyType.BunesShip ? typeof(BunesShip) : typeof(Enemy));
		Box(g, boss ? 300 : 100, boss ? 300 : 100);
		var e = g.GetComponent<Enemy>();
		e.ent = g.GetComponent<Entity>();
		e.boss = boss;
		switch (t)
		{
			case EnemyType.EnemyBoss03_Beam:
			{
				var gun = Child(g, "positronGun", typeof(EnemyPositronGunController)).GetComponent<EnemyPositronGunController>();
				// The Enemy flag points the box toward -x. The beam is given the enemy root as its
				// ship, with damage 1 and duration 2.
				gun.positron = Positron(gun.gameObject, WeaponFlag.Enemy, g, 1, 2);
				gun.baseDamage = 1; gun.baseDuration = 2;
				e.positronGun = gun;
				e.fireInterval = 6;
				break;
			}
			case EnemyType.EnemyMSGun: case EnemyType.EnemyMGGun2: case EnemyType.EnemyBomber: case EnemyType.BunesShip:
				// These enemies fire an enemy missile every 3, and the four bosses on the next
				// line every 4.
				e.bullet = Missle(WeaponFlag.Enemy); e.fireInterval = 3; break;
			case EnemyType.EnemyBoss01: case EnemyType.EnemyBoss02_Weapon: case EnemyType.EnemyBoss04_King: case EnemyType.EnemyBoss05_Bomb:
				e.bullet = Missle(WeaponFlag.Enemy); e.fireInterval = 4; break;
			case EnemyType.EnemySnowman:
			{
				// The mud is its own root with a sprite child named splash, linked to the enemy as
				// mud.
				var mud = Prefab("mud", "Untagged", 0, typeof(EnemyMud));
				Child(mud, "splash", typeof(exSprite));
				e.mud = mud;
				break;
			}
		}
		// Fill skips the bullet and mud fields by name, so the links made above survive.
		Fill(g);
		return g;
	}

	/// <summary>A missile (a prefab of its own, as the bullets were): Entity (alive when fired), head, smoke, trigger;
	/// an enemy's bursts at the end of its flight into a blast (DamageExplosion, a trigger sphere) that hurts the ship.</summary>
	static GameObject Missle(WeaponFlag flag)
	{
		// Each call builds a new missile, so every gun and enemy holds its own copy.
		var g = Prefab("missle", "Untagged", 0, typeof(Entity), typeof(Missle));
		Sphere(g, 20);
		var m = g.GetComponent<Missle>();
		m.flag = flag;
		m.ent = g.GetComponent<Entity>();
		// Only an enemy missile gets the blast child: a trigger sphere of radius 300, switched
		// off.
		if (flag == WeaponFlag.Enemy)
		{
			var blast = Child(g, "explosion", typeof(DamageExplosion));
			Sphere(blast, 300);
			blast.SetActive(false);
			m.explosion = blast.GetComponent<DamageExplosion>();
		}
		Fill(g);
		return g;
	}

	/// <summary>The frozen gun's shell: thrown at the target, it bursts into an icy explosion (a trigger sphere) that freezes.</summary>
	static GameObject FrozenShell()
	{
		// The shell root gets no collider of its own. Its explosion sphere of radius 150 matches
		// explosionRange.
		var g = Prefab("frozenShell", "Untagged", 0, typeof(Entity), typeof(FrozenShell));
		var shell = g.GetComponent<FrozenShell>();
		shell.flag = WeaponFlag.Player;
		shell.explosionRange = 150;
		var boom = Child(g, "explosion", typeof(FrozenExplosion));
		boom.SetActive(false);
		shell.explosion = boom.GetComponent<FrozenExplosion>();
		shell.explosion.myTransform = boom.transform;
		shell.explosion.expCollider = Sphere(boom, 150);
		Fill(g);
		return g;
	}

	/// <summary>The panda's qigong ball: it chases an enemy and bursts into a cloud (QigongExplosion) that holds and hurts.</summary>
	static GameObject QigongBall()
	{
		var g = Prefab("qigongBall", "Untagged", 0, typeof(Entity), typeof(QigongBall));
		Sphere(g, 30);
		var ball = g.GetComponent<QigongBall>();
		// smoke is an array holding the single particle system built on the smoke child.
		ball.smoke = new[] { Child(g, "smoke", typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
		// The explosion is a separate root with a trigger sphere of radius 150, and it is not
		// parented to the ball.
		ball.explosionObj = Prefab("qigongExplosion", "Untagged", 0, typeof(ParticleSystem), typeof(QigongExplosion));
		Sphere(ball.explosionObj, 150);
		return g;
	}

	// ---- the chest a boss drops (InGameUI.chestPrefab): its drop clip plays by itself and flies it to the counter ----
	static GameObject DropChest()
	{
		var g = Prefab("DropChest", "Untagged", 0, typeof(DropChestAnimHandler), typeof(Animation), typeof(exSprite));
		var anim = g.GetComponent<Animation>();
		// The name matches the ChestDrop clip registered in Clips: length 0.5, with
		// AfterChestDroped at 0.45.
		anim.clip = "ChestDrop";
		anim.playAutomatically = true;
		return g;
	}

	// ---- helpers ----
	static GameObject Prefab(string name, string tag, int layer, params Type[] components)
	{
		// The tag and layer are set as the object is created, and the components are added in
		// argument order.
		var g = new GameObject(name) { tag = tag, layer = layer };
		foreach (var c in components) g.AddComponent(c);
		return g;
	}

	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var g = Prefab(name, "Untagged", 0, components);
		g.transform.parent = parent.transform;
		// The local position is zeroed after parenting, so the child sits exactly on its parent's
		// origin.
		g.transform.localPosition = Vector3.zero;
		return g;
	}

	static SecondaryShipPos Pos(GameObject parent, string name, float x, float y)
	{
		var g = Child(parent, name, typeof(SecondaryShipPos));
		// Only x and y come from the caller, and z stays 0 relative to the parent.
		g.transform.localPosition = new Vector3(x, y, 0);
		return g.GetComponent<SecondaryShipPos>();
	}

	static BoxCollider Box(GameObject g, float w, float h)
	{
		var box = g.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// Every box is a trigger with a fixed depth of 100, whatever width and height are given.
		box.size = new Vector3(w, h, 100);
		return box;
	}

	static SphereCollider Sphere(GameObject g, float radius)
	{
		var sphere = g.AddComponent<SphereCollider>();
		// Every sphere is a trigger. Callers that need it off, like the shield, disable it
		// afterwards.
		sphere.isTrigger = true;
		sphere.radius = radius;
		return sphere;
	}

	// fields that name another prefab, left empty when the prefab has none
	static readonly string[] Prefabs = { "bullet", "mud", "explosionPrefab", "shell", "fishBombPrefab", "heartPrefab", "weaponObj", "myTransform", "explosionObj" };
	/// <summary>
	/// These two assemblies decide which component types count as art in Fill.
	/// </summary>
	static readonly Assembly Engine = typeof(GameObject).Assembly, Plugins = typeof(exSprite).Assembly;

	/// <summary>Fills the empty art fields of every script in the tree (objects, transforms, sprites, labels, sounds,
	/// particles, animations, fades) with blank children; links between scripts are made by the builders above.</summary>
	static void Fill(GameObject root)
	{
		// The true argument includes inactive children, such as the switched-off explosion and
		// comboShip. The list is taken before filling, so the blank children added below are not
		// walked. The walk up the base types stops at the first type outside the game assembly.
		foreach (var b in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
			for (var t = b.GetType(); t != null && t.Assembly == typeof(Ship).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Besides unserialized and hidden private fields, any field named in the
					// Prefabs list is skipped in whatever class declares it. This keeps a prefab
					// link from being replaced by a blank child.
					if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || Prefabs.Contains(f.Name)) continue;
					var value = f.GetValue(b) as UnityEngine.Object;
					// Unity's overloaded != treats a destroyed object as null. A field that holds
					// no Unity object gives null through the as cast and is then dropped by the
					// art test.
					if (value != null) continue;
					var type = f.FieldType;
					// A sound gets a clip object named after the field, not a child.
					if (type == typeof(AudioClip)) { f.SetValue(b, new AudioClip { name = f.Name }); continue; }
					// Art means GameObject, Transform, AlphaChange, or any concrete component from
					// the engine or plugin assembly except colliders and cameras. Game scripts are
					// left for the builders.
					bool art = type == typeof(GameObject) || type == typeof(Transform) || type == typeof(AlphaChange)
						|| ((type.Assembly == Engine || type.Assembly == Plugins) && typeof(Component).IsAssignableFrom(type)
							&& !type.IsAbstract && !typeof(Collider).IsAssignableFrom(type) && type != typeof(Camera));
					if (!art) continue;
					// The blank child takes the field's name.
					var child = Child(b.gameObject, f.Name);
					if (type == typeof(GameObject)) f.SetValue(b, child);
					else if (type == typeof(Transform)) f.SetValue(b, child.transform);
					else
					{
						// An AlphaChange field gets an exSprite on the same child, added before
						// the AlphaChange itself.
						if (type == typeof(AlphaChange)) child.AddComponent<exSprite>();
						f.SetValue(b, child.AddComponent(type));
					}
				}
	}
}
