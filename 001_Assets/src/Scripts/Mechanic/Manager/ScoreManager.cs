using UnityEngine;

// The record of one game: score, coins, kills, flight time and distance, chain (kills in a row, broken when an
// enemy gets away) and combo (three cats of a kind), healing and damage taken; at the end the coins are banked.
[System.Serializable]
public class ScoreManager : MonoBehaviour
{
	private static ScoreManager instance;

	public int score;
	public int coins;
	public int killCount;
	public float flyTime;
	public int distance;

	public int chain;
	public int combo;
	public int comboCount;

	public float healing;
	public float hurt;
	public int hurtCount;

	public int resultScore;
	public int resultCoins;

	// meters per world unit flown
	public float distanceFactor = 0.1f;

	private bool timing;
	private bool gameOn;
	private float startX;

	public static ScoreManager Instance ()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(ScoreManager)) as ScoreManager;
		return instance;
	}

	public virtual void Reset ()
	{
		score = 0;
		coins = 0;
		killCount = 0;
		flyTime = 0;
		distance = 0;
		chain = 0;
		combo = 0;
		comboCount = 0;
		healing = 0;
		hurt = 0;
		hurtCount = 0;
		resultScore = 0;
		resultCoins = 0;
		gameOn = true;
		// Distance is measured from where the player stands when the game is reset.
		startX = PlayerController.Instance().myTransform.position.x;
	}

	public virtual void onStartGame ()
	{
		gameOn = true;
		Database.Instance().player.playTimes++;
	}

	// the game is over: bank the coins and the records once
	public virtual void onGameOver ()
	{
		timing = false;
		// Only the first call per game banks anything; later calls only stop the timer.
		if (!gameOn)
			return;
		gameOn = false;
		Database data = Database.Instance();
		// A result already worked out is kept. A total of zero is worked out again, which gives
		// zero again.
		if (resultCoins == 0)
			CalculateResult();
		data.AddCoins(resultCoins);
		data.player.totalTime += flyTime;
		if (resultScore > data.player.bestScore)
			data.player.bestScore = resultScore;
		if (GetDistance() > data.player.GetDistance())
			data.player.SetDistance(GetDistance());
		data.Save();
	}

	public virtual void Update ()
	{
		if (!timing)
			return;
		flyTime += TimerController.deltaTime;
		float x = PlayerController.Instance().myTransform.position.x;
		// Max keeps the distance from dropping when the player moves back. The cast cuts off the
		// fraction: 257 units at 0.1 give 25 meters.
		distance = Mathf.Max(distance, (int)((x - startX) * distanceFactor));
	}

	public virtual void StartTimer ()
	{
		flyTime = 0;
		startX = PlayerController.Instance().myTransform.position.x;
		timing = true;
	}

	public virtual void StopTimer ()
	{
		timing = false;
	}

	public virtual void ResumeTimer ()
	{
		timing = true;
	}

	public virtual void EnemyKilled (Enemy _enemy, WeaponType _weapon)
	{
		killCount++;
		score += _enemy.score;
		AddCoins(_enemy.coins);
		AddChain();
	}

	public virtual void AddCoins (int _coins)
	{
		coins += _coins;
	}

	public virtual void Healing (float _point)
	{
		healing += _point;
	}

	public virtual void Hurt (float _damage, HurtType _type)
	{
		hurt += _damage;
		hurtCount++;
	}

	public virtual void AddChain ()
	{
		chain++;
	}

	public virtual void ResetChain ()
	{
		chain = 0;
	}

	public virtual void AddCombo ()
	{
		combo++;
		MissionManager.Instance().ReportCombo(combo);
	}

	public virtual void ResetCombo ()
	{
		combo = 0;
	}

	public virtual void AddComboCount ()
	{
		comboCount++;
	}

	public virtual int GetDistance ()
	{
		return distance;
	}

	// coins picked up, and one coin for every ten meters flown
	public virtual int GetTotalCoins ()
	{
		// Integer division: 25 meters give 2 coins, 99 meters give 9.
		return coins + GetDistance() / 10;
	}

	public virtual void CalculateResult ()
	{
		// The result score adds one point per meter.
		resultScore = score + GetDistance();
		resultCoins = GetTotalCoins();
	}
}
