using UnityEngine;

// what the player knows of one EnemyType (kept in PlayerPrefs as TYPE_status by ProfileManager)
[System.Serializable]
public class EnemyStatus {
	public int status = 0;			// 0: never met, 1: met
}
