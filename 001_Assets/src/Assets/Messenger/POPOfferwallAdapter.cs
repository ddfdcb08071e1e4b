/// <summary>
/// Adpopcorn offerwall adapter for Android, built on IgaworksUnityPluginAOS. Start initialises the
/// plugin, registers listeners and three callbacks, starts a session tied to the device id and asks
/// for pending rewards. Each pending reward arrives in mOnGetRewardInfo, which confirms delivery to
/// the plugin and passes the quantity to getRewardSucceeded; closing the offerwall asks for pending
/// rewards again and fires viewClosed.
/// </summary>
[System.Serializable]
public class POPOfferwallAdapter : OfferwallAdapter
{
	public POPOfferwallAdapter ()
	{
	}

  	public virtual void Awake ()
	{
	}

	public virtual void Start ()
	{
		DebugMgr.Log ("POPOfferwallAdapter Awake");
		IgaworksUnityPluginAOS.InitPlugin ();
		IgaworksUnityPluginAOS.Common.startApplication ();
		IgaworksUnityPluginAOS.Common.setClientRewardEventListener ();//apply client reward listener
		IgaworksUnityPluginAOS.Adpopcorn.setAdpopcornOfferwallEventListener ();//apply offerwall listener
		// Callbacks are set before the session starts, so rewards from the first pending request
		// below reach these handlers.
		IgaworksUnityPluginAOS.OnGetRewardInfo = mOnGetRewardInfo;
		IgaworksUnityPluginAOS.OnDidGiveRewardItemRequestResult = mOnDidGiveRewardItemRequestResult;
		IgaworksUnityPluginAOS.OnClosedOfferwallPage = mOnClosedOfferwallPage;
		
		DebugMgr.Log ("POPOfferwallAdapter Start");
		
		IgaworksUnityPluginAOS.Common.startSession ();
		IgaworksUnityPluginAOS.Common.setUserId (PluginManager.Instance ().GetDeviceId ());
		IgaworksUnityPluginAOS.Common.getClientPendingRewardItems ();
	}

	public virtual void Update ()
	{
	}

	public virtual void OnApplicationPause (bool pauseStatus)
	{
		// The session ends on pause and restarts on resume, with a pending-reward check so rewards
		// earned while away are delivered.
		if (pauseStatus) {
			IgaworksUnityPluginAOS.Common.endSession ();
		} else {
			IgaworksUnityPluginAOS.Common.getClientPendingRewardItems ();
			IgaworksUnityPluginAOS.Common.startSession ();
		}
	}


	public override void ShowOfferwall ()
	{
		DebugMgr.Log ("POPOfferwallAdapter ShowOfferwall");
		IgaworksUnityPluginAOS.Adpopcorn.openOfferwall ();
	}

	//	POPcorn의 오퍼월에서는 바로 코인이 지급되기 때문에, 유저에게 리턴될때는 무조건 펜딩 아이템들을 한번 호출
	//	펜딩 아이템을 지급하면, mOnGetRewardInfo 함수에서 리턴
	public override void CheckPoint ()
	{
		DebugMgr.Log ("POPOfferwallAdapter CheckPoint");
		IgaworksUnityPluginAOS.Common.getClientPendingRewardItems ();
	}

	public virtual void mOnGetRewardInfo (string campaignkey, string campaignname, string quantity, string cv, string rewardkey)
	{
		DebugMgr.Log ("POPOfferwallAdapter mOnGetRewardInfo");
		DebugMgr.Log (":::::: mOnGetRewardInfo :::::: RewardInfo >>>>> " + campaignname + " // " + quantity);
		// The reward is acknowledged to the plugin with cv and rewardkey before it is reported to
		// the game.
		IgaworksUnityPluginAOS.Common.didGiveRewardItem (cv, rewardkey);
		if (getRewardSucceeded != null) {
			DebugMgr.Log ("POPOfferwallAdapter getRewardSucceeded");
			// quantity is parsed as a float in the current culture and throws on non-numeric text;
			// OfferwallCallback then converts it with Convert.ToInt32, so "10" becomes 10 and
			// "2.5" becomes 2 by rounding to even.
			getRewardSucceeded.Call (new object[] { float.Parse (quantity) });
		}
	}

	public virtual void mOnDidGiveRewardItemRequestResult (bool isSuccess, string rewardkey)
	{
		DebugMgr.Log (":::::: mOnDidGiveRewardItemRequestResult :::::: ");
		DebugMgr.Log (":::::: isSuccess >>>>> " + isSuccess);
		DebugMgr.Log (":::::: rewardkey >>>>> " + rewardkey);
	}

	public virtual void mOnClosedOfferwallPage ()
	{
		DebugMgr.Log ("POPOfferwallAdapter mOnClosedOfferwallPage");
		IgaworksUnityPluginAOS.Common.getClientPendingRewardItems ();
		if (viewClosed != null) {
			DebugMgr.Log ("POPOfferwallAdapter viewClosed");
			viewClosed.Call (new object[0]);
		}
	}
}
