// Stand-in for Prime31's Chartboost plugin for Android (ChartboostAndroid, ChartboostAndroidManager).
// Caching fills More Apps or a rewarded video for a location on a later frame; showing one uses the cache up.
// A rewarded video shown is watched to the end: didComplete, then didFinish "close". Offline nothing caches and a
// video shown closes unwatched. No network is used.
using System;
using System.Collections.Generic;

public static class ChartboostAndroidManager
{
	public static event Action<string> didCacheMoreAppsEvent;
	public static event Action<string, string> didFailToCacheMoreAppsEvent;
	public static event Action<string, string> didFinishMoreAppsEvent;
	public static event Action<string> didCacheRewardedVideoEvent;
	public static event Action<string, string> didFailToLoadRewardedVideoEvent;
	public static event Action<string, string> didFinishRewardedVideoEvent;
	public static event Action<int> didCompleteRewardedVideoEvent;

	internal static void CacheMoreApps(string location) => didCacheMoreAppsEvent?.Invoke(location);
	internal static void FailToCacheMoreApps(string location, string error) => didFailToCacheMoreAppsEvent?.Invoke(location, error);
	internal static void FinishMoreApps(string location, string reason) => didFinishMoreAppsEvent?.Invoke(location, reason);
	internal static void CacheRewardedVideo(string location) => didCacheRewardedVideoEvent?.Invoke(location);
	internal static void FailToLoadRewardedVideo(string location, string error) => didFailToLoadRewardedVideoEvent?.Invoke(location, error);
	internal static void CompleteRewardedVideo(int reward) => didCompleteRewardedVideoEvent?.Invoke(reward);
	internal static void FinishRewardedVideo(string location, string reason) => didFinishRewardedVideoEvent?.Invoke(location, reason);
}

public static class ChartboostAndroid
{
	static readonly HashSet<string> moreApps = new HashSet<string>();
	static readonly HashSet<string> videos = new HashSet<string>();
	/// <summary>The locations where More Apps was shown, in order.</summary>
	public static readonly List<string> MoreAppsShown = new List<string>();

	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession) { }

	public static void setImpressionsUseActivities(bool useActivities) { }

	public static void cacheMoreApps(string location)
	{
		SDKAnswers.Later(() =>
		{
			if (SDKAnswers.Offline) { ChartboostAndroidManager.FailToCacheMoreApps(location, "offline"); return; }
			moreApps.Add(location);
			ChartboostAndroidManager.CacheMoreApps(location);
		});
	}

	public static bool hasCachedMoreApps(string location) => moreApps.Contains(location);

	/// <summary>Shows More Apps (loading it first when it is not cached); the user closes it on a later frame.</summary>
	public static void showMoreApps(string location)
	{
		moreApps.Remove(location);
		MoreAppsShown.Add(location);
		SDKAnswers.Later(() => ChartboostAndroidManager.FinishMoreApps(location, "close"));
	}

	public static void cacheRewardedVideo(string location)
	{
		SDKAnswers.Later(() =>
		{
			if (SDKAnswers.Offline) { ChartboostAndroidManager.FailToLoadRewardedVideo(location, "offline"); return; }
			videos.Add(location);
			ChartboostAndroidManager.CacheRewardedVideo(location);
		});
	}

	public static bool hasCachedRewardedVideo(string location) => videos.Contains(location);

	public static void showRewardedVideo(string location)
	{
		if (!videos.Remove(location))
		{
			SDKAnswers.Later(() => ChartboostAndroidManager.FailToLoadRewardedVideo(location, "No cached rewarded video"));
			return;
		}
		SDKAnswers.Later(() =>
		{
			if (!SDKAnswers.Offline) ChartboostAndroidManager.CompleteRewardedVideo(1);
			ChartboostAndroidManager.FinishRewardedVideo(location, "close");
		});
	}
}
