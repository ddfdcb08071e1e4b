using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// The player's data: coins, fish, stamina, level and exp (PlayerData), ships, ship items, the bag, tutorials and the
// update bonuses, with a new player's values; Save() writes it all through ProfileManager. At the start it has
// ProfileManager apply the configs and load the save file (ProfileManager.LoadData).
[Serializable]
public class Database : MonoBehaviour
{
	[NonSerialized]
	private static Database instance = null;

	public PlayerData player;
	public ShipData[] ships;
	public ShipSkillData[] shipSkills;
	public int[] tutorials;
	public List<Item> itemsDataList = new List<Item>();
	public ItemData[] itemInfos;
	public UpdateBonusRecord[] bonusRecords = new UpdateBonusRecord[0];
	public GameObject[] shipPreview;
	public GameObject[] subshipPrefab;
	public SpriteBorderInfo blueBorder = new SpriteBorderInfo("BlueBorder", 0);
	public SpriteBorderInfo grayBorder = new SpriteBorderInfo("GrayBorder", 1);
	public SpriteBorderInfo purpleBorder = new SpriteBorderInfo("PurpleBorder", 2);
	public SpriteBorderInfo orangeBorder = new SpriteBorderInfo("OrangeBorder", 3);
	public Texture2D screenShot;

	// a new player
	public int startShip = 100000;
	public int startCoins = 1000;
	public int startFish = 10;
	// exp to reach the next level, from level 1 on (the last level is levelExps.Length + 1)
	public int[] levelExps;
	public int catMoodCost = 10;

	// ship i: id 100000 + i, its art "GamePlay/shipN" and "GamePlay/shipN_Previews" (N as on the hangar's board)
	private static readonly int[] shipArt = { 6, 1, 2, 3, 4, 5 };
	private static readonly string[] shipNames = { "Rocket", "Tube", "Fishbone", "Bubble", "Skull", "Golden" };
	private static readonly int[] shipCats = { 2, 3, 3, 4, 4, 5 };
	// the cats of each ship's sub-ships (Weapon, Repair, Gold, then more Weapon ones), as many as the ship takes:
	// every cat on sale rides in some ship
	private static readonly WeaponType[][] shipSubshipCats = {
		new[] { WeaponType.BarrageLauncher, WeaponType.RepairRobot },
		new[] { WeaponType.BeamGun, WeaponType.Nurse, WeaponType.MachineGun },
		new[] { WeaponType.MissleLauncher, WeaponType.RepairCat, WeaponType.Funnel },
		new[] { WeaponType.LaserGun, WeaponType.RepairRobot, WeaponType.FireGun, WeaponType.BeamGun },
		new[] { WeaponType.FrozenGun, WeaponType.Nurse, WeaponType.Robot, WeaponType.MissleLauncher },
		new[] { WeaponType.Dragonball, WeaponType.PandaCat, WeaponType.RichCat, WeaponType.MachineGun, WeaponType.FrozenGun } };
	private static readonly int[] skillCoins = { 1000, 1500, 1000, 800, 1200, 1500, 1000 };
	private float[] mutedVolumes;

	/// <summary>
	/// Found once by searching the scene, then cached; null while no Database exists.
	/// </summary>
	public static Database Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(Database)) as Database;
		return instance;
	}

	/// <summary>
	/// New-player values only; Start, which Unity runs after every Awake, applies the configs and
	/// the save over them.
	/// </summary>
	public virtual void Awake()
	{
		player = new PlayerData();
		player.curShip = startShip;
		player.SetCoins(startCoins);
		player.SetFish(startFish);
		player.SetStamina(StaminaManager.Instance().maxStamina);
		// Exactly five pack flags, the number that Encode and Decode copy.
		player.googleShopPacks = new bool[5];
		player.nextRechargeTime = DateTime.Now;

		// One entry per TutorialStage value, all starting at 1.
		tutorials = new int[Enum.GetValues(typeof(TutorialStage)).Length];
		for (int i = 0; i < tutorials.Length; i++)
			tutorials[i] = 1;

		// Default table when none is set: 29 entries of 100, 200, ... 2900 exp, so the last level
		// is 30.
		if (levelExps == null || levelExps.Length == 0)
		{
			levelExps = new int[29];
			for (int i = 0; i < levelExps.Length; i++)
				levelExps[i] = 100 * (i + 1);
		}

		// Ship i gets id startShip + i and its art from shipArt, so ship 0 (id 100000) loads
		// "GamePlay/ship6". Only that ship starts bought.
		ships = new ShipData[shipArt.Length];
		shipPreview = new GameObject[shipArt.Length];
		for (int i = 0; i < ships.Length; i++)
		{
			ShipData s = new ShipData();
			s.id = startShip + i;
			s.name = shipNames[i];
			s.prefab = Resources.Load("GamePlay/ship" + shipArt[i], typeof(GameObject)) as GameObject;
			shipPreview[i] = Resources.Load("GamePlay/ship" + shipArt[i] + "_Previews", typeof(GameObject)) as GameObject;
			s.previewIndex = i;
			s.itemState = s.id == startShip ? ItemState.Bought : ItemState.Locked;
			s.speed = 100;
			s.SetLevel(0);
			s.cats = shipCats[i];
			// Empty levelup tables make the max level 0 until a ship config fills them.
			s.levelupCost = new LevelupCost[0];
			s.levelupShip = new LevelupShip[0];
			s.team = new CatTeam();
			s.team.weapons = new WeaponType[s.cats];
			for (int n = 0; n < s.cats; n++)
				s.team.weapons[n] = WeaponType.None;
			// cat n of the sub-ships goes into team place n (SubshipMenu.LoadAllCat)
			s.catsAndSubShips = new CatAndSubShip[s.cats];
			for (int n = 0; n < s.catsAndSubShips.Length; n++)
			{
				s.catsAndSubShips[n] = new CatAndSubShip();
				// Each shipSubshipCats row needs at least shipCats[i] entries; here the counts
				// match exactly.
				s.catsAndSubShips[n].cat = shipSubshipCats[i][n];
				// Places 0, 1 and 2 take the first three SubshipType values; any later place is a
				// Weapon sub-ship.
				s.catsAndSubShips[n].subShip = n < 3 ? (SubshipType)n : SubshipType.Weapon;
			}
			ships[i] = s;
		}
		// The first ship has two places, and it starts with its own two sub-ship cats aboard.
		ships[0].team.weapons[0] = WeaponType.BarrageLauncher;
		ships[0].team.weapons[1] = WeaponType.RepairRobot;

		// There is one prefab for each of the first three sub-ship types, loaded by the enum
		// value's name.
		subshipPrefab = new GameObject[3];
		for (int i = 0; i < subshipPrefab.Length; i++)
			subshipPrefab[i] = Resources.Load("GamePlay/Subship_" + (SubshipType)i, typeof(GameObject)) as GameObject;

		// There is one entry per ShipSkillType up to Armor, priced from skillCoins in that order,
		// so skillCoins needs at least Armor + 1 entries.
		shipSkills = new ShipSkillData[(int)ShipSkillType.Armor + 1];
		for (int i = 0; i < shipSkills.Length; i++)
		{
			ShipSkillData sk = new ShipSkillData();
			sk.type = (ShipSkillType)i;
			sk.itemState = ItemState.Bought;
			sk.coins = skillCoins[i];
			sk.skillObj = Resources.Load("GamePlay/Skill_" + sk.type, typeof(GameObject)) as GameObject;
			sk.graphics = MakeSprite("Skill_" + sk.type);
			shipSkills[i] = sk;
		}

		// Item ids: ITEM_0..3 by ItemType, ITEM_100..102 the foods, ITEM_200 + i the blueprint of
		// ship i, ITEM_300 + i the fossil of cat i up to RichCat. The blueprint of ship 100002 is
		// ITEM_202.
		List<ItemData> infos = new List<ItemData>();
		for (int i = 0; i < 4; i++)
			infos.Add(MakeItemData("ITEM_" + i, (ItemType)i, WeaponType.None, FoodType.None, 0));
		for (int i = 0; i < 3; i++)
			infos.Add(MakeItemData("ITEM_" + (100 + i), ItemType.Food, WeaponType.None, (FoodType)i, 0));
		for (int i = 0; i < ships.Length; i++)
			infos.Add(MakeItemData("ITEM_" + (200 + i), ItemType.Blueprint, WeaponType.None, FoodType.None, ships[i].id));
		for (int i = 0; i <= (int)WeaponType.RichCat; i++)
			infos.Add(MakeItemData("ITEM_" + (300 + i), ItemType.Fossil, (WeaponType)i, FoodType.None, 0));
		itemInfos = infos.ToArray();
	}

	// has ProfileManager apply the configs (newer saved ones first) and load the save file
	public virtual void Start()
	{
		ProfileManager pm = ProfileManager.Instance();
		// The configs come before FitTeams and OpenShips, which use each ship's cats and
		// requireLevel.
		pm.LoadShipConfigData();
		pm.LoadCatConfigData();
		pm.LoadItemConfigData();
		// the items' names and descriptions from the Item sheet, as the menus show them
		foreach (ItemData info in itemInfos)
		{
			info.name = Language.Get(info.id, "Item");
			info.item.desc = ItemManager.Instance().GetItemDescription(info.id);
		}
		pm.LoadMissionData();
		pm.LoadRewardConfigData();
		pm.LoadEnemyConfigData();
		FitTeams();
		OpenShips();
		pm.LoadOption();
		// LoadData is a coroutine: only its part up to the first yield runs before the two calls
		// below.
		StartCoroutine(pm.LoadData());
		pm.LoadAllLevelData();
		pm.LoadShopConfigData();
	}

	ItemData MakeItemData(string _id, ItemType _type, WeaponType _cat, FoodType _food, int _shipID)
	{
		ItemData d = new ItemData();
		d.id = _id;
		d.name = _id;
		d.item = new Item();
		d.item.itemID = _id;
		d.item.name = _id;
		d.item.type = _type;
		d.item.catType = _cat;
		d.item.foodType = _food;
		d.item.shipID = _shipID;
		d.graphics = MakeSprite(_id);
		return d;
	}

	// the icon of an item or ship item (the art that the scene held)
	exSprite MakeSprite(string _name)
	{
		// Each icon is an empty child of this object holding an exSprite, so it lives and dies
		// with the Database.
		GameObject g = new GameObject(_name);
		g.transform.parent = transform;
		return g.AddComponent(typeof(exSprite)) as exSprite;
	}

	// each ship's team has as many places as the ship takes cats
	public virtual void FitTeams()
	{
		for (int i = 0; i < ships.Length; i++)
		{
			// Places that still exist keep their cat, places past the new count are dropped, and
			// new places are None. A team [a, b] on a ship taking 3 cats becomes [a, b, None].
			WeaponType[] team = new WeaponType[ships[i].cats];
			for (int n = 0; n < team.Length; n++)
				team[n] = n < ships[i].team.weapons.Length ? ships[i].team.weapons[n] : WeaponType.None;
			ships[i].team.weapons = team;
		}
	}

	public virtual void Save()
	{
		// the player's items are the bag as it is now, also when it has been emptied
		player.itemsData = itemsDataList.ToArray();
		// The bag was copied into a new array above, so later bag changes reach the save only on
		// the next Save.
		ProfileManager.Instance().SaveData();
	}

	// the game may be closed while paused
	public virtual void OnApplicationPause(bool _pause)
	{
		// Unity passes true when the app goes to the background.
		if (_pause)
			Save();
	}

	public virtual void OnApplicationQuit()
	{
		Save();
	}

	// ---- coins, fish, stamina ----
	public virtual void AddCoins(int _coins)
	{
		// Gains go to coinsGet; losses are added to coinsSpend as positive amounts, so
		// AddCoins(-300) raises coinsSpend by 300.
		if (_coins > 0) player.coinsGet += _coins;
		else player.coinsSpend -= _coins;
		player.AddCoins(_coins);
		MenuSystem.Instance().infoMenu.UpdateCoinsText();
	}

	public virtual void AddFish(int _fish)
	{
		if (_fish > 0) player.fishGet += _fish;
		else player.fishSpend -= _fish;
		player.AddFish(_fish);
		MenuSystem.Instance().infoMenu.UpdateFishText();
	}

	public virtual void AddStamina(int _stamina)
	{
		player.AddStamina(_stamina);
		MenuSystem.Instance().infoMenu.UpdateStaminaText();
	}

	// ---- level and exp (the player's level counts from 1; PlayerData keeps it from 0) ----
	public virtual int GetPlayerLevel()
	{
		return player.GetLevel() + 1;
	}

	public virtual int GetPlayerMaxLevel()
	{
		return levelExps.Length + 1;
	}

	// the exp that the current level needs
	public virtual int GetCurLevelExp()
	{
		if (GetPlayerLevel() >= GetPlayerMaxLevel())
			return 0;
		// Level L needs levelExps[L - 1]; with the default table, level 1 needs 100.
		return levelExps[GetPlayerLevel() - 1];
	}

	public virtual float GetPlayerLevelProgress()
	{
		// At the top level GetCurLevelExp is 0, so full progress is returned instead of dividing
		// by it.
		if (GetPlayerLevel() >= GetPlayerMaxLevel())
			return 1;
		return Mathf.Clamp01((float)player.GetLevelExp() / GetCurLevelExp());
	}

	public virtual void AddLevelExp(int _exp)
	{
		int oldLevel = GetPlayerLevel();
		player.AddLevelExp(_exp);
		// Carries exp over several levels. With the default table, level 1 plus 350 exp becomes
		// level 2 with 250, then level 3 with 50.
		while (GetPlayerLevel() < GetPlayerMaxLevel() && player.GetLevelExp() >= GetCurLevelExp())
		{
			player.SetLevelExp(player.GetLevelExp() - GetCurLevelExp());
			player.AddLevel(1);
		}
		// No exp is kept at the top level.
		if (GetPlayerLevel() >= GetPlayerMaxLevel())
			player.SetLevelExp(0);
		LevelChanged(oldLevel);
	}

	public virtual void SetPlayerLevel(int _level)
	{
		int oldLevel = GetPlayerLevel();
		// Clamped to 1..max, and the exp already gained in the level is dropped.
		player.SetLevel(Mathf.Clamp(_level, 1, GetPlayerMaxLevel()) - 1);
		player.SetLevelExp(0);
		LevelChanged(oldLevel);
	}

	// a new level opens the stages (marked new) and offers the ships that it reaches
	protected virtual void LevelChanged(int _oldLevel)
	{
		int level = GetPlayerLevel();
		Level[] stages = EnemyManager.Instance().levels;
		// Only stages whose requireLevel falls in (old level, new level] are marked, so going down
		// marks none. SetCurStage clears the mark.
		for (int i = 0; stages != null && i < stages.Length; i++)
			if (stages[i].requireLevel > _oldLevel && stages[i].requireLevel <= level)
				PlayerPrefs.SetInt("StageState" + i, 1);
		OpenShips();
		MenuSystem.Instance().infoMenu.UpdateLevelText();
	}

	// the locked ships that the player's level reaches go on sale
	public virtual void OpenShips()
	{
		// Ships already bought or on sale are left as they are; only locked ones move.
		for (int i = 0; i < ships.Length; i++)
			if (ships[i].itemState == ItemState.Locked && ships[i].requireLevel <= GetPlayerLevel())
				ships[i].itemState = ItemState.OnSale;
	}

	// ---- stages ----
	public virtual Level GetStage(int _index)
	{
		return EnemyManager.Instance().levels[_index];
	}

	public virtual int GetCurStageIndex()
	{
		return player.curStage;
	}

	public virtual string GetCurStageName()
	{
		return Language.Get(string.Format("Level{0}_Name", player.curStage), "Level");
	}

	public virtual void SetCurStage(int _index)
	{
		player.curStage = _index;
		PlayerPrefs.SetInt("StageState" + _index, 0);
	}

	// a stage opened by a level-up that the player has not chosen yet
	public virtual bool CheckNewLevel()
	{
		Level[] stages = EnemyManager.Instance().levels;
		for (int i = 0; stages != null && i < stages.Length; i++)
			if (PlayerPrefs.GetInt("StageState" + i, 0) == 1)
				return true;
		return false;
	}

	// ---- ships ----
	public virtual ShipData GetShipByID(int _id)
	{
		for (int i = 0; i < ships.Length; i++)
			if (ships[i].id == _id)
				return ships[i];
		// Unknown ids give null, so player.curShip and any id passed to ShipUnlock must belong to
		// a ship in ships.
		return null;
	}

	public virtual ShipData GetCurShip()
	{
		return GetShipByID(player.curShip);
	}

	public virtual CatTeam GetCurTeam()
	{
		return GetCurShip().team;
	}

	public virtual void ShipUnlock(int _id)
	{
		ShipData ship = GetShipByID(_id);
		ship.itemState = ItemState.Bought;
		ship.newGet = true;
	}

	public virtual bool CheckNewShip()
	{
		for (int i = 0; i < ships.Length; i++)
			if (ships[i].newGet)
				return true;
		return false;
	}

	// ---- items ----
	// the item's info; its item is the bag's entry when the bag holds one, so that item.num is the count owned
	public virtual ItemData GetItemData(string _itemID)
	{
		for (int i = 0; i < itemInfos.Length; i++)
		{
			if (itemInfos[i].id != _itemID)
				continue;
			// The info's item is swapped for the bag entry, and with duplicate entries the last
			// one wins. An item not in the bag keeps whatever item it already held.
			for (int n = 0; n < itemsDataList.Count; n++)
				if (itemsDataList[n].itemID == _itemID)
					itemInfos[i].item = itemsDataList[n];
			return itemInfos[i];
		}
		return null;
	}

	public virtual ItemData GetBlueprintData(int _shipID)
	{
		for (int i = 0; i < itemInfos.Length; i++)
			if (itemInfos[i].item.type == ItemType.Blueprint && itemInfos[i].item.shipID == _shipID)
				return GetItemData(itemInfos[i].id);
		return null;
	}

	public virtual ItemData GetCatFossilData(WeaponType _cat)
	{
		for (int i = 0; i < itemInfos.Length; i++)
			if (itemInfos[i].item.type == ItemType.Fossil && itemInfos[i].item.catType == _cat)
				return GetItemData(itemInfos[i].id);
		return null;
	}

	// a fossil's cat or a blueprint's ship that the player already has
	public virtual bool ItemIsOwned(string _itemID)
	{
		ItemData data = GetItemData(_itemID);
		if (data == null)
			return false;
		if (data.item.type == ItemType.Fossil)
			return WeaponManager.Instance().GetState(data.item.catType) == ItemState.Bought;
		if (data.item.type == ItemType.Blueprint)
			return GetShipByID(data.item.shipID).itemState == ItemState.Bought;
		// Items other than fossils and blueprints never count as owned here.
		return false;
	}

	// ---- cats ----
	public virtual void CatUnlock(WeaponType _cat)
	{
		WeaponManager.Instance().weapons[(int)_cat].itemState = ItemState.Bought;
	}

	// after a game the team's cats are tired and the others rested; the mood (0 happy, 1 normal, 2 tired) follows
	public virtual void UpdateCatsMood()
	{
		WeaponManager wm = WeaponManager.Instance();
		// The points change once per catsMoodOn, while the mood below is worked out on every call.
		if (wm.catsMoodOn)
		{
			for (int i = 0; i < wm.weapons.Length; i++)
			{
				int change = wm.equipedWeapons.Contains(wm.weapons[i].type) ? -catMoodCost : catMoodCost;
				wm.weapons[i].moodPoint = Mathf.Clamp(wm.weapons[i].moodPoint + change, 0, wm.maxMoodPoint);
			}
			wm.catsMoodOn = false;
		}
		for (int i = 0; i < wm.weapons.Length; i++)
		{
			float rate = (float)wm.weapons[i].moodPoint / wm.maxMoodPoint;
			// With maxMoodPoint 100, 70 and up gives 0, 30 to 69 gives 1, and below 30 gives 2.
			wm.weapons[i].mood = rate >= 0.7f ? 0 : (rate >= 0.3f ? 1 : 2);
		}
	}

	// the bonuses of a game update, each given once
	public virtual void CheckUpdateBonus()
	{
		bool given = false;
		for (int i = 0; i < bonusRecords.Length; i++)
		{
			UpdateBonusRecord r = bonusRecords[i];
			if (r.@checked)
				continue;
			// Each bonus is marked before it is given, and the save happens only when some bonus
			// was given.
			r.@checked = true;
			AddFish(r.fish);
			AddCoins(r.coins);
			AddStamina(r.stamina);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"),
				string.Format(Language.Get("UpdateBonusTip", "Tip"), r.fish, r.coins, r.stamina));
			given = true;
		}
		if (given)
			Save();
	}

	// ---- sound ----
	public virtual void BgmOn()
	{
		SetVolumes(AudioManager.Instance().fxVol, 0.3f);
	}

	public virtual void BgmOff()
	{
		SetVolumes(AudioManager.Instance().fxVol, 0);
	}

	public virtual void SfxOn()
	{
		SetVolumes(0.3f, AudioManager.Instance().bgmVol);
	}

	public virtual void SfxOff()
	{
		SetVolumes(0, AudioManager.Instance().bgmVol);
	}

	protected virtual void SetVolumes(float _sfx, float _bgm)
	{
		AudioManager am = AudioManager.Instance();
		am.fxVol = _sfx;
		// The sound-effects volume also drives menu and voice, and the option is saved at once.
		am.menuVol = _sfx;
		am.voiceVol = _sfx;
		am.bgmVol = _bgm;
		GameManager.Instance().bgm.volume = _bgm;
		ProfileManager.Instance().SaveOption();
	}

	// silence while a video ad plays; MuteOff gives back the volumes
	public virtual void MuteOn()
	{
		// A second MuteOn would store the zeros as the volumes to give back, so it is ignored.
		if (mutedVolumes != null)
			return;
		AudioManager am = AudioManager.Instance();
		mutedVolumes = new float[] { am.fxVol, am.menuVol, am.voiceVol, am.bgmVol };
		am.fxVol = am.menuVol = am.voiceVol = am.bgmVol = 0;
		GameManager.Instance().bgm.volume = 0;
	}

	public virtual void MuteOff()
	{
		// MuteOff without an earlier MuteOn leaves the volumes alone.
		if (mutedVolumes == null)
			return;
		AudioManager am = AudioManager.Instance();
		am.fxVol = mutedVolumes[0];
		am.menuVol = mutedVolumes[1];
		am.voiceVol = mutedVolumes[2];
		am.bgmVol = mutedVolumes[3];
		GameManager.Instance().bgm.volume = am.bgmVol;
		mutedVolumes = null;
	}

	// ---- the result screen's picture of the game's end ----
	public virtual IEnumerator TakeScreenShot()
	{
		// Waits until the frame has been rendered.
		yield return new WaitForEndOfFrame();
		// The old texture is destroyed first, so only one shot is held at a time.
		DestroyShotScreen();
		screenShot = new Texture2D(Screen.width, Screen.height);
		screenShot.name = "ScreenShot";
	}

	public virtual void DestroyShotScreen()
	{
		if (screenShot != null)
			Destroy(screenShot);
		screenShot = null;
	}
}
