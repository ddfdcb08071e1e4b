using UnityEngine;

// one wave of a level: `count` enemies of one type on one path, the first at `time` seconds after the
// level starts, then one every `interval` seconds
[System.Serializable]
public class EnemyWave {
	public float time;
	public EnemyType type;
	public EnemyPath path;
	public int count = 1;
	public float interval;
}
