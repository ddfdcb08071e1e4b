using UnityEngine;
using System.Collections.Generic;

// The line an enemy follows (CustomPath): its nodes, local to the spawn point, and the offset of the first node.
public class CollisionLine : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
	public Vector3 offset;

	// builds the line of a path kind: waves for the sine/snake paths, a straight run to the left for the others;
	// a boss comes in and keeps swinging up and down across the ship's height (the enemy manager's, which the spawn
	// point's height is taken from) in front of the ship, which stops to fight it
	public virtual void Build (EnemyPath _path, float _length)
	{
		nodes.Clear();
		if (_path == EnemyPath.Boss01)
		{
			float shipHeight = -transform.localPosition.y;
			nodes.Add(Vector3.zero);
			for (int i = 0; i < 40; i++)
				nodes.Add(new Vector3(-_length / 3, shipHeight + (i % 2 == 0 ? 150 : -150), 0));
			offset = nodes[0];
			return;
		}
		string name = _path.ToString();
		bool wave = name.Contains("Sin") || name.Contains("Snake") || name.Contains("UpDown") || name.Contains("Circle");
		int count = wave ? 24 : 2;
		for (int i = 0; i < count; i++)
		{
			float x = -_length * i / (count - 1);
			nodes.Add(new Vector3(x, wave ? Mathf.Sin(i * 0.8f) * 150 : 0, 0));
		}
		offset = nodes[0];
	}
}
