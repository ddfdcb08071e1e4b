/// <summary>
/// On Start, this Unity component starts the SponsorPay plugin with fixed app ID and token strings
/// and the device ID as user, then enables logging and sends native SDK exceptions to DebugMgr's
/// log.
/// </summary>
[System.Serializable]
public class SponsorPayPluginHandler : UnityEngine.MonoBehaviour
{
	public SponsorPay.SponsorPayPlugin sponsorPayPlugin;
	public SponsorPayPluginHandler ()
	{
	}

  	public virtual void Awake ()
	{
	}

	public virtual void Start ()
	{
		string appId = "YOUR_SPONSORPAY_APP_ID";
		string userId = PluginManager.Instance ().GetDeviceId ();
		string securityToken = "YOUR_SPONSORPAY_SECURITY_TOKEN";
		sponsorPayPlugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		// With no plugin instance, setup stops here, so logging and the exception handler are
		// never set up.
		if (sponsorPayPlugin == null)
			return;
		sponsorPayPlugin.Start (appId, userId, securityToken);
		
		sponsorPayPlugin.EnableLogging (true);
		sponsorPayPlugin.OnNativeExceptionReceived += new SponsorPay.NativeExceptionHandler (this.OnNativeExceptionReceivedFromSDK);
	}

	public virtual void Update ()
	{
	}

	/// <summary>
	/// Prefixes each SDK exception message so it stands out in the log.
	/// </summary>
	public virtual void OnNativeExceptionReceivedFromSDK (string message)
	{
		DebugMgr.Log ("SponsorPay Exception: " + message);
	}
}
