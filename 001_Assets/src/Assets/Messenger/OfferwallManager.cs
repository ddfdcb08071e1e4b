/// <summary>
/// Picks one offerwall adapter per ShowOfferwall by weighted random draw and turns adapter results
/// into game effects. OnEnable gives every entry of adapters the manager's ViewClosed and RewardGot
/// wrapped in OfferwallCallback, and OnDisable clears them. After a view closes or the app pauses
/// or resumes, the CheckPoint coroutine polls every adapter for rewards a few times, and a received
/// reward stops that polling. TJAdapter, SPAdapter and POPAdapter are the references used for
/// weights, apart from the adapters array used for showing and polling.
/// </summary>
[System.Serializable]
public class OfferwallManager : UnityEngine.MonoBehaviour
{
	[System.NonSerialized]
	private static OfferwallManager instance;
	public OfferwallAdapter[] adapters;
	public SPOfferwallAdapter SPAdapter;
	public TJOfferwallAdapter TJAdapter;
	public POPOfferwallAdapter POPAdapter;
	/// <summary>
	/// Polling runs this many rounds with CHECK_POINTS_RETRY_INTERVAL seconds after each; the
	/// defaults are 3 rounds of 10 seconds.
	/// </summary>
	public int CHECK_POINTS_RETRY_TIMES;
	public float CHECK_POINTS_RETRY_INTERVAL;
	public OfferwallManager ()
	{
		CHECK_POINTS_RETRY_TIMES = 3;
		CHECK_POINTS_RETRY_INTERVAL = 10;
	}

	public static OfferwallManager Instance ()
	{
		if (instance == null) {
			instance = UnityEngine.Object.FindObjectOfType (typeof(OfferwallManager)) as OfferwallManager;
		}
		return instance;
	}

	public virtual void Start ()
	{
		// Tapjoy and SponsorPay start at weight 1 and POPcorn at 0, so POPcorn is never picked
		// until SetWeight raises it.
		TJAdapter.SetWeight (1, 1, 1);
		SPAdapter.SetWeight (1, 1, 1);
		POPAdapter.SetWeight (0, 0, 0);
	}
		
	public virtual void Update ()
	{
	}

	public virtual void OnEnable ()
	{
		if (adapters == null)
			return;
		
		int i;
		for (i = 0; i < adapters.Length; i++) {
			DebugMgr.Log ("Offerwall delegate");
			adapters [i].viewClosed = new OfferwallCallback (new System.Action (this.ViewClosed));
			adapters [i].getRewardSucceeded = new OfferwallCallback (new System.Action<int> (this.RewardGot));
		}
	}
		
	public virtual void OnDisable ()
	{		
		if (adapters == null)
			return;
		
		int i;
		for (i = 0; i < adapters.Length; i++) {
			adapters [i].viewClosed = null;
			adapters [i].getRewardSucceeded = null;
		}
	}

	public virtual void OnApplicationPause (bool pause)
	{
		// Stopping first keeps a single polling coroutine; the string form lets StopCoroutine find
		// the one started by name.
		StopCoroutine ("CheckPoint");
		StartCoroutine ("CheckPoint");
	}

	public virtual void ShowOfferwall ()
	{
		if (adapters == null)
			return;
		
		int i = 0;
		int allWeight = 0;
		int currentWeight = 0;
		int random = 0;
		for (i = 0; i < adapters.Length; i++) {
			allWeight += adapters [i].GetWeight ();
			DebugMgr.Log ("OfferwallManager adapters weight: " + adapters [i].GetWeight ());
		}
		// With every weight at 0 nothing is shown.
		if (allWeight <= 0) {
			DebugMgr.Log ("OfferwallManager: allWeight is or below zero");
		} else {
			// Range(int, int) excludes the upper bound, so random is 0 to allWeight-1. Example:
			// weights 1, 1, 0 give allWeight 2; random 0 picks adapter 0, random 1 fails 1 < 1 and
			// picks adapter 1, and the weight-0 adapter never matches.
			random = UnityEngine.Random.Range (0, allWeight);
			DebugMgr.Log ("OfferwallManager Random weight: " + random);
			DebugMgr.Log ("OfferwallManager allWeight: " + allWeight);
			for (i = 0; i < adapters.Length; i++) {
				currentWeight += adapters [i].GetWeight ();
				if (random < currentWeight) {
					adapters [i].ShowOfferwall ();
					break;
				}
			}
		} 
	}

	public virtual void SetWeight (OfferwallSource _source, System.Collections.Hashtable _hash)
	{
		// Sources other than these three are ignored.
		OfferwallSource source = _source;
		if (source == OfferwallSource.TapJoy) {
			TJAdapter.SetWeight (_hash);
		} else {
			if (source == OfferwallSource.SponsorPay) {
				SPAdapter.SetWeight (_hash);
			} else {
				if (source == OfferwallSource.POPcorn) {
					POPAdapter.SetWeight (_hash);
				}
			}
		}
	}

	private System.Collections.IEnumerator CheckPoint ()
	{
		UnityEngine.Debug.Log ("OfferwallManager CheckPoint");
		int retry;
		for (retry = 0; retry < CHECK_POINTS_RETRY_TIMES; retry++) {
			int i;
			for (i = 0; i < adapters.Length; i++) {
				adapters [i].CheckPoint ();
			}
			yield return new UnityEngine.WaitForSeconds (CHECK_POINTS_RETRY_INTERVAL);
		}
	}

	private void ViewClosed ()
	{
		DebugMgr.Log ("OfferwallManager ViewClosed");
		MessageManager.Instance ().AddMessage (Language.Get ("Message", "Menu"), Language.Get ("FreeWaitTip", "Tip"));        
		StopCoroutine ("CheckPoint");
		StartCoroutine ("CheckPoint");
	}

	private void RewardGot (int reward)
	{
		DebugMgr.Log ("OfferwallManager RewardGot: " + reward);
		// Amounts of 0 or less add nothing and show no message.
		if (reward > 0) {
			Database.Instance ().AddFish (reward);
			string tip = Language.Get ("GetFishTip", "Tip");
			MessageManager.Instance ().AddMessage (Language.Get ("Message", "Menu"), string.Format (tip, reward));
			Database.Instance ().Save ();
		}
		// Any reward call ends the polling, even one with an amount of 0.
		StopCoroutine ("CheckPoint");
	}

	internal sealed class OfferwallCallback : Boo.Lang.ICallable
	{
		private System.Action action;
		private System.Action<int> rewardAction;
		public OfferwallCallback (System.Action _action)
		{
			this.action = _action;
		}

		public OfferwallCallback (System.Action<int> _rewardAction)
		{
			this.rewardAction = _rewardAction;
		}

		/// <summary>
		/// The constructor used decides which delegate is set; rewardAction wins and reads args[0]
		/// with Convert.ToInt32, which also accepts a float and rounds it to the nearest integer.
		/// </summary>
		public object Call (object[] args)
		{
			if (rewardAction != null) {
				rewardAction (System.Convert.ToInt32 (args [0]));
			} else if (action != null) {
				action ();
			}
			return null;
		}
	}
}
