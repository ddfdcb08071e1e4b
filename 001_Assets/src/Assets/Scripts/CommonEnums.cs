/*
 * Declares the shared enumerations for damage kinds, time of day, ship skills and items, menus,
 * weapons, enemies and their paths, missions, shop and transaction states, game modes, rewards and
 * tutorial stages. Each is marked Serializable and holds no logic. Several pin explicit numbers,
 * and sentinel members such as None or All sit outside the normal consecutive run (99, 100, 101,
 * 999). Unity stores enum fields by integer value, so renumbering or reordering members changes
 * what saved data means.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public enum HurtType
{
	None		=0,
	Beam		=1,
	Shell		=2,
	Explosion	=3,
	Suicide		=4,
	Freeze		=5
}

[Serializable]
public enum DayTime
{
	Day		= 0,
	Dusk	= 1,
	Night	= 2
}

[Serializable]
public enum ShipSkillType
{
	/// <summary>
	/// None is 99 while the real skills run 0 to 8, so None is neither zero nor the lowest value;
	/// an unassigned field of this type defaults to Shield, not None.
	/// </summary>
	None	= 99,
	Shield	= 0,
	Slot	= 1,
	Health	= 2,
	Boost	= 3,
	Energy	= 4,
	Cannon	= 5,
	Armor	= 6,
	Blueprint = 7,
	Fossil = 8
}

[Serializable]
public enum Placement
{
	catSlot = 0,
	catUpgrade = 1,
	reborn = 2,
	shipUpgrade = 3
};

[Serializable]
public enum MessageBoxType
{
	YN = 0,
	OK = 1,
	Message= 2,
	Choose= 3
};

[Serializable]
public enum LevelBgmEnum
{
	Level0 = 0,
	Level1 = 1,
	Level2 = 2
};



[Serializable]
public enum FreeButtonStatus
{
	show	= 0,
	gray	= 1,
	hide	= 2
};

[Serializable]
public enum Menu
{
	Game	= 0,
	Base	= 1,
	Title	= 2,
	StoryModeMenu = 3,
    CatSlotMenu = 4
};

[Serializable]
public enum BossPart
{
	MachineGun,
	Missile
}

[Serializable]
public enum WeaponType
{
	/// <summary>
	/// Values are implicit from 0, so Kitties is 15 and None is pinned at 100; inserting a member
	/// before Kitties renumbers every later weapon.
	/// </summary>
	BarrageLauncher,
	BeamGun,
	Funnel,
	MachineGun,
	MissleLauncher,
	RepairRobot,
	FrozenGun,
	LaserGun,
	FireGun,
	Nurse,
	Robot,
	Dragonball,
	PandaCat,
	RepairCat,
	RichCat,
	Kitties,
	None=100
}

[Serializable]
public enum WeaponFlag
{
	Player,
	Enemy
}

[Serializable]
public enum ChestType
{
	None = 0,
	/// <summary>
	/// Coin, Fish and Item continue on from None, so they are 1, 2 and 3.
	/// </summary>
	Coin,
	Fish,
	Item
}



[Serializable]
public enum PresentType
{
	Free = 0,
	Newbie,
	Cat,
	Luxury,
	Ship,
	Fish,
	SmallFish
}

[Serializable]
public enum TransactionState
{
	Todo	= 0,
	Done	= 1,
	NotDeal = 2
}

[Serializable]
public enum EnemyType
{
	/// <summary>
	/// Values are implicit from 0 and end with EnemyMissile3 at 22; All, EnemyBossAll and None
	/// (100, 101, 999) stay outside that run.
	/// </summary>
	EnemyBomb,
	EnemyBoss01,
	EnemyMissile,
	EnemyMSGun,
	EnemyJetpack,
	EnemyBomber,
	EnemySnowman,
	EnemyBomb2,
	EnemyBoss05_Bomb,
	TutorialEnemy,
	EnemyRockBig,
	EnemyMine,
	EnemyMGGun2,
	NotUse4,
	EnemyBoss02_Weapon,
	EnemyBoss03_Beam,
	EnemyBoss04_King,
	BunesShip,
	EnemyRock,
	EnemyMissile2,
	EnemyBoss0_NoGun,
	EnemyInnerBomb,
	EnemyMissile3,
	All = 100,
	EnemyBossAll = 101,
	None = 999
}

[Serializable]
public enum EnemyPath
{
	Straight,
    Sin,
    UpDownPath,
    ThrowPath,
    ZPath,
    ThrowPath2,
    Straight2,
    Boss01,
    Boss01Enemy,
    RunPath,
    SnakePath,
    RunUpPath,
    RunDownPath,
    TestPath,
    RunUpPath2,
    RunDownPath2,
    RunSnakePath,
    RunBackPath,
    RunBackPath2,
    RunBackSin,
    RunBackCircle,
    FleetPath,
    FleetPath2,
    BombPath
}

[Serializable]
public enum EMissionType
{
    /// <summary>
    /// Values run implicitly from KillEnemies at 0 to UseSpecificShip at 32, so stored numbers stay
    /// stable only when new kinds are appended at the end.
    /// </summary>
    KillEnemies,
    EarnCoins,
    FlyDistance,
    CannonFired,
    CrashEnemies,
    FlyTime,
    UseCats,
    DiscardCats,
    SurviveShipHit,
    FlyDistanceNoShooting,
    FlyDistanceNoRepairing,
    TotalComboCount,
    ComboChain,
    ShipLevel,
    GameoverContinue,
    ExchangeCat,
    CatsLevel,
    UseItem,
    NewCat,
    NewShip,
    FrozenKillEnemies,
    KillEnemiesWithWeapon,
    AllKill,
    FinishLevel,
    FreezeEnemy,
    NoCatDie,
    NoCannonFired,
    HPPercentLeft,
    NotUseWeapon,
    LessEnemyCrash,
    FinishLevelInTime,
    UseSpecificCat,
    UseSpecificShip
}


[Serializable]
public enum ScrollingDirection
{
	Vertical,
	Horizontal
};

[Serializable]
public enum ShopNetworkState
{
	Success,
	Loading,
	Failed
}
[Serializable]
 public enum GameMode
{
	Endless	= 0,
	Arcade	= 1,
	Sequences = 2,
	Tutorial = 3,
	Story =4,
    DailyLevel =5,
    RunEndless = 6
}

[Serializable]
public enum ItemType{
    /// <summary>
    /// The names match ShipSkillType but the numbers differ (Cannon is 1 here and 5 there), so
    /// casting one enum to the other yields a different member; the default value is Shield.
    /// </summary>
    None = 99,
    Shield = 0,
    Cannon = 1,
    Boost = 2,
    Armor = 3,
    Food = 4,
    Blueprint = 5,
    Fossil = 6
}

[Serializable]
public enum ItemState{
	Hide	= 0,
	Locked	= 1,
	OnSale	= 2,
	Bought	= 3
}

[Serializable]
public enum CatFood
{
	Cookie = 0,
	Can = 1,
	Salmon = 2
}

[Serializable]
public enum TweenType
{
	Color		= 0,
	BorderSize	= 1,
	Speed		= 2
}

[Serializable]
public enum FoodType{
	None	= 100,
	Small	= 0,
	Medium	= 1,
	Large	= 2
}

[Serializable]
public enum ERewardType
{
	Coins,
	Fish,
	Item,
	Stamina,
	Exp
}

[Serializable]
public enum SubshipType{
    None	= 99,
    Weapon    = 0,
    Repair =1,
    Gold = 2
}

[Serializable]
public enum OfferwallSource{
	TapJoy,
	SponsorPay,
	POPcorn
}

[Serializable]
public enum TutorialStage{
	Gameplay = 0,
	UpgradeCat = 1,
	SlotCat = 2,
	UpgradeShip = 3,
	FeedCat = 4,
	Item = 5,
	Departure = 6,
	SelectNewCat = 7,
	GetGift = 8,
	UnlockEndless = 9,
	ExchangeNewCat=10
}
