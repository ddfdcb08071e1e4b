/// <summary>
/// Tapjoy offerwall adapter. Start connects with platform-specific flags and asks for the point
/// balance, and OnEnable wires every Tapjoy event to a handler. Rewards run as a loop: a positive
/// balance from GetTapPoints is spent in full and remembered in consumeReward, and the spend
/// success hands that amount to getRewardSucceeded before asking for the balance again.
/// shouldTransition is set while the offerwall opens, so pause and resume notices to the plugin are
/// skipped until HandleViewClosed clears it.
/// </summary>
[System.Serializable]
public class TJOfferwallAdapter : OfferwallAdapter
{
	private string tapPointsLabel;
	private bool autoRefresh;
	private bool viewIsShowing;
	private bool directPlayContent;
	private bool shouldTransition;
	private TapjoyEvent diectPlayEvent;
	private TapjoyEvent sampleEvent;
	/// <summary>
	/// Amount of the last spend request, kept between HandleGetTapPointsSucceeded and
	/// HandleSpendTapPointsSucceeded because it is the value reported as the reward.
	/// </summary>
	private int consumeReward;
	public TJOfferwallAdapter ()
	{
		tapPointsLabel = string.Empty;
	}

	[System.NonSerialized]
	private static string ENABLE_LOGGING_IOS = "TJC_OPTION_ENABLE_LOGGING";
	[System.NonSerialized]
	private static string ENABLE_LOGGING_ANDROID = "enable_logging";
	public virtual void Start ()
	{
		// On Android the current thread is attached to the JVM before any JNI-backed plugin call.
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
			UnityEngine.AndroidJNI.AttachCurrentThread ();
		
		System.Collections.Generic.Dictionary<string,object> connectFlags;
		connectFlags = new System.Collections.Generic.Dictionary<string, object> ();
		// Only Android and iOS send a connect request; on other platforms GetTapPoints below still
		// runs.
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) {
			connectFlags.Add (ENABLE_LOGGING_ANDROID, false);
			TapjoyPlugin.RequestTapjoyConnect ("YOUR_TAPJOY_ANDROID_APP_ID", "YOUR_TAPJOY_ANDROID_SECRET_KEY", connectFlags);
		} else {
			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) {
				connectFlags.Add (ENABLE_LOGGING_IOS, false);
				connectFlags.Add ("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
				TapjoyPlugin.RequestTapjoyConnect ("YOUR_TAPJOY_IOS_APP_ID", "YOUR_TAPJOY_IOS_SECRET_KEY", connectFlags);
			}
		}
		TapjoyPlugin.GetTapPoints ();

	}
    
	public virtual void OnEnable ()
	{		
		DebugMgr.Log ("Awaking and adding Tapjoy Events");
		TapjoyPlugin.connectCallSucceeded += new System.Action (this.HandleTapjoyConnectSuccess);
		TapjoyPlugin.connectCallFailed += new System.Action (this.HandleTapjoyConnectFailed);
		TapjoyPlugin.getTapPointsSucceeded += new System.Action<int> (this.HandleGetTapPointsSucceeded);
		TapjoyPlugin.getTapPointsFailed += new System.Action (this.HandleGetTapPointsFailed);
		TapjoyPlugin.spendTapPointsSucceeded += new System.Action<int> (this.HandleSpendTapPointsSucceeded);
		TapjoyPlugin.spendTapPointsFailed += new System.Action (this.HandleSpendTapPointsFailed);
		TapjoyPlugin.awardTapPointsSucceeded += new System.Action (this.HandleAwardTapPointsSucceeded);
		TapjoyPlugin.awardTapPointsFailed += new System.Action (this.HandleAwardTapPointsFailed);
		TapjoyPlugin.tapPointsEarned += new System.Action<int> (this.HandleTapPointsEarned);
		TapjoyPlugin.viewOpened += new System.Action<TapjoyViewType> (this.HandleViewOpened);
		TapjoyPlugin.viewClosed += new System.Action<TapjoyViewType> (this.HandleViewClosed);
		TapjoyPlugin.showOffersFailed += new System.Action (this.HandleShowOffersFailed);
	}
    
	/// <summary>
	/// Each handler is removed with a new delegate of the same target and method, which delegate
	/// equality matches, so this list must mirror OnEnable.
	/// </summary>
	public virtual void OnDisable ()
	{
		TapjoyPlugin.connectCallSucceeded -= new System.Action (this.HandleTapjoyConnectSuccess);
		TapjoyPlugin.connectCallFailed -= new System.Action (this.HandleTapjoyConnectFailed);
		TapjoyPlugin.getTapPointsSucceeded -= new System.Action<int> (this.HandleGetTapPointsSucceeded);
		TapjoyPlugin.getTapPointsFailed -= new System.Action (this.HandleGetTapPointsFailed);
		TapjoyPlugin.spendTapPointsSucceeded -= new System.Action<int> (this.HandleSpendTapPointsSucceeded);
		TapjoyPlugin.spendTapPointsFailed -= new System.Action (this.HandleSpendTapPointsFailed);
		TapjoyPlugin.awardTapPointsSucceeded -= new System.Action (this.HandleAwardTapPointsSucceeded);
		TapjoyPlugin.awardTapPointsFailed -= new System.Action (this.HandleAwardTapPointsFailed);
		TapjoyPlugin.tapPointsEarned -= new System.Action<int> (this.HandleTapPointsEarned);
		TapjoyPlugin.viewOpened -= new System.Action<TapjoyViewType> (this.HandleViewOpened);
		TapjoyPlugin.viewClosed -= new System.Action<TapjoyViewType> (this.HandleViewClosed);
		TapjoyPlugin.showOffersFailed -= new System.Action (this.HandleShowOffersFailed);
	}

	public virtual void OnApplicationPause (bool pause)
	{
		// Refreshing the balance on both pause and resume lets points earned outside the app be
		// picked up.
		TapjoyPlugin.GetTapPoints ();
		// While shouldTransition is true the app is leaving for the offerwall, so AppPause and
		// AppResume are not sent.
		if (!this.shouldTransition) {
			if (pause) {
				TapjoyPlugin.AppPause ();
			} else {
				TapjoyPlugin.AppResume ();
			}
		}
	}

	public virtual void Update ()
	{
	}

	public override void ShowOfferwall ()
	{
		base.ShowOfferwall ();
		// With no network the call does nothing: no view opens and no callbacks follow.
		if (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable) {
			TapjoyPlugin.GetTapPoints ();
			this.shouldTransition = true;
			TapjoyPlugin.ShowOffers ();
		}
	}

	public override void CheckPoint ()
	{
		DebugMgr.Log ("TJOfferwallAdapter CheckPoint");
		TapjoyPlugin.GetTapPoints ();
	}

	public virtual void HandleTapjoyConnectSuccess ()
	{
	}

	public virtual void HandleTapjoyConnectFailed ()
	{
	}

	private void HandleGetTapPointsSucceeded (int points)
	{
		tapPointsLabel = "Total TapPoints: " + TapjoyPlugin.QueryTapPoints ();
		// The whole balance is spent at once. Example: a balance of 50 stores 50 in consumeReward
		// and spends 50; a balance of 0 ends the loop.
		if (points > 0) {
			consumeReward = points;
			TapjoyPlugin.SpendTapPoints (points);
		}
	}

	public virtual void HandleGetTapPointsFailed ()
	{
	}

	public virtual void HandleSpendTapPointsSucceeded (int points)
	{
		tapPointsLabel = "Total TapPoints: " + TapjoyPlugin.QueryTapPoints ();
		DebugMgr.Log ("TJOfferwallAdapter HandleSpendTapPointsSucceeded points: " + points);
		// consumeReward is reported, not the points argument, and it is reset to 0 only when a
		// listener is set.
		if (getRewardSucceeded != null) {
			DebugMgr.Log ("TJOfferwallAdapter getRewardSucceeded");
			getRewardSucceeded.Call (new object[] { consumeReward });
			consumeReward = 0;
		}
		// Asking again drains any balance that arrived meanwhile; the loop stops once a fetch
		// returns 0.
		TapjoyPlugin.GetTapPoints ();
	}

	public virtual void HandleSpendTapPointsFailed ()
	{
	}

	public virtual void HandleAwardTapPointsSucceeded ()
	{
		tapPointsLabel = "Total TapPoints: " + TapjoyPlugin.QueryTapPoints ();
	}

	public virtual void HandleAwardTapPointsFailed ()
	{
	}

	public virtual void HandleTapPointsEarned (int points)
	{
		// This only updates the label; crediting goes through the get-and-spend path.
		tapPointsLabel = "Currency Earned: " + points;
		TapjoyPlugin.ShowDefaultEarnedCurrencyAlert ();
	}

	public virtual void HandleViewOpened (TapjoyViewType viewType)
	{
		viewIsShowing = true;
		TapjoyPlugin.GetTapPoints ();
	}

	public virtual void HandleViewClosed (TapjoyViewType viewType)
	{
		DebugMgr.Log ("TJOfferwallAdapter HandleViewClosed");
		viewIsShowing = false;
		// Clearing shouldTransition turns the pause and resume forwarding in OnApplicationPause
		// back on.
		shouldTransition = false;
		TapjoyPlugin.GetTapPoints ();
		if (viewClosed != null) {
			DebugMgr.Log ("TJOfferwallAdapter viewClosed");
			viewClosed.Call (new object[0]);
		}
	}

	public virtual void HandleShowOffersFailed ()
	{
	}
}
