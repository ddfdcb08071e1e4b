// Stand-in for the AdColony Unity plugin (static class AdColony). Configure fills a video in each zone on a later
// frame; a video shown is watched to the end (OnVideoStarted, then OnVideoFinished(true)) and the zone fills again
// afterwards, as AdColony prefetches. Offline nothing fills and a video shown ends unwatched. No network is used.
using System.Collections.Generic;

public static class AdColony
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate(bool ad_was_shown);
	public delegate void AdAvailabilityChangeDelegate(bool available, string zone_id);

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;
	public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;

	static readonly HashSet<string> filled = new HashSet<string>();

	public static void Configure(string app_version, string app_id, params string[] zone_ids)
	{
		// app_version and app_id are ignored here, while the AdColony plugin configures its SDK
		// with them.
		foreach (var zone in zone_ids) Fill(zone);
	}

	static void Fill(string zone)
	{
		SDKAnswers.Later(() =>
		{
			if (SDKAnswers.Offline || !filled.Add(zone)) return;
			OnAdAvailabilityChange?.Invoke(true, zone);
		});
	}

	public static bool IsVideoAvailable(string zone_id) => filled.Contains(zone_id);

	public static bool ShowVideoAd(string zone_id)
	{
		if (!filled.Remove(zone_id)) return false;
		if (SDKAnswers.Offline) { SDKAnswers.Later(() => OnVideoFinished?.Invoke(false)); return true; }
		SDKAnswers.Later(() =>
		{
			OnAdAvailabilityChange?.Invoke(false, zone_id);
			OnVideoStarted?.Invoke();
			OnVideoFinished?.Invoke(true);
			Fill(zone_id);
		});
		return true;
	}
}
