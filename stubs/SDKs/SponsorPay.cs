// Stand-in for the SponsorPay (Fyber) Unity plugin: SponsorPayPluginMonoBehaviour.PluginInstance, the SponsorPay
// namespace's SponsorPayPlugin, its handler delegates, SuccessfulCurrencyResponse and RequestError. The user's coins
// start at 0 and only a test adds some (SponsorPay.SponsorPayPlugin.TestEarnCoins); RequestNewCoins answers the coins
// earned since the last request on a later frame; the offerwall is closed by the user on a later frame. No network.
using UnityEngine;

namespace SponsorPay
{
	public delegate void NativeExceptionHandler(string message);
	public delegate void OfferWallResultHandler(string message);
	public delegate void SuccessfulCurrencyResponseReceivedHandler(SuccessfulCurrencyResponse response);
	public delegate void ErrorHandler(RequestError error);

	public class SuccessfulCurrencyResponse
	{
		public double DeltaOfCoins { get; set; }
	}

	public class RequestError
	{
		public string Message { get; set; }
	}

	public class SponsorPayPlugin
	{
		static double unclaimedCoins;
		string appId;

		public event NativeExceptionHandler OnNativeExceptionReceived;
		public event OfferWallResultHandler OnOfferWallResultReceived;
		public event SuccessfulCurrencyResponseReceivedHandler OnSuccessfulCurrencyRequestReceived;
		public event ErrorHandler OnDeltaOfCoinsRequestFailed;

		/// <summary>
		/// Only the app id is kept. The user id and the token, which the real plugin passes to the
		/// native SDK, are ignored here.
		/// </summary>
		public void Start(string appId, string userId, string securityToken) => this.appId = appId;

		public void EnableLogging(bool shouldEnableLogging) { }

		public void RequestNewCoins()
		{
			SDKAnswers.Later(() =>
			{
				if (appId == null) { OnDeltaOfCoinsRequestFailed?.Invoke(new RequestError { Message = "SponsorPay SDK not started" }); return; }
				var delta = unclaimedCoins;
				unclaimedCoins = 0;
				OnSuccessfulCurrencyRequestReceived?.Invoke(new SuccessfulCurrencyResponse { DeltaOfCoins = delta });
			});
		}

		public void LaunchOfferWall(string currencyName) => SDKAnswers.Later(() => OnOfferWallResultReceived?.Invoke("CLOSE_FINISHED"));

		/// <summary>For tests only: the user earns coins on the offerwall.</summary>
		public static void TestEarnCoins(double coins) => unclaimedCoins += coins;
	}
}

/// <summary>The plugin's behaviour; the plugin itself is made on first use.</summary>
public class SponsorPayPluginMonoBehaviour : MonoBehaviour
{
	static SponsorPay.SponsorPayPlugin plugin;
	public static SponsorPay.SponsorPayPlugin PluginInstance => plugin ?? (plugin = new SponsorPay.SponsorPayPlugin());
}
