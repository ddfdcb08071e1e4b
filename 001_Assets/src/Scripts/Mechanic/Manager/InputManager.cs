/*
 * Turns single taps and the Escape key into game actions, and tracks how many equipped cats of
 * each weapon type are on the field. Update reads the mouse button each frame. A tap casts a
 * sphere into the scene, sorts the hits nearest first with SortByDistance, and hands the first
 * enemy, button or drag item it reaches its tap. Escape runs the most recently added back action.
 * GameStart must run before the slot methods, because it fills equipSlots and zeroes weaponCount.
 * GetCount and CheckCombine then keep weaponCount in step with the slots and turn the crossing of
 * three of a type into combo power-ups or power-downs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[System.Serializable]
public class InputManager : MonoBehaviour
{
	[System.NonSerialized]
	private static InputManager instance  = null;
	private Ray ray;
	private RaycastHit hit;
	private int layerMask;
	private ScoreManager sm;
	private Database data;
	private AIManager AI;
	private TutorialManager tm;
	public EquipSlot[] equipSlots;
	public int[] weaponCount;
	public Aim aim;
	public Entity target;
	public Vector2 mousePos;
	public bool mouseDown;
	public bool AIOn;
	public List<Boo.Lang.ICallable> backAction;
	public bool lockBackAction;

	/// <summary>
	/// Finds the scene's InputManager on first use and caches it in the static field; it returns
	/// null while none exists.
	/// </summary>
	public static InputManager Instance() {
		if (instance == null) {
			instance = FindObjectOfType(typeof(InputManager)) as InputManager;
		}
		return instance;
	}

	/// <summary>
	/// Caches the other managers' singletons once so later calls reuse them, and creates the
	/// back-action list before anything can add to it.
	/// </summary>
	public virtual void Awake ()
	{
		sm = ScoreManager.Instance();
		data = Database.Instance();
		AI = AIManager.Instance();
		tm = TutorialManager.Instance();
		backAction = new List<Boo.Lang.ICallable>();
		
		Input.multiTouchEnabled = false;
	}
	
	public virtual void Start ()
	{
		mousePos = Input.mousePosition;
	}
	
	/// <summary>
	/// Until this runs, equipSlots holds whatever was assigned earlier. weaponCount must already be
	/// sized to cover every WeaponType value used as an index.
	/// </summary>
	public virtual void GameStart ()
	{
		int i = 0;
		this.equipSlots = ((EquipSlot[])(FindObjectsOfType(typeof(EquipSlot))));
		i = 0;
		while (i < this.weaponCount.Length) {
			this.weaponCount[i] = 0;
			i++;
		}
		if (this.AIOn) {
			this.AI.GameStart();
		}
	}

	public virtual void ShowAllEquipSlots() {
		int i = 0;
		while (i < this.equipSlots.Length) {
			if (this.equipSlots[i] != null) {
				this.equipSlots[i].Show();
			}
			i++;
		}
	}

	/// <summary>
	/// Slots reported empty are left visible; only occupied slots are hidden.
	/// </summary>
	public virtual void HideAllEquipSlots() {
		int i = 0;
		while (i < this.equipSlots.Length) {
			if (this.equipSlots[i] != null && !this.equipSlots[i].IsEmpty()) {
				this.equipSlots[i].Hide();
			}
			i++;
		}
	}
	
	/// <summary>
	/// Adds a signed delta to one type's tally without looking at the slots. GetCount instead
	/// recounts that tally from the slots.
	/// </summary>
	public virtual void UpdateCount(WeaponType _type, int count) {
		this.weaponCount[(int) _type] = this.weaponCount[(int) _type] + count;
	}
	
	/// <summary>
	/// Recounts slots holding a live weapon object of the given type and overwrites that type's
	/// tally. Nothing is returned.
	/// </summary>
	public virtual void GetCount(WeaponType _type) {
		int count = 0;
		int i = 0;
		while (i < this.equipSlots.Length) {
			if (!(this.equipSlots[i].weaponObj == null)
					&& !RuntimeServices.EqualityOperator(this.equipSlots[i].weapon, null)
					&& this.equipSlots[i].weapon.type == _type) {
				count++;
			}
			i++;
		}
		this.weaponCount[(int) _type] = count;
	}

	/// <summary>
	/// Compares the tally before and after a recount. Losing the combo, for example 3 to 2, resets
	/// it and powers the remaining cats down. Reaching or keeping three or more without losing any,
	/// for example 2 to 3 or 3 to 4, adds a combo and powers up. A drop that stays at three or
	/// more, such as 4 to 3, changes nothing.
	/// </summary>
	public virtual void CheckCombine(WeaponType _type) {
		bool hadCombo = false;
		int countBefore = this.weaponCount[(int) _type];
		if (this.weaponCount[(int) _type] >= 3) {
			hadCombo = true;
		}
		GetCount(_type);
		bool noCatLost = false;
		if (this.weaponCount[(int) _type] >= countBefore) {
			noCatLost = true;
		} else {
			noCatLost = false;
		}
		if (this.weaponCount[(int) _type] < 3
				&& hadCombo) {
			this.sm.ResetCombo();
			this.sm.AddComboCount();
			PowerDown(_type);
			ComboReinforcementMgr.Instance().Reset();
		}
		else if (this.weaponCount[(int) _type] >= 3) {
			if (noCatLost) {
				this.sm.AddCombo();
				PowerUp(_type);
				ComboReinforcementMgr.Instance().Check(_type);
			}
		}
	}

	public virtual void PowerDown(WeaponType _type) {
		int i = 0;
		while (i < this.equipSlots.Length) {
			if (!(this.equipSlots[i].weaponObj == null) && !RuntimeServices.EqualityOperator(this.equipSlots[i].weapon, null) && this.equipSlots[i].weapon.type == _type) {
				this.equipSlots[i].cat.PowerDown();
			}
			i++;
		}
	}
	
	public virtual void PowerUp(WeaponType _type) {
		int i = 0;
		while (i < this.equipSlots.Length) {
			if (!(this.equipSlots[i].weaponObj == null) && !RuntimeServices.EqualityOperator(this.equipSlots[i].weapon, null) && this.equipSlots[i].weapon.type == _type) {
				this.equipSlots[i].cat.PowerUp();
			}
			i++;
		}
		// The screenshot coroutine runs on this component, so it stops if this object is disabled
		// or destroyed.
		StartCoroutine(PlayerController.Instance().TakeScreenShot(2f));
	}
	
	/// <summary>
	/// Back actions form a stack: Update only ever calls the last one added.
	/// </summary>
	public virtual void AddBackFunction(object _func) {
		this.backAction.Add((Boo.Lang.ICallable)RuntimeServices.Coerce(_func, typeof(Boo.Lang.ICallable)));
	}
	
	/// <summary>
	/// Removes only the first entry equal to the given callable. The break is required because
	/// changing a List during foreach throws on the next step.
	/// </summary>
	public virtual void RemoveBackFunction(object _func) {
		foreach(Boo.Lang.ICallable i in this.backAction) {
			if (RuntimeServices.EqualityOperator(i, RuntimeServices.Coerce(_func, typeof(Boo.Lang.ICallable)))) {
				this.backAction.Remove(i);
				break;
			}
		}
	}
	
	public virtual void ClearBackFunction() {
		this.backAction.Clear();
	}

	public virtual void QuitApp() {
		Application.Quit();
	}

	public virtual void ShowQuit() {
		QuitApp();
	}
	
	public virtual void Update ()
	{
		// Only the frame the button goes down counts as a tap; holding it just keeps mouseDown
		// true.
		bool tapped = false;
		if(Input.GetMouseButtonDown(0)) {
			this.mouseDown = true;
			tapped = true;
		}
		if (Input.GetMouseButtonUp(0)) {
			this.mouseDown = false;
		}
		this.mousePos = Input.mousePosition;
		// Back actions are ignored while locked, during a tutorial, or while the waiting panel is
		// shown.
		if (Input.GetKeyDown(KeyCode.Escape) && !lockBackAction) {
			if (!TutorialManager.Instance().InTutorial() && !MenuSystem.Instance().waitingPanel.gameObject.activeInHierarchy) {
				if (this.backAction.Count > 0) {
					Boo.Lang.ICallable _func = this.backAction[this.backAction.Count - 1];
					_func.Call(new object[0]);
				}
			}
		}
		if (!CameraFade.Instance().IsFading()) {
			if (tapped)
			{
				ray = Camera.main.ScreenPointToRay(mousePos);
				layerMask = (1 << 8);
				RaycastHit[] hits = null;
				// The cast starts 500 units behind the ray origin and runs 2500 units along +z
				// with radius 50, so objects slightly off the tap point and between the camera and
				// the origin are also hit.
				hits = Physics.SphereCastAll(ray.origin + new Vector3(0, 0, -500), 50f, new Vector3(0, 0, 1), 2000f + 500f, layerMask);
				int index = 0;
				SortByDistance(hits);
				while (index < hits.Length)
				{
					hit = hits[index];
					if (hit.collider.CompareTag("Enemy"))
					{
						Enemy enemy = hit.collider.GetComponent(typeof(Enemy)) as Enemy;
						if (!RuntimeServices.EqualityOperator(enemy.tapFunc, null))
						{
							enemy.tapFunc.Call(new object[0]);
						}
						else
						{
							for (int i = 0; i < equipSlots.Length; i++)
							{
								if (equipSlots[i].weaponObj != null)
									equipSlots[i].cat.SetTarget(hit.collider.GetComponent(typeof(Entity)) as Entity);
							}
							if ((hit.collider.GetComponent(typeof(PreviewEnemy)) as PreviewEnemy) == null)
								aim.SetTarget(hit.collider.transform);
						}
						// The nearest enemy takes the tap. Its own tapFunc replaces the default,
						// which retargets every equipped cat and, unless it is a preview enemy,
						// the aim.
						break;	// the nearest enemy is the one tapped
					}
					if (hit.collider.CompareTag("CustomButton"))
					{
						CustomButton button = hit.collider.GetComponent(typeof(CustomButton)) as CustomButton;
						button.Tap();
						// A non-blocking button lets the tap pass on to objects behind it.
						if (button.block) return;
					}
					if (hit.collider.CompareTag("DragItem"))
					{
						DragItem dragItem = hit.collider.gameObject.GetComponent(typeof(DragItem)) as DragItem;
						dragItem.Tap();
						break;
					}
					index++;
				}
			}
		}
	}
	
	/// <summary>
	/// Bubble-sorts the array in place, ascending by z distance from the camera, and repeats passes
	/// until one makes no swap.
	/// </summary>
	public virtual void SortByDistance (RaycastHit[] _hits)
	{
		RaycastHit raycastHit = default(RaycastHit);
		CameraController cam = CameraController.Instance();
		bool swapped = default(bool);
		while (true)
		{
			swapped = false;
			for (int i = 0; i < (_hits.Length - 1); i++)
			{
				if ((_hits[i].collider.transform.position.z - cam.transform.position.z) > (_hits[i + 1].collider.transform.position.z - cam.transform.position.z))
				{
					raycastHit = _hits[i];
					_hits[i] = _hits[i + 1];
					_hits[i + 1] = raycastHit;
					swapped = true;
				}
			}
			if (!swapped)
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// Picks uniformly among slots whose weapon object is active in the hierarchy; returns null
	/// when there are none.
	/// </summary>
	public virtual EquipSlot GetCatSlot ()
	{
		List<EquipSlot> list = null;
		list = new List<EquipSlot>();
		int i = default(int);
		i = 0;
		while (i < this.equipSlots.Length) {
			if ((this.equipSlots[i].weaponObj != null)
					&& this.equipSlots[i].weaponObj.activeInHierarchy) {
				list.Add(this.equipSlots[i]);
			}
			i++;
		}
		if (list.Count <= 0) {
			return null;
		}
		return list[UnityEngine.Random.Range(0, list.Count)];
	}

}
