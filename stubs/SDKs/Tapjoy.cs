// Stand-in for the Tapjoy Unity plugin (TapjoyPlugin, TapjoyEvent, TapjoyViewType). The user's tap points start at 0
// and only a test adds some (TapjoyPlugin.TestEarnTapPoints); getting and spending points answer through the plugin's
// events on a later frame; the offerwall opens and is closed by the user on a later frame. Offline the connection,
// the points and the offerwall fail. No network is used.
using System;
using System.Collections.Generic;

public enum TapjoyViewType { OFFERWALL }

/// <summary>A Tapjoy placement event (direct play and the like).</summary>
public class TapjoyEvent
{
}

public static class TapjoyPlugin
{
	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action getTapPointsFailed;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action spendTapPointsFailed;
	public static event Action awardTapPointsSucceeded;
	public static event Action awardTapPointsFailed;
	public static event Action<int> tapPointsEarned;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;
	public static event Action showOffersFailed;

	static int tapPoints;

	public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, object> flags)
	{
		SDKAnswers.Later(() => { if (SDKAnswers.Offline) connectCallFailed?.Invoke(); else connectCallSucceeded?.Invoke(); });
	}

	public static void GetTapPoints() => SDKAnswers.Later(() => { if (SDKAnswers.Offline) getTapPointsFailed?.Invoke(); else getTapPointsSucceeded?.Invoke(tapPoints); });

	public static int QueryTapPoints() => tapPoints;

	public static void SpendTapPoints(int points)
	{
		SDKAnswers.Later(() =>
		{
			if (points < 0 || points > tapPoints) { spendTapPointsFailed?.Invoke(); return; }
			tapPoints -= points;
			spendTapPointsSucceeded?.Invoke(tapPoints);
		});
	}

	public static void ShowOffers()
	{
		SDKAnswers.Later(() =>
		{
			if (SDKAnswers.Offline) { showOffersFailed?.Invoke(); return; }
			viewOpened?.Invoke(TapjoyViewType.OFFERWALL);
			SDKAnswers.Later(() => viewClosed?.Invoke(TapjoyViewType.OFFERWALL));
		});
	}

	public static void AppPause() { }

	public static void AppResume() { }

	/// <summary>
	/// Shows nothing in this stub; the real plugin shows an alert for the currency earned.
	/// </summary>
	public static void ShowDefaultEarnedCurrencyAlert() { }

	/// <summary>For tests only: the user earns tap points on the offerwall.</summary>
	public static void TestEarnTapPoints(int points) => tapPoints += points;
}
