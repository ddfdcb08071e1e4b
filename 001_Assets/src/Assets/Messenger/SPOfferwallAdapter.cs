/// <summary>
/// SponsorPay offerwall adapter. Start takes the plugin from SponsorPayPluginMonoBehaviour,
/// subscribes to offerwall-result and coin-delta events and asks for new coins; without a plugin
/// every method returns early. A closed offerwall sends a new coin request plus viewClosed, and a
/// positive coin delta goes to getRewardSucceeded.
/// </summary>
[System.Serializable]
public class SPOfferwallAdapter : OfferwallAdapter
{
	public SponsorPay.SponsorPayPlugin sponsorPayPlugin;
	public SPOfferwallAdapter ()
	{
	}

	public virtual void Start ()
	{
		sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		// With no plugin nothing is subscribed, so this adapter never calls back.
		if (sponsorPayPlugin == null)
			return;
		
		sponsorPayPlugin.OnOfferWallResultReceived += new SponsorPay.OfferWallResultHandler (this.OnOFWResultReceived);
		sponsorPayPlugin.OnSuccessfulCurrencyRequestReceived += new SponsorPay.SuccessfulCurrencyResponseReceivedHandler (this.OnSuccessfulCurrencyRequestReceived);
		sponsorPayPlugin.OnDeltaOfCoinsRequestFailed += new SponsorPay.ErrorHandler (this.OnSPDeltaOfCoinsRequestFailed);
		sponsorPayPlugin.RequestNewCoins ();
	}

	public virtual void Update ()
	{
	}

	public override void ShowOfferwall ()
	{
		DebugMgr.Log ("SPOfferwallAdapter ShowOfferwall");
		if (sponsorPayPlugin == null)
			return;
		
		sponsorPayPlugin.LaunchOfferWall (string.Empty);
		DebugMgr.Log ("SPOfferwallAdapter sponsorPayPlugin.LaunchOfferWall");
	}

	public override void CheckPoint ()
	{
		if (sponsorPayPlugin == null)
			return;
		
		DebugMgr.Log ("SPOfferwallAdapter CheckPoint");
		if (sponsorPayPlugin == null)
			return;
		
		sponsorPayPlugin.RequestNewCoins ();
	}

	public virtual void OnOFWResultReceived (string message)
	{
		DebugMgr.Log ("SPOfferwallAdapter OnOFWResultReceived");
		if (sponsorPayPlugin == null)
			return;
		
		// The coin request goes out before viewClosed so the reward can arrive in
		// OnSuccessfulCurrencyRequestReceived.
		sponsorPayPlugin.RequestNewCoins ();
		DebugMgr.Log ("SPOfferwallAdapter OnOFWResultReceived: " + message);
		if (viewClosed != null) {
			DebugMgr.Log ("TJOfferwallAdapter viewClosed");
			viewClosed.Call (new object[0]);
		}
	}

	public virtual void OnSuccessfulCurrencyRequestReceived (SponsorPay.SuccessfulCurrencyResponse response)
	{
		DebugMgr.Log ("SPOfferwallAdapter OnSuccessfulCurrencyRequestReceived: " + response.DeltaOfCoins);
		// Deltas of zero or less are dropped, so RewardGot is not called and the manager's polling
		// keeps running.
		if (getRewardSucceeded != null && response.DeltaOfCoins > 0)
			getRewardSucceeded.Call (new object[] { response.DeltaOfCoins });
	}

	public virtual void OnSPDeltaOfCoinsRequestFailed (SponsorPay.RequestError error)
	{
		DebugMgr.Log ("SPOfferwallAdapter OnSPDeltaOfCoinsRequestFailed: " + error.Message);
	}
}
