/*
 * Tracks mission progress for the main chain, where missionList is indexed by curMissionIndex, and
 * for a working list, missions, which holds the loaded level's missions plus the current main
 * mission. Game code calls the Report methods, and each one walks only that working list to add to
 * or raise the progress of matching mission types. Private counters collect what whole-level
 * conditions need; CheckMissionFinished reads them after OnGameStart has reset them. The finish
 * checks then save the level through ProfileManager, while SaveMissionState and LoadMissionState
 * persist the chain's progress as one int per mission.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// The missions: the main chain (missionList, one at a time, curMissionIndex) and the current story level's
// missions. The game reports what happens; a mission whose goal is reached is cleared at once, the
// conditions of a whole level (no cat died, no cannon fired, ...) when the level is finished.
[Serializable]
public class MissionManager : MonoBehaviour {
	[NonSerialized]
	private static MissionManager instance = null;

	/// <summary>
	/// The main chain; when it is null at Awake or at LoadMissionState, it is taken from
	/// ConfigHelper's mission config.
	/// </summary>
	public MissionDetail[] missionList;
	public int curMissionIndex = 0;
	/// <summary>
	/// Every report reads only this list, so a mission that is not in it gains no progress.
	/// </summary>
	public List<MissionDetail> missions = new List<MissionDetail>();	// tracked in this game

	private Level curLevel = null;
	/// <summary>
	/// Set by OnGameStart and cleared by onGameEnd; Update only adds to gameTime while it is set.
	/// </summary>
	private bool inGame = false;
	private float gameTime = 0;
	/// <summary>
	/// These four counters are reset by OnGameStart or by the Init methods and are read only by
	/// CheckMissionFinished.
	/// </summary>
	private int cannonFired = 0;
	private int enemyCrash = 0;
	private int enemyRun = 0;
	private int catDie = 0;
	/// <summary>
	/// Filled by ReportNotUseWeapon; CheckMissionFinished clears every unfinished mission that is
	/// in it.
	/// </summary>
	private List<MissionDetail> weaponNotUsed = new List<MissionDetail>();

	public static MissionManager Instance() {
		if (instance == null)
			instance = FindObjectOfType(typeof(MissionManager)) as MissionManager;
		return instance;
	}

	public virtual void Awake() {
		InitMissionList();
	}

	void InitMissionList() {
		if (missionList == null)
			missionList = ConfigHelper.Instance().missionConfig.configData;
	}

	public virtual void Update() {
		if (inGame)
			gameTime += Time.deltaTime;
	}

	#region main missions
	public virtual MissionDetail GetCurMission() {
		// Past the end of the chain the last mission is returned; with 5 missions and an index of
		// 7, that is index 4.
		return missionList[Mathf.Clamp(curMissionIndex, 0, missionList.Length - 1)];
	}

	// the last mission of the chain repeats
	public virtual void SetNextMission() {
		// With 5 missions the index stops at 4, and each further call resets mission 4 so it can
		// be played again.
		if (curMissionIndex < missionList.Length - 1)
			curMissionIndex++;
		else
			GetCurMission().Reset();
	}

	public virtual void UpdateMainMission() {
		// Every chain mission is removed first, so after the index advances only the new current
		// one is in the list, with no duplicate.
		for (int i = 0; i < missionList.Length; i++)
			missions.Remove(missionList[i]);
		if (!GetCurMission().IsClear())
			missions.Add(GetCurMission());
		// These are reported again so that a newly added mission picks up ship level, cat count
		// and cat levels the player already has.
		ReportShipLevel();
		ReportNewCat();
		ReportCatsLevel();
	}

	public virtual int[] SaveMissionState() {
		if (missionList == null) return new int[0];
		int[] state = new int[missionList.Length];
		for (int i = 0; i < missionList.Length; i++)
			state[i] = missionList[i].progress;
		return state;
	}

	public virtual void LoadMissionState(int[] _state) {
		InitMissionList();
		// A shorter state leaves the later missions untouched, and extra entries are ignored.
		if (_state == null) return;
		for (int i = 0; i < missionList.Length && i < _state.Length; i++) {
			// The mission is reset before its progress is set, so no earlier progress or clear
			// state is carried over.
			missionList[i].Reset();
			missionList[i].SetProgress(_state[i]);
		}
	}
	#endregion

	#region texts
	public virtual string GetCurMissionDescription() {
		return GetMissionDescription(GetCurMission());
	}

	public virtual string GetMissionDescription(MissionDetail _mission) {
		string target = string.Empty;
		// The target is the first that is set: cat, item, ship, then enemy; with none set it stays
		// empty. The format's {0} is the goal and {1} is the target.
		if (_mission.weaponType != WeaponType.None)
			target = Language.Get(_mission.weaponType.ToString(), "Cat");
		else if (_mission.skillType != ShipSkillType.None)
			target = Language.Get(_mission.skillType.ToString(), "Item");
		else if (_mission.shipID != 0)
			target = Database.Instance().GetShipByID(_mission.shipID).name;
		else if (_mission.enemyType != EnemyType.All)
			target = Language.Get(_mission.enemyType.ToString(), "Enemy");
		return string.Format(Language.Get("Mission_" + _mission.type, "Mission"), _mission.goal, target);
	}

	public virtual float GetProgress(MissionDetail _mission) {
		// The Max guards against a goal of 0; progress 30 with goal 20 gives 1.5, which is clamped
		// to 1.
		return Mathf.Clamp01((float)_mission.progress / Mathf.Max(_mission.goal, 1));
	}

	public virtual GameObject GetCurMissionIcon() {
		return Resources.Load("UI/MissionIcon/" + GetCurMission().type, typeof(GameObject)) as GameObject;
	}
	#endregion

	#region game
	// the missions of a level: a story level's own ones and the current main mission
	public virtual void LoadMission(Level _level) {
		curLevel = _level;
		missions.Clear();
		missions.AddRange(_level.missionList);
		// The main mission is added after the level's own missions, and only when it is not
		// already cleared.
		if (!GetCurMission().IsClear())
			missions.Add(GetCurMission());
	}

	public virtual void OnGameStart() {
		inGame = true;
		gameTime = 0;
		cannonFired = 0;
		enemyCrash = 0;
		enemyRun = 0;
		catDie = 0;
		foreach (MissionDetail m in missions) {
			// These missions must be done within one game, so their progress restarts each game;
			// cleared ones keep theirs.
			if (m.inOneGame && !m.IsClear())
				m.progress = 0;
		}
	}

	public virtual void onGameEnd() {
		// The guard means the totals are reported once, even when CheckMissionFinished calls this
		// after the game already ended.
		if (!inGame) return;
		inGame = false;
		ScoreManager sm = ScoreManager.Instance();
		Report(EMissionType.EarnCoins, (int)sm.GetTotalCoins());
		Report(EMissionType.FlyDistance, (int)sm.GetDistance());
		Report(EMissionType.FlyTime, (int)gameTime);
	}

	// a story level is finished: count the game and check the conditions of the whole level
	public virtual void CheckMissionFinished() {
		onGameEnd();
		foreach (MissionDetail m in missions) {
			if (m.IsClear()) continue;
			// For LessEnemyCrash with goal 3, 2 crashes clear it and 4 do not.
			if ((m.type == EMissionType.NoCatDie && catDie == 0)
				|| (m.type == EMissionType.NoCannonFired && cannonFired == 0)
				|| (m.type == EMissionType.LessEnemyCrash && enemyCrash <= m.goal)
				|| (m.type == EMissionType.AllKill && enemyRun == 0)
				|| weaponNotUsed.Contains(m))
				m.SetClear(true);
		}
		SaveLevel();
	}

	public virtual void ReportFinishLevel() {
		foreach (MissionDetail m in missions) {
			if (m.type == EMissionType.FinishLevel
				|| (m.type == EMissionType.FinishLevelInTime && gameTime <= m.goal))
				m.SetClear(true);
		}
		SaveLevel();
	}

	public virtual void ReportFinishLevelHealthPercentLeft(float _percent) {
		foreach (MissionDetail m in missions) {
			// _percent is a fraction, so 0.45 becomes 45 and clears a goal of 40.
			if (m.type == EMissionType.HPPercentLeft && _percent * 100 >= m.goal)
				m.SetClear(true);
		}
		SaveLevel();
	}

	void SaveLevel() {
		// When curLevel is not among EnemyManager's levels, the index is -1 and nothing is saved.
		int index = Array.IndexOf(EnemyManager.Instance().levels, curLevel);
		if (index >= 0)
			ProfileManager.Instance().SaveLevelData(index);
	}

	// adds _num to the missions of _type
	void Report(EMissionType _type, int _num) {
		foreach (MissionDetail m in missions) {
			// A zero amount is skipped, so an empty game adds nothing.
			if (m.type == _type && _num != 0)
				m.AddProgress(_num);
		}
	}

	// the missions of _type reach _num
	void ReportReach(EMissionType _type, int _num) {
		foreach (MissionDetail m in missions) {
			// Progress is only ever raised: a chain of 3 leaves a progress of 5 as it is.
			if (m.type == _type && _num > m.progress)
				m.SetProgress(_num);
		}
	}
	#endregion

	#region reports
	public virtual void ReportShipLevel() {
		ReportReach(EMissionType.ShipLevel, Database.Instance().GetCurShip().GetLevel() + 1);
	}

	public virtual void ReportNewCat() {
		ReportReach(EMissionType.NewCat, WeaponManager.Instance().GetCatCount());
	}

	public virtual void ReportCatsLevel() {
		WeaponManager wm = WeaponManager.Instance();
		foreach (MissionDetail m in missions) {
			if (m.type != EMissionType.CatsLevel) continue;
			for (int i = 0; i < wm.weapons.Length; i++) {
				// Index i is cast to WeaponType, which relies on weapons being ordered by type; a
				// mission with no cat type takes the highest level of any bought cat.
				if (wm.weapons[i].itemState == ItemState.Bought && (m.weaponType == WeaponType.None || m.weaponType == (WeaponType)i)
					&& wm.weapons[i].GetLevel() + 1 > m.progress)
					m.SetProgress(wm.weapons[i].GetLevel() + 1);
			}
		}
	}

	// the team of this game lacks the cat: cleared when the level is finished
	public virtual void ReportNotUseWeapon() {
		weaponNotUsed.Clear();
		foreach (MissionDetail m in missions) {
			if (m.type == EMissionType.NotUseWeapon && !GameManager.Instance().HasCat(m.weaponType))
				weaponNotUsed.Add(m);
		}
	}

	public virtual void ReportSpecificCat() {
		foreach (MissionDetail m in missions) {
			if (m.type == EMissionType.UseSpecificCat && GameManager.Instance().HasCat(m.weaponType))
				m.AddProgress(1);
		}
	}

	public virtual void ReportSpecificShip() {
		foreach (MissionDetail m in missions) {
			if (m.type == EMissionType.UseSpecificShip && GameManager.Instance().GetCurShipID() == m.shipID)
				m.AddProgress(1);
		}
	}

	public virtual void InitLessEnemyCrash() {
		enemyCrash = 0;
	}

	public virtual void InitEnemyRun() {
		enemyRun = 0;
	}

	public virtual void InitNoFireCanon() {
		cannonFired = 0;
	}

	public virtual void InitNoCatDie() {
		catDie = 0;
	}

	public virtual void ReportCannonFired() {
		cannonFired++;
		Report(EMissionType.CannonFired, 1);
	}

	public virtual void ReportEnemyCollision(EnemyType _type) {
		// Every collision counts towards LessEnemyCrash, whatever the enemy type; only
		// CrashEnemies is filtered by type.
		enemyCrash++;
		foreach (MissionDetail m in missions) {
			if (m.type == EMissionType.CrashEnemies && IsEnemy(m, _type))
				m.AddProgress(1);
		}
	}

	public virtual void ReportEnemyRun() {
		enemyRun++;
	}

	public virtual void ReportGameoverContinue() {
		Report(EMissionType.GameoverContinue, 1);
	}

	public virtual void ReportShipSkill(ShipSkillType _skill) {
		foreach (MissionDetail m in missions) {
			if (m.type == EMissionType.UseItem && (m.skillType == ShipSkillType.None || m.skillType == _skill))
				m.AddProgress(1);
		}
	}

	public virtual void ReportKillEnemy(EnemyType _type, WeaponType _weapon, bool _frozen) {
		foreach (MissionDetail m in missions) {
			if (!IsEnemy(m, _type)) continue;
			// One kill can advance several missions of different types at once.
			if (m.type == EMissionType.KillEnemies
				|| (m.type == EMissionType.FrozenKillEnemies && _frozen)
				|| (m.type == EMissionType.KillEnemiesWithWeapon && m.weaponType == _weapon))
				m.AddProgress(1);
		}
	}

	public virtual void ReportFreezeEnemy() {
		Report(EMissionType.FreezeEnemy, 1);
	}

	public virtual void ReportCombo(int _chain) {
		Report(EMissionType.TotalComboCount, 1);
		ReportReach(EMissionType.ComboChain, _chain);
	}

	public virtual void ReportCatDie() {
		catDie++;
	}

	bool IsEnemy(MissionDetail _mission, EnemyType _type) {
		if (_mission.enemyType == EnemyType.All) return true;
		// The match is by name: any EnemyType whose name contains "Boss" counts.
		if (_mission.enemyType == EnemyType.EnemyBossAll) return _type.ToString().Contains("Boss");
		return _mission.enemyType == _type;
	}
	#endregion
}
