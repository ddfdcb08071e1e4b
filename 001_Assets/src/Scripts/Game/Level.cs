using UnityEngine;
using System;

// one level of EnemyManager.levels: the endless stages, the tutorial and the story levels
// (Resources/Config/level); saved by ProfileManager.SaveLevelData with its missions' clear state
[Serializable]
public class Level {
	public int version;
	public string name;
	public GameMode mode;
	public int requireLevel;
	public float coinsFactor = 1;
	public float expFactor = 1;
	public DayTime dayTime;
	public int background;
	public string shipInfo = string.Empty;		// JSON {"ship id": level} the level assigns, empty: the player's ship
	public string catInfo = string.Empty;		// JSON {"WeaponType": level} the level assigns, empty: the player's team
	public MissionDetail[] missionList = new MissionDetail[0];	// story: [0] finish the level, [1..2] the other stars
	public EnemyWave[] waves = new EnemyWave[0];

	public virtual GameObject GetPreview() {
		// Background 2 loads "UI/LevelPreview2"; a missing prefab gives null.
		return Resources.Load("UI/LevelPreview" + background, typeof(GameObject)) as GameObject;
	}

	public virtual string GetShipInfo() {
		// A null from the JSON reads as empty, which means the player's own ship is used.
		return shipInfo ?? string.Empty;
	}

	public virtual string GetCatInfo() {
		return catInfo ?? string.Empty;
	}

	/// <summary>
	/// The number of cleared missions, from 0 to missionList.Length.
	/// </summary>
	public virtual int GetMissionCompleteNum() {
		int clearCount = 0;
		for (int i = 0; i < missionList.Length; i++) {
			if (missionList[i].IsClear())
				clearCount++;
		}
		return clearCount;
	}
}
