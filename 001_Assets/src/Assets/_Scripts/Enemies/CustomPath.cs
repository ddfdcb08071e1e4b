/*
 * Moves an enemy along a polyline of path nodes by distance travelled. InitPath builds cumulative
 * distances between the nodes. Update advances the travelled distance by the enemy's speed and
 * turns it into a position with GetPathPos. At the end it reports the run, resets the score chain
 * and kills the enemy. SetNextPath can swap in another path component once this one finishes, and
 * StopMove and ResumeMove pause travel without losing progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CustomPath : MonoBehaviour {
	protected float FLEET_SPEED = 18;
	protected float ASSAULT_DISTANCE = 400;
	protected float WAITING_TIME = 1;
	
	public CollisionLine path;
	protected Entity ent;
	protected Enemy enemy;
	protected BoxCollider col;
	protected Transform myTransform;
	protected Vector3 startPos;
	private Vector3 offset;

	public bool loop;
	public int loopFrom;
	public int loopTo;
	
	/// <summary>
	/// Cumulative distance from the first node to each node, ignoring z; the last entry becomes
	/// totalLength.
	/// </summary>
	protected List<double> pathDist;
	public float curLength;
	
	protected float totalLength;
	protected int startPoint;
	protected int endPoint;
	protected bool stopMove;
	protected bool endMove;

	public virtual void Awake () {
		ent = GetComponent(typeof(Entity)) as Entity;
		enemy = GetComponent(typeof(Enemy)) as Enemy;
		myTransform = ent.transform;
		col = GetComponent<BoxCollider>();
		ent.velocityOff = true;
	}

	public virtual void Start() {
		offset = -path.offset;
		Debug.Log(offset);
		// Start position relative to the EnemyManager, added to every path point so the path is
		// traced from where the enemy began.
		startPos = myTransform.position - EnemyManager.Instance().transform.position;
		Debug.Log(startPos);
		
		InitPath();
	}

	public virtual void Update () {
		if (pathDist.Count == 0) return;
		if (!stopMove){
			if (!endMove){
				// Travel is ten times faster while CheckCenterDistance returns true for the
				// collider's half-width.
				if (EnemyManager.Instance().CheckCenterDistance(myTransform, col.size.x/2)) curLength += enemy.GetSpeed() * TimerController.deltaTime*10;
				else curLength += enemy.GetSpeed() * TimerController.deltaTime;
				
				if (curLength < totalLength){
					Vector3 _pos = GetPathPos(curLength, totalLength);
					Vector3 _realPos = _pos + offset +startPos; 
					Vector3 _localPos = ent.myTransform.localPosition;
					// Only x and y are written, so the entity keeps its own z depth.
					_localPos.x = _realPos.x;
					_localPos.y = _realPos.y;
					ent.myTransform.localPosition = _localPos;
					// Velocity is the displacement over the next normal-speed step; UpdateRotation
					// uses it for facing.
					ent.velocity = GetPathPos(curLength + enemy.GetSpeed() * TimerController.deltaTime ,totalLength) - _pos;
				}else {
					endMove = true;
				}
			}else {
				Debug.Log("finish path");
				MissionManager.Instance().ReportEnemyRun();
				ScoreManager.Instance().ResetChain();
				enemy.Die();
			}
		}
	}

	public virtual void InitPath () {
		// Example: nodes (0,0), (3,4) and (3,10) give pathDist 0, 5, 11 and a totalLength of 11.
		pathDist = new List<double>();
		int _i;
		for (_i = 0; _i < path.nodes.Count; _i++) {
			Vector3 _nodePos = path.nodes[_i];
			_nodePos.z = 0;
			
			if (_i==0) pathDist.Add(0);
			else {
				Vector3 _lastNodePos = path.nodes[_i-1]; _lastNodePos.z = 0;
				Vector3 _dist = _nodePos - _lastNodePos;
				pathDist.Add(pathDist[_i-1] + _dist.magnitude);
			}
			if (_i == path.nodes.Count-1) totalLength = (float)pathDist[_i];
		}
		curLength = 0;
	}

	public virtual void SetNextPath (string _path) {
		StartCoroutine(DoSetNextPath(_path));
	}
	
	/// <summary>
	/// Polls once per frame until the path end is reached, then adds the named component and
	/// removes this one.
	/// </summary>
	public virtual IEnumerator DoSetNextPath (string _path) {
		while (!CheckFinish()){
			Debug.Log("CheckFinish");
			yield return null;
		}
		gameObject.AddComponent(_path);
		// Random.Range(0, -1.0f) lies between -1 and 0, so the new z ends up between the enemy's z
		// minus 1 and its own z.
		float _tempZ; _tempZ = enemy.transform.position.z-1 - Random.Range(0, -1.0f);
		Vector3 _startPos = transform.position; _startPos.z = _tempZ;
		transform.position = _startPos;
		Destroy(this);
	}

	public virtual void StopMove () {
		stopMove = true;
	}

	public virtual void ResumeMove () {
		stopMove = false;
	}

	public virtual bool CheckFinish () {
		return endMove;
	}

	public virtual Vector3 GetPathPos (float _curLength, float _totalLength) {
		endPoint = pathDist.Count - 1;	// past the end: the last segment
		startPoint = endPoint - 1;
		int _i;
		
		// Finds the first node whose cumulative distance exceeds the length. With pathDist 0, 5,
		// 11 and a length of 7, that is node 2, with a ratio of (7-5)/6 ≈ 0.33 between nodes 1 and
		// 2. Past the end the last segment is kept, and InverseLerp clamps the ratio to 1.
		for (_i = 1; _i < pathDist.Count; _i++) {
			if (_curLength < pathDist[_i]) {
				endPoint = _i;
				startPoint = endPoint - 1;
				break;
			}
		}
		float _lerpRatio = Mathf.InverseLerp((float)pathDist[startPoint], (float)pathDist[endPoint], _curLength);
		return Vector3.Lerp(path.nodes[startPoint], path.nodes[endPoint], _lerpRatio);
	}
	
	public virtual void UpdateRotation(){
		// Vector3.Angle runs from 0 to 180, so the sign is chosen by x direction: moving left
		// (-1,0) gives 0, and moving right (1,0) gives -180.
		if (!(ent.velocity.x <= 0)){
			float _rotationAngle;
			_rotationAngle = -Vector3.Angle(ent.velocity, Vector3.left);
			Vector3 _newAngle = myTransform.eulerAngles; _newAngle.z = _rotationAngle;
			myTransform.eulerAngles = _newAngle;
			
		}else {
			float _rotationAngle;
			_rotationAngle = Vector3.Angle(ent.velocity, Vector3.left);
			Vector3 _newAngle = myTransform.eulerAngles; _newAngle.z = _rotationAngle;
			myTransform.eulerAngles = _newAngle;		
		}
	}
}
