/*
 * Serializable data classes for ships, items, ship skills, player progress and level bonuses.
 * ShipData keeps its level as a string and derives upgrade costs, stats and sub-ship counts from
 * per-level arrays. It treats any level at or past the array length as maxed and returns
 * zero-valued entries for it. Its affordability check reads the player's coins and fish, plus a
 * blueprint count, through the Database singleton. PlayerData keeps several counters XOR-masked in
 * its fields, and its Get/Set/Add methods apply the mask. Encode and Decode return copies that
 * switch between masked and plain field contents.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CatTeam{
	/// <summary>
	/// Weapon types of the cats in a ship's crew; ShipData matches these against catsAndSubShips.
	/// </summary>
	public WeaponType[] weapons;
}
[System.Serializable]
public class LevelupCost{
	public int coins;
	public int fish;
	public int blueprint;

	public LevelupCost(){

	}

	/// <summary>
	/// Copies the three costs field by field into a separate instance.
	/// </summary>
	public LevelupCost(LevelupCost _lc){
		this.coins = _lc.coins;
		this.fish = _lc.fish;
		this.blueprint = _lc.blueprint;
	}
}

[System.Serializable]
public class LevelupShip{
	public int levelHP;
	public int levelDamage;
	public int levelCapacity;

	public LevelupShip(){
		
	}
	
	public LevelupShip(LevelupShip _ls){
		this.levelHP = _ls.levelHP;
		this.levelDamage = _ls.levelDamage;
		this.levelCapacity = _ls.levelCapacity;
	}
}

[System.Serializable]
public class CatAndSubShip{
	public WeaponType cat;
	public SubshipType subShip;
}

[System.Serializable]
public class ItemData
{
	public string name;
	public string id;
	public Item item;
	public exSprite graphics;
	public GameObject skillObj;
	public GameObject preview;

	/// <summary>
	/// Takes the first config entry whose itemID equals id; if none matches, item keeps its
	/// previous value.
	/// </summary>
	public virtual void LoadConfigData(ItemConfig _cfg)
	{
		for (int i = 0; i < _cfg.configData.Length; ++i)
		{
			if (_cfg.configData[i].itemID == id)
			{
				item = _cfg.configData[i];
				break;
			}
		}
	}
}

[System.Serializable]
public class ShipSkillData
{
	public int level;
	public ShipSkillType type;
	public exSprite graphics;
	public ItemState itemState = ItemState.Locked;
	public GameObject skillObj;
	public int fish;
	public int coins;
	public int count;
	public GameObject preview;
}

[System.Serializable]
public class ShipData
{
	public int id;
	public string name;
	public GameObject prefab;
	public ItemState itemState;
	public float speed;
	public int coins;
	public int fish;
	public int cats;
	public int slots;
	public float coldDown;	
	/// <summary>
	/// Level as a decimal string; GetLevel parses it, so it must hold an integer before any level,
	/// stat or cost method runs.
	/// </summary>
	public string level;
	public CatTeam team;
	public string description;
	/// <summary>
	/// Entry i is the cost of going from level i to i+1, so the array length is the maximum level.
	/// </summary>
	public LevelupCost[] levelupCost;
	/// <summary>
	/// Entry i is the stat gain from level i to i+1; stats at level n sum the base values with
	/// entries 0 to n-1.
	/// </summary>
	public LevelupShip[] levelupShip;
	public int levelHP;
	public int levelMaxHP;
	public int HP;
	public int levelDamage;
	public int levelMaxDamage;
	public int levelCapacity;
	public int levelMaxCapacity;
	public int requireLevel;
	public int previewIndex;
	public bool newGet=false;
	public int useTimes;
	public CatAndSubShip[] catsAndSubShips;

	public virtual GameObject GetPreview()
	{
		// previewIndex must be a valid index into the database's shipPreview list.
		return Database.Instance().shipPreview[previewIndex];
	}

	public virtual void AddUseTimes()
	{
		useTimes++;
	}
	
	/// <summary>
	/// Assigns the config's arrays by reference rather than copying them.
	/// </summary>
	public virtual void LoadConfig(ShipConfigData _shipData)
	{
		coins = _shipData.coins;
		fish = _shipData.fish;
		cats = _shipData.cats;		
		slots = _shipData.slots;
		coldDown = _shipData.coldDown;										
		levelupCost = _shipData.levelupCost;
		levelupShip = _shipData.levelupShip;
		requireLevel = _shipData.requireLevel;
		levelHP = _shipData.levelHP;
		levelMaxHP = _shipData.levelMaxHP;		
		levelDamage = _shipData.levelDamage;
		levelMaxDamage = _shipData.levelMaxDamage;	
		levelCapacity = _shipData.levelCapacity;		
		levelMaxCapacity = _shipData.levelMaxCapacity;
	}

	public virtual void SetLevel(int _level)
	{
		level = _level.ToString();
	}

	public virtual int GetLevel()
	{
		return int.Parse(level);
	}

	public virtual int GetMaxLevel()
	{
		return levelupCost.Length;
	}

	public virtual LevelupCost GetLevelupCost()
	{
		return GetLevelupCost(GetLevel());
	}

	//index start with 0
	public virtual LevelupCost GetLevelupCost(int _level)
	{
		// Levels at or beyond the array length get a fresh zero-cost entry instead of an
		// out-of-range read.
		if(_level >= GetMaxLevel()){
			LevelupCost lc = new LevelupCost ();
			lc.coins = 0;
			lc.fish = 0;
			lc.blueprint = 0;
			return lc; //max level can't levelup...
		}
		else{
			return levelupCost[_level];
		}
	}

	/// <summary>
	/// Counts how many consecutive level-ups from the current level the player can pay for, summing
	/// costs cumulatively. Example: at level 2 with max 5, coin costs 100, 200, 300 for indices 2
	/// to 4, and 250 coins, the total is 100 after index 2. After index 3 it is 300 &gt; 250, so
	/// the method returns 3 - 2 = 1.
	/// </summary>
	public virtual int GetAvailableLevelUpTimes()
	{
		if(GetLevel() >= GetMaxLevel())
			return 0;

		LevelupCost totalCost = new LevelupCost();
		totalCost.coins = 0;
		totalCost.fish = 0;
		totalCost.blueprint = 0;
		for (int i = GetLevel();i < GetMaxLevel(); i++) {
			totalCost.coins += GetLevelupCost(i).coins;
			totalCost.fish += GetLevelupCost(i).fish;
			totalCost.blueprint += GetLevelupCost(i).blueprint;

			// A level counts only if all three running totals stay within the player's coins, fish
			// and the blueprint count for this ship's id.
			if(totalCost.coins > Database.Instance().player.GetCoins()
			   || totalCost.fish > Database.Instance().player.GetFish()
			   || totalCost.blueprint > Database.Instance().GetBlueprintData(id).item.num)
			{
				return (i - GetLevel());
			}
		}

		return (GetMaxLevel() - GetLevel());;
	}

	public virtual void Levelup()
	{
		int level = GetLevel();
		level++;
		// Clamps at the maximum so repeated calls never go past the last cost entry.
		if (level > GetMaxLevel())
			level = GetMaxLevel();
		SetLevel(level);
	}

	public virtual void LevelupMax()
	{
		SetLevel(GetMaxLevel());
	}

	public virtual int GetHPByLevel(int _level)
	{
		int ret = levelHP;
		// Entries at or past max level add zero via GetLevelupShip, so levels above max give the
		// max-level value.
		for (int i = 0; i < _level; ++i) {
			ret += GetLevelupShip(i).levelHP;
		}
		return ret;
	}

	public virtual int GetDamageByLevel(int _level)
	{
		int ret = levelDamage;
		for (int i = 0; i < _level; ++i) {
			ret += GetLevelupShip(i).levelDamage;
		}
		return ret;
	}

	public virtual int GetDamage()
	{
		return GetDamageByLevel(GetLevel());
	}

	public virtual int GetHP()
	{
		return GetHPByLevel(GetLevel());
	}

	public virtual int GetCapacity()
	{
		int ret = levelCapacity;
		// Same accumulation as GetHPByLevel, but always for the current level.
		for (int i = 0; i < GetLevel(); ++i) {
			ret += GetLevelupShip(i).levelCapacity;
		}
		return ret;
	}

	public virtual LevelupShip GetLevelupShip()
	{
		return GetLevelupShip(GetLevel());
	}

	public virtual LevelupShip GetLevelupShip(int _level)
	{
		if(_level >= GetMaxLevel()){
			LevelupShip ls = new LevelupShip();
			ls.levelHP = 0;
			ls.levelDamage = 0;
			ls.levelCapacity = 0;
			return ls; //max level can't levelup...
		}
		else{
			return levelupShip[_level];
		}
	}

	/// <summary>
	/// For each catsAndSubShips entry of the given type, counts how many team weapons equal its
	/// cat, so a weapon listed twice in the team counts twice.
	/// </summary>
	public virtual int GetSubShipNum(SubshipType _subShipType)
	{
		int subShipNum = 0;
		for (int i = 0; i <  catsAndSubShips.Length; ++i) {
			if(catsAndSubShips[i].subShip == _subShipType)
			{
				for (int j = 0; j <  team.weapons.Length; ++j) {
					if(catsAndSubShips[i].cat == team.weapons[j]){
						subShipNum++;
					}
				}
			}
		}
		return subShipNum;
	}
	
	/// <summary>
	/// Counts entries of the type regardless of which cats are in the team.
	/// </summary>
	public virtual int GetTotalSubShipNum(SubshipType _subShipType)
	{
		int subShipNum = 0;
		for (int i = 0; i < catsAndSubShips.Length; ++i) {
			if(catsAndSubShips[i].subShip == _subShipType)
				subShipNum++;
		}

		return subShipNum;
	}
	
	/// <summary>
	/// True when the weapon appears as a cat in some catsAndSubShips entry and also in
	/// team.weapons.
	/// </summary>
	public virtual bool CatInSubship(WeaponType _weapon)
	{
		for (int i = 0; i < catsAndSubShips.Length; ++i) {
			for (int j = 0; j <  team.weapons.Length; ++j) {
				if(catsAndSubShips[i].cat == _weapon && team.weapons[j] == _weapon){
					return true;
				}
			}
		}
		return false;
	}
}

[System.Serializable]
public class PlayerData
{
	public string userID;
	public int curShip;
	public int curStage;
	public int bestScore = 0;

	public int coinsGet = 0;
	public int coinsSpend = 0;
	public int fishGet = 0;
	public int fishSpend= 0;
	public float totalTime= 0;
	public int playTimes= 0;

	public bool rated = false;

	/// <summary>
	/// XOR mask for the counters below; Encode and Decode reset it on the source object before
	/// copying it.
	/// </summary>
	public int mask;
	public int distance; 
	public int coins; 
	public int fish;
	public int stamina;
	public bool[] googleShopPacks;
	public DateTime nextRechargeTime;
	public int level;
	public int levelExp;
	/// <summary>
	/// True when distance, coins, fish, stamina, level and levelExp hold masked values, which is
	/// the form the Get/Set/Add methods expect.
	/// </summary>
	public bool encode =false;
	public ShipSkillType item = ShipSkillType.None;
	public Item[] itemsData;
	public int dailyLevelDay;
	public int presentInfo;
	public int newData;
	public bool infiniteStamina = false;

	/// <summary>
	/// Builds a new instance with the shared fields copied. itemsData is the same array reference,
	/// while googleShopPacks is rebuilt at length 5, padded with false or truncated.
	/// </summary>
	public virtual PlayerData Encode()
	{
		PlayerData data = new PlayerData();
		int t =0;
		mask = 18;
		data.userID = this.userID;
		data.curShip = this.curShip;
		data.bestScore = bestScore;
		data.coinsGet = coinsGet;
		data.coinsSpend = coinsSpend;
		data.fishGet = fishGet;
		data.fishSpend= fishSpend;
		data.totalTime= totalTime;
		data.playTimes= playTimes;
		data.rated = rated;
		
		// The copy's mask must be set before the Set calls below, since they XOR with the copy's
		// own mask.
		data.mask = this.mask;
		data.item = this.item;
		data.itemsData = this.itemsData;
		data.presentInfo = presentInfo;
		//note: get google indoor-pack flags
		data.googleShopPacks = new bool[5];

		data.newData = newData;
		data.infiniteStamina = infiniteStamina;

		for (t = 0; t < 5; t++) {
			if (googleShopPacks != null && t < googleShopPacks.Length)
				data.googleShopPacks[t] = googleShopPacks[t];
			else
				data.googleShopPacks[t] = false;
		}
		data.nextRechargeTime = this.nextRechargeTime;
		data.curStage = this.curStage;
		data.dailyLevelDay = this.dailyLevelDay;

		// Already-masked values are copied raw so a second Encode does not mask them again.
		if (this.encode){
			if (Stats.Analytics.DEBUG)
				Debug.LogError("already encoded !");
			data.distance = this.distance;
			data.fish = this.fish;
			data.coins = this.coins;
			data.level = this.level;
			data.levelExp = this.levelExp;
			data.stamina = this.stamina;
		}else{
			data.encode = true; // XOR!
			// Each Set XORs the plain value with the mask. Example: 100 coins with mask 18 are
			// stored as 118.
			data.SetDistance (this.distance);
			data.SetFish (this.fish); 
			data.SetCoins (this.coins); 
			data.SetLevel (this.level);
			data.SetLevelExp (this.levelExp);
			data.SetStamina (this.stamina);
		}
		return data;
	}
	

	//XOR
	public virtual PlayerData Decode()
	{
		PlayerData data = new PlayerData();
		int t = 0;
		mask = 18;
		data.userID = this.userID;
		data.curShip = this.curShip;
		data.bestScore = bestScore;
		data.coinsGet = coinsGet;
		data.coinsSpend = coinsSpend;
		data.fishGet = fishGet;
		data.fishSpend= fishSpend;
		data.totalTime= totalTime;
		data.playTimes= playTimes;
		data.rated = rated;
			
		data.mask = this.mask;
		data.item = this.item;
		data.itemsData = this.itemsData;
		data.presentInfo = presentInfo;
		data.googleShopPacks = new bool[5];
		data.newData = newData;
		data.infiniteStamina = infiniteStamina;

		for (t = 0; t < 5; t++) {
			if (googleShopPacks != null && t < googleShopPacks.Length)
				data.googleShopPacks[t] = googleShopPacks[t];
			else
				data.googleShopPacks[t] = false;
		}
		data.nextRechargeTime = this.nextRechargeTime;
		data.curStage = this.curStage;
		data.dailyLevelDay = this.dailyLevelDay;
		
		// An unmasked source is copied raw, so decoding twice leaves the values unchanged.
		if (!this.encode){
			if (Stats.Analytics.DEBUG)
				Debug.LogWarning("already decoded !");
			data.distance = this.distance;
			data.fish = this.fish;
			data.coins = this.coins;
			data.level = this.level;
			data.levelExp = this.levelExp;
			data.stamina = this.stamina;
		}else{
			data.encode = false; // XOR!
			data.SetDistance (this.distance);
			data.SetFish (this.fish); 
			data.SetCoins (this.coins); 
			data.SetLevel (this.level);
			data.SetLevelExp (this.levelExp);
			data.SetStamina (this.stamina);
		}
		return data;
	}

	public virtual int GetStamina()
	{
		// XOR with the same mask is its own inverse, so Get returns what Set stored.
		return (this.stamina^this.mask);
	}

	public virtual void SetStamina(int _stamina){
		this.stamina = (_stamina^this.mask);
	}

	public virtual void AddStamina(int _stamina)
	{
		// Unmasks, adds and masks again; a negative amount subtracts.
		this.SetStamina(GetStamina() + _stamina);
	}

	public virtual int GetLevelExp(){
		return (this.levelExp^this.mask);
	}

	public virtual void SetLevelExp(int _levelExp){
		this.levelExp = (_levelExp^this.mask);
	}

	public virtual void AddLevelExp(int _levelExp)
	{
		this.SetLevelExp(GetLevelExp() + _levelExp);
	}

	public virtual void SetLevel(int _level){
		this.level = (_level^this.mask);
	}

	public virtual int GetLevel(){
		return (this.level^this.mask);
	}

	public virtual void AddLevel(int _level)
	{
		this.SetLevel(GetLevel() + _level);
	}

	public virtual void SetDistance(int _distance){
		this.distance = (_distance^this.mask);
	}

	public virtual int GetDistance(){
		return (this.distance^this.mask);
	}

	public virtual void SetCoins(int _coins){
		this.coins = (_coins^this.mask);
	}

	public virtual void SetFish(int _fish){
		this.fish = (_fish^this.mask);
	}

	public virtual int GetCoins(){
		return (this.coins^this.mask);
	}

	public virtual int GetFish(){
		return (this.fish^this.mask);
	}

	public virtual void AddDistance(int _distance)
	{
		this.SetDistance(GetDistance() + _distance);
	}

	public virtual void AddCoins(int _coins)
	{
		this.SetCoins(GetCoins() + _coins);
	}

	public virtual void AddFish(int _fish)
	{
		this.SetFish(GetFish() + _fish);
	}
}



[System.Serializable]
public class LevelBonus
{
	/// <summary>
	/// Reward amounts; all default to zero.
	/// </summary>
	public int coins = 0;
	public int fish = 0;
	public int stamina = 0;
}
