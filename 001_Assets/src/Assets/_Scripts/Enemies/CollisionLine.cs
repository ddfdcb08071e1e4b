using UnityEngine;
using System.Collections.Generic;

// The line an enemy follows (CustomPath): its nodes, local to the spawn point, and the offset of the first node.
public class CollisionLine : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
	public Vector3 offset;

	// builds the line of a path kind: waves for the sine/snake paths, a straight run to the left for the others
	public virtual void Build (EnemyPath _path, float _length)
	{
		nodes.Clear();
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
