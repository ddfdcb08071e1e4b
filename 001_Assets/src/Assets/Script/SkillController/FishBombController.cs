/*
 * Opens the whale mouth and sprays FishBomb projectiles from a fixed pool. Start builds poolSize
 * inactive bombs. Open only works from stage 0 and only when Fire() returns true: it uses up an
 * item, plays the open animation and enters stage 1. Stage 1 waits one second, then shakes the
 * camera and enters stage 2. Stage 2 launches one bomb every fireInterval until toggle reaches
 * duration, and then Finish closes the mouth and returns to stage 0.
 */
using UnityEngine;

[System.Serializable]
public class FishBombController : ShipSkill {

	public GameObject ship;
	public GameObject fishBombPrefab;
	public FishBomb[] fishPool;
	public int poolSize = 20;
	CameraController cc;

	public int damage = 50;
	/// <summary>
	/// Times both the one-second wind-up in stage 1 and the firing phase in stage 2.
	/// </summary>
	float toggle = 0;
	int stage = 0;

	public AudioClip launchClip;
	public AudioClip whaleClip;

	public float duration = 5f;

	float fireToggle = 0;
	public float fireInterval = 0.2f;

	public float baseIntervalChina;
	public Transform fireTransform;
	public override void Awake() {
		base.Awake();
		openFunc = delegate(){Open();};
		rebornFunc = delegate(){Reborn();};
		cc = CameraController.Instance();
		itemName = "ITEM_1";
	}

	public override void Start () {
		base.Start();
		// The pool is rebuilt here, so any array assigned in the inspector is replaced.
		fishPool = new FishBomb[poolSize];
		for(int i = 0; i < fishPool.Length; i ++){
			GameObject fishBombObject = Instantiate(fishBombPrefab, transform.position, transform.rotation) as GameObject;
			fishPool[i] = (fishBombObject.GetComponent(typeof(FishBomb))) as FishBomb;
			fishBombObject.SetActive(false);
		}
	}

	public override void Update () {
		base.Update();
		if(stage == 0){
			
		}else if(stage == 1){ //shaking stage
			if(toggle >= 1f){
				CameraController.Instance().ShakeCamera(5f, duration);
				toggle = 0f;
				stage = 2;
			}else{
				toggle += TimerController.deltaTime;
			}
		}else if(stage == 2){
			if(fireToggle >= fireInterval){
				FireCannon();
				// Subtracting the interval keeps the overshoot: with an interval of 0.2 and
				// fireToggle at 0.25, it becomes 0.05 plus the frame time. At most one bomb is
				// launched per frame.
				fireToggle -= fireInterval;
				fireToggle += TimerController.deltaTime;
			}else{
				fireToggle += TimerController.deltaTime;
			}

			if(toggle >= duration){
				toggle += TimerController.deltaTime;
				// The remainder stays in toggle, and Open does not reset toggle, so the next
				// wind-up starts from that value.
				toggle -= duration;
				Finish();
			}else{
				toggle += TimerController.deltaTime;
			}
		}
	}

	/// <summary>
	/// Live bombs are flagged so they destroy themselves after exploding. Idle pooled bombs are
	/// destroyed here.
	/// </summary>
	public virtual void OnDestroy(){
		for(int i = 0; i < fishPool.Length; i ++){
			if(fishPool[i].ent.alive){
				fishPool[i].toDestroy = true;
			}else{
				if(fishPool[i] != null){
					Destroy(fishPool[i].gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Launches the first idle bomb. If every bomb is alive, this interval passes with no shot and
	/// no sound.
	/// </summary>
	void FireCannon(){	
		for(int i = 0; i < fishPool.Length; i ++){
			if(!fishPool[i].ent.alive){
				AudioManager.Instance().PlaySFX(launchClip);
				fishPool[i].Reset(fireTransform);
				fishPool[i].damage = damage;
				break;
			}
		}
	}
	public override void Reborn () {
		gameObject.SetActive(true);
	}

	public virtual void Finish () {
		ship.animation.Play("WhaleMouthClose");
		stage = 0;
	}

	public override void Open () {
		base.Open();
		if(stage == 0 && Fire()){
			// Uses up one ITEM_1 from the bag for each activation.
			ItemManager.Instance().DeleteItemFromBag(Database.Instance().GetItemData("ITEM_1").item);
			ship.animation.Play("WhaleMouthOpen");
			AudioManager.Instance().PlaySFX(whaleClip);
			stage = 1;
			fireToggle = 0;
			
		}
	}

	public override void LevelUp (int _level) {
		base.LevelUp (_level);
	}
}
