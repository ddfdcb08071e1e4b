// Stand-in for the IGAWorks Unity plugin for Android (IgaworksUnityPluginAOS with Common and Adpopcorn). The user's
// pending reward items start empty and only a test adds some (IgaworksUnityPluginAOS.TestAddPendingReward);
// getClientPendingRewardItems reports each pending item on a later frame, didGiveRewardItem settles it; the Adpopcorn
// offerwall is closed by the user on a later frame. No network is used.
using System.Collections.Generic;
using System.Linq;

public static class IgaworksUnityPluginAOS
{
	public delegate void GetRewardInfoHandler(string campaignkey, string campaignname, string quantity, string cv, string rewardkey);
	public delegate void DidGiveRewardItemRequestResultHandler(bool isSuccess, string rewardkey);
	public delegate void ClosedOfferwallPageHandler();

	public static GetRewardInfoHandler OnGetRewardInfo;
	public static DidGiveRewardItemRequestResultHandler OnDidGiveRewardItemRequestResult;
	public static ClosedOfferwallPageHandler OnClosedOfferwallPage;

	/// <summary>Pending reward items: campaign key, campaign name, quantity, cv, reward key.</summary>
	static readonly List<string[]> pending = new List<string[]>();
	static int nextReward;

	/// <summary>
	/// Does nothing in this stub; the real plugin starts the native SDK here.
	/// </summary>
	public static void InitPlugin() { }

	/// <summary>For tests only: the user completes an offerwall campaign worth this quantity.</summary>
	public static void TestAddPendingReward(int quantity)
	{
		nextReward++;
		pending.Add(new[] { "campaign" + nextReward, "Campaign " + nextReward, quantity.ToString(), "cv" + nextReward, "reward" + nextReward });
	}

	public static class Common
	{
		public static void startApplication() { }
		public static void setClientRewardEventListener() { }
		public static void startSession() { }
		public static void endSession() { }
		public static void setUserId(string id) { }

		public static void getClientPendingRewardItems()
		{
			SDKAnswers.Later(() =>
			{
				foreach (var r in pending.ToList())
					if (pending.Contains(r)) OnGetRewardInfo?.Invoke(r[0], r[1], r[2], r[3], r[4]);
			});
		}

		public static void didGiveRewardItem(string cv, string rewardkey)
		{
			bool settled = pending.RemoveAll(r => r[3] == cv && r[4] == rewardkey) > 0;
			SDKAnswers.Later(() => OnDidGiveRewardItemRequestResult?.Invoke(settled, rewardkey));
		}
	}

	public static class Adpopcorn
	{
		public static void setAdpopcornOfferwallEventListener() { }

		public static void openOfferwall() => SDKAnswers.Later(() => OnClosedOfferwallPage?.Invoke());
	}
}
