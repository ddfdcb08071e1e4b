/*
 * Cooldown-gated skill whose effects live in the openFunc, rebornFunc and levelUpFunc objects,
 * which are invoked as Boo callables. coolDown counts up from 0 to interval in Update; Fire spends
 * readiness and restarts the count, while Start and Refresh make the skill ready at once. Skills
 * tied to an item name use up one bag item in UseSkill, and when none is left they pause the game
 * and offer a purchase.
 */
using UnityEngine;

[System.Serializable]
public class ShipSkill : MonoBehaviour
{
	// Function
	public object openFunc;
	public object rebornFunc;
	public object levelUpFunc;
	
	// level
	public int level;
	
	// ready
	public float interval;
	public bool ready;
	public bool consume;
	
	// item
	public string itemName;
	
	// ship skill
	public ShipSkillType shipSkill;
	
	// icon
	public exSprite icon;

	// inner
	private float coolDown;
	
	// input manager
	InputManager im;
	
	public virtual float CoolDown {
		get {
			return coolDown;
		}
	}
	
	public virtual bool Ready {
		get {
			return ready;
		}
	}
	
	public virtual float GetCDRate ()
	{
		// Fraction of the cooldown elapsed, from 0 to 1; e.g. interval 10 and coolDown 2.5 give
		// 0.25.
		return Mathf.InverseLerp(0, interval, coolDown);
	}
	
	// inner
	public virtual void Awake ()
	{
		im = InputManager.Instance();
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		Refresh();
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		// debug
		if (DebugMgr.IsOn && Input.GetKeyDown(KeyCode.E))
			coolDown = interval;

		// While not ready the timer grows by TimerController.deltaTime; on reaching interval it is
		// clamped there, each equipped cat shows a text for 3 seconds and ready is set. The debug
		// key lands in this branch in the same frame.
		if (!ready)
		{
			// ready?
			if (coolDown < interval)
				coolDown += TimerController.deltaTime;
			else
			{
				coolDown = interval;
				
				for (int i = 0; i < im.equipSlots.Length; ++i)
					if (im.equipSlots[i].cat != null)
						im.equipSlots[i].cat.ShowText("^.^", 3.0f, true);
				ready = true;
			}
		}
	}
	
	public virtual bool UseSkill ()
	{
		// anything need ?
		if (!string.IsNullOrEmpty(itemName))
		{
			// consume
			if (!ConsumeItem()) return false;
			// open
			Open();
		}
		else
		{
			// open
			Open();
		}
		// Returns false only when an item was needed and could not be consumed; skills with no
		// itemName always open.
		return true;
	}
	
	public virtual void UseSkillWithoutConsume ()
	{
		Open();
	}
	
	/// <summary>
	/// Empty here; being virtual lets a derived skill supply its effect.
	/// </summary>
	public virtual void Open ()
	{
	}
	
	public virtual bool Fire ()
	{
		// Nothing fires while the player entity is dead; a ready skill restarts its cooldown and
		// returns true, otherwise false.
		if (!PlayerController.Instance().ent.alive)	return false;
		
		if (ready)
		{
			coolDown = 0;
			ready = false;
			
			TutorialManager.Instance().FireTutorial();
			
			// Consumable skills report the use and lower their Database count by one; others start
			// TakeScreenShot as a coroutine with a 1.0 argument.
			if (consume)
			{
				MissionManager.Instance().ReportShipSkill(shipSkill);
				
				Database ds = Database.Instance();
				ds.shipSkills[(int)shipSkill].count--;
			}
			else
				StartCoroutine(PlayerController.Instance().TakeScreenShot(1.0f));
			return true;
		}
		return false;
	}
	
	public virtual void Refresh ()
	{
		coolDown = interval;
		ready = true;
	}
	
	public virtual void LevelUp ( int _level )
	{
		// The level is stored first, then the optional levelUpFunc is called; with a null func
		// only the level changes.
		level = _level;
		
		// call level up fucntion
		if (levelUpFunc != null)
			((Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(levelUpFunc, typeof(Boo.Lang.ICallable))).Call(new object[0]);
	}
	
	public virtual void Reborn ()
	{
		gameObject.SetActive(true);
	}
	
	// inner
	public virtual bool ConsumeItem ()
	{
		if (!string.IsNullOrEmpty(itemName))
		{
			int cost = Database.Instance().GetItemData(itemName).item.fish;
			int fish = Database.Instance().player.GetFish();
			
			// Each use removes one item from the bag. With none left the game pauses and a yes/no
			// dialog offers BuyItem, the no answer resumes the game, and the skill does not open
			// this time.
			if (ItemNum() > 0)
			{
				// consume
				ItemManager.Instance().DeleteItemFromBag(
					Database.Instance().GetItemData(itemName).item);
				return true;
			}
			else
			{
				GameManager.Instance().GamePauseWithoutMenu();
				
				MessageManager.Instance().AddYNMessage(
					Language.Get("Message", "Menu"),
					ShopManager.Instance().PurchaseMessage("ResupplyItem"),
					new ActionCallable(BuyItem),
					new ActionCallable(GameManager.Instance().GameResumeWithoutMenu));
				
				MessageManager.Instance().SetYNDisplay("购买", "否");
				
				return false;
			}
		}
		return false;
	}
	
	public virtual void BuyItem () { ShopManager.Instance().BuyItem(itemName); }
	
	public virtual int ItemNum ()
	{
		if (string.IsNullOrEmpty(itemName))	return 0;
		return ItemManager.Instance().GetItemNumInBag(itemName);
	}
	
	// wraps a parameterless method as a callable
	private class ActionCallable : Boo.Lang.ICallable
	{
		/// <summary>
		/// Lets a plain method serve as a Boo ICallable for the dialog callbacks; Call ignores its
		/// arguments and returns null.
		/// </summary>
		private System.Action action;
		
		public ActionCallable ( System.Action _action )
		{
			action = _action;
		}
		
		public object Call ( object[] args )
		{
			action();
			return null;
		}
	}
}
