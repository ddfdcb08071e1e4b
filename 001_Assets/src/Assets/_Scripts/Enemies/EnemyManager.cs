using UnityEngine;
using System.Collections.Generic;

// The levels (ConfigHelper's "level" config) and, in a game, the enemies: the current level's waves come in
// from the right edge of the view, which this object follows (the enemies are its children); a story level ends
// when its waves are all out and gone, an endless one starts its waves again one difficulty higher.
[System.Serializable]
public class EnemyManager : MonoBehaviour
{
	private static EnemyManager instance;

	public Level[] levels;
	public exSprite[] levelPreview;
	public Dictionary<EnemyType, EnemyStatus> enemyStatusDict = new Dictionary<EnemyType, EnemyStatus>();

	public bool alive;
	public int difficulty;
	// the skull heart's mouth that swallows the enemies
	public Transform mouthTarget;
	public WarningBox warningBox;

	// the view: its center is viewOffset ahead of the ship, its half width screenHalfWidth
	public float viewOffset = 600;
	public float screenHalfWidth = 1100;
	public float spawnHeight = 300;

	private Level curLevel;
	private List<Enemy> enemies = new List<Enemy>();
	private int[] spawned = new int[0];
	private float levelTime;
	private bool boosting;
	private float timeScale = 1;

	public static EnemyManager Instance ()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
		return instance;
	}

	public virtual void Awake ()
	{
		if (levels == null || levels.Length == 0)
			levels = ConfigHelper.Instance().levels;
	}

	// ---------------- levels ----------------

	public virtual void SetupCurLevel (Level _level)
	{
		curLevel = _level;
	}

	// the level chosen, else the endless stage the player chose on the map
	public virtual Level GetCurLevel ()
	{
		if (curLevel != null)
			return curLevel;
		Level endless = GetEndlessLevel(Database.Instance().player.curStage);
		return endless != null ? endless : GetEndlessLevel(0);
	}

	public virtual GameMode GetCurGameMode ()
	{
		return GetCurLevel().mode;
	}

	// the story chapter (ten levels each) of the current level, -1 if it is not a story level
	public virtual int GetCurLevelChapter ()
	{
		if (curLevel == null || curLevel.mode != GameMode.Story)
			return -1;
		return GetModeIndex(curLevel) / 10;
	}

	public virtual Level GetStoryLevel (int _index)
	{
		return GetModeLevel(GameMode.Story, _index);
	}

	public virtual Level GetEndlessLevel (int _index)
	{
		return GetModeLevel(GameMode.Endless, _index);
	}

	public virtual bool GetStoryLevelFinished (int _index)
	{
		Level level = GetStoryLevel(_index);
		return level != null && level.missionList.Length > 0 && level.missionList[0].IsClear();
	}

	// the first story level is open, each other one when the one before is finished
	public virtual bool GetStoryLevelUnlocked (int _index)
	{
		if (GetStoryLevel(_index) == null)
			return false;
		return _index == 0 || GetStoryLevelFinished(_index - 1);
	}

	private Level GetModeLevel (GameMode _mode, int _index)
	{
		int n = 0;
		for (int i = 0; i < levels.Length; i++)
			if (levels[i].mode == _mode && n++ == _index)
				return levels[i];
		return null;
	}

	private int GetModeIndex (Level _level)
	{
		int n = 0;
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i] == _level)
				return n;
			if (levels[i].mode == _level.mode)
				n++;
		}
		return -1;
	}

	// ---------------- game ----------------

	public virtual void GameStart ()
	{
		alive = true;
		boosting = false;
		difficulty = 0;
		StartWaves();
		Follow();
	}

	public virtual void Reset ()
	{
		DestroyAllEnemies();
		alive = false;
		boosting = false;
		difficulty = 0;
		mouthTarget = null;
		StartWaves();
	}

	private void StartWaves ()
	{
		levelTime = 0;
		spawned = new int[GetCurLevel().waves.Length];
	}

	public virtual void Update ()
	{
		Follow();
		if (Time.timeScale > 0)
			timeScale = Time.timeScale;
		if (!alive || boosting)
			return;

		Level level = GetCurLevel();
		levelTime += TimerController.deltaTime;
		bool wavesOut = true;
		for (int i = 0; i < level.waves.Length; i++)
		{
			EnemyWave wave = level.waves[i];
			if (spawned[i] >= wave.count)
				continue;
			wavesOut = false;
			if (levelTime >= wave.time + spawned[i] * wave.interval)
			{
				spawned[i]++;
				GenerateEnemy(wave.type, Vector3.zero, wave.path, false, difficulty, 1);
			}
		}
		if (!wavesOut || CountWaveEnemies() > 0 || !PlayerController.Instance().ent.alive)
			return;

		// all waves out and gone
		if (level.mode == GameMode.Story)
		{
			alive = false;
			GameManager.Instance().LevelFinish();
		}
		else if (level.mode == GameMode.DailyLevel)
		{
			alive = false;
			GameManager.Instance().DailyLevelFinish();
		}
		else
		{
			difficulty++;
			StartWaves();
		}
	}

	// keep the view's center ahead of the ship
	private void Follow ()
	{
		PlayerController player = PlayerController.Instance();
		if (player != null && player.myTransform != null)
			transform.position = new Vector3(player.myTransform.position.x + viewOffset, 0, transform.position.z);
	}

	private int CountWaveEnemies ()
	{
		int n = 0;
		for (int i = 0; i < enemies.Count; i++)
			if (enemies[i] != null && enemies[i].inWave)
				n++;
		return n;
	}

	// _count enemies of _type ("GamePlay/Enemies/<type>") at the right edge of the view (+_pos; a random height
	// when _pos.y is 0) on _path; _extra ones do not count for the end of the waves
	public virtual Enemy GenerateEnemy (EnemyType _type, Vector3 _pos, EnemyPath _path, bool _extra, float _level, int _count)
	{
		GameObject prefab = Resources.Load("GamePlay/Enemies/" + _type.ToString(), typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("no enemy prefab " + _type);
			return null;
		}
		Enemy last = null;
		for (int n = 0; n < _count; n++)
		{
			GameObject g = (GameObject)Instantiate(prefab);
			g.transform.parent = transform;
			float y = _pos.y != 0 ? _pos.y : Random.Range(-spawnHeight, spawnHeight);
			g.transform.localPosition = new Vector3(screenHalfWidth + 200 + _pos.x + n * 150, y, _pos.z);
			g.tag = "Enemy";
			g.layer = 8;

			Enemy e = g.GetComponent(typeof(Enemy)) as Enemy;
			e.ent.alive = true;
			e.type = _type;
			e.inWave = !_extra;
			e.boss = e.boss || _type.ToString().Contains("Boss");
			e.LevelUp(_level);
			SetPath(g, _path);
			enemies.Add(e);
			last = e;

			if (enemyStatusDict.ContainsKey(_type) && enemyStatusDict[_type].status == 0)
				enemyStatusDict[_type].status = 1;
			if (e.boss)
				BossCome(e);
		}
		return last;
	}

	private void SetPath (GameObject _g, EnemyPath _path)
	{
		CustomPath cp = _g.GetComponent(typeof(CustomPath)) as CustomPath;
		if (cp == null)
		{
			if (_path == EnemyPath.FleetPath || _path == EnemyPath.FleetPath2)
				cp = _g.AddComponent(typeof(FleetPath)) as CustomPath;
			else if (_path == EnemyPath.BombPath)
				cp = _g.AddComponent(typeof(BombPath)) as CustomPath;
			else
				cp = _g.AddComponent(typeof(CustomPath)) as CustomPath;
		}
		if (cp.path == null)
		{
			CollisionLine line = _g.AddComponent(typeof(CollisionLine)) as CollisionLine;
			line.Build(_path, screenHalfWidth * 2 + 600);
			cp.path = line;
		}
	}

	// a boss: the warning, and the ship stops to fight it
	private void BossCome (Enemy _boss)
	{
		PlayerController player = PlayerController.Instance();
		player.bossBattle = true;
		player.Stop();
		if (warningBox != null)
			warningBox.Show(_boss.type);
	}

	public virtual void RemoveEnemy (Enemy _enemy)
	{
		enemies.Remove(_enemy);
		if (!_enemy.boss)
			return;
		for (int i = 0; i < enemies.Count; i++)
			if (enemies[i] != null && enemies[i].boss)
				return;
		PlayerController player = PlayerController.Instance();
		player.bossBattle = false;
		if (player.ent.alive)
			player.Run();
	}

	public virtual List<Enemy> GetEnemyList ()
	{
		enemies.RemoveAll(e => e == null);
		return new List<Enemy>(enemies);
	}

	public virtual void DestroyAllEnemies ()
	{
		for (int i = 0; i < enemies.Count; i++)
			if (enemies[i] != null)
				Destroy(enemies[i].gameObject);
		enemies.Clear();
	}

	// the enemy is still farther than _distance ahead of the ship
	public virtual bool CheckDistance (Transform _t, float _distance)
	{
		return _t.position.x - PlayerController.Instance().myTransform.position.x > _distance;
	}

	// the enemy (half width _margin) is still beyond the right edge of the view
	public virtual bool CheckCenterDistance (Transform _t, float _margin)
	{
		return _t.position.x - _margin > transform.position.x + screenHalfWidth;
	}

	// the ship boosts through: the enemies on screen are rammed, no wave comes until it is over
	public virtual void BoostEnemy ()
	{
		boosting = true;
		foreach (Enemy e in GetEnemyList())
			if (!e.boss && e.ent.alive)
				e.Hurt(e.HP, HurtType.Explosion, WeaponType.None);
	}

	public virtual void BoostFinish ()
	{
		boosting = false;
	}

	// the game's speed before a pause
	public virtual float GetTimeScale ()
	{
		return timeScale;
	}
}
