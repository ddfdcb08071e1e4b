using UnityEngine;
using System.Collections;

// what GameManager.RecordLevelInfo hands to the analytics at the end of a game
[System.Serializable]
public class LevelRecord {
	public string levelName;
	public string levelMode;
	public Hashtable catConfig;		// cat name -> level
	public Hashtable shipConfig;	// ship id -> level
	public bool isSucceeded;
}
