using UnityEngine;
using System;

// one mission: reach `goal` in its EMissionType; the filters say which enemy, cat, ship or item counts
[Serializable]
public class MissionDetail {
	public EMissionType type;
	public int goal = 1;
	public int progress;
	public int exp;
	public bool inOneGame = false;					// the progress counts within one game only
	public EnemyType enemyType = EnemyType.All;
	public WeaponType weaponType = WeaponType.None;
	public int shipID;
	public ShipSkillType skillType = ShipSkillType.None;
	public bool clear = false;

	public virtual bool IsClear() {
		return clear;
	}

	public virtual void SetClear(bool _clear) {
		clear = _clear;
		// Clearing lifts progress to goal so the bar shows full.
		if (clear && progress < goal)
			progress = goal;
	}

	public virtual void SetProgress(int _progress) {
		// A cleared mission keeps its progress. Negatives become 0, and reaching goal clears, e.g.
		// goal 5 with progress 7 is cleared and keeps 7.
		if (clear) return;
		progress = Mathf.Max(_progress, 0);
		if (progress >= goal)
			SetClear(true);
	}

	public virtual void AddProgress(int _num) {
		SetProgress(progress + _num);
	}

	public virtual void Reset() {
		progress = 0;
		clear = false;
	}
}
