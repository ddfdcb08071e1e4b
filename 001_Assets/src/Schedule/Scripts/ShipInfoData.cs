using System;

// One ship in the save file (GameData.ships, in Database.ships order).
[Serializable]
public class ShipInfoData
{
	public int id;
	public int level;
	public ItemState itemState;
	public CatTeam team;
	public bool newGet;
	public int useTimes;

	public ShipInfoData()
	{
	}

	public ShipInfoData(ShipData _ship)
	{
		id = _ship.id;
		level = _ship.GetLevel();
		itemState = _ship.itemState;
		team = new CatTeam();
		team.weapons = (WeaponType[])_ship.team.weapons.Clone();
		newGet = _ship.newGet;
		useTimes = _ship.useTimes;
	}
}
