/// <summary>
/// Drives the Chartboost "more apps" page on Android. Start initialises the plugin and pre-caches
/// the page for the "TitleMenu" location, and callers later check hasCachedMoreApps and call
/// ShowMoreApps with the same location string. OnEnable and OnDisable attach and detach the three
/// cache and finish callbacks, which only log. Instance finds the scene object lazily and keeps it
/// in a static field.
/// </summary>
[System.Serializable]
public class MoreGamesManager : UnityEngine.MonoBehaviour
{
	[System.NonSerialized]
	private static MoreGamesManager instance;
	public MoreGamesManager ()
	{
	}

	public static MoreGamesManager Instance ()
	{
		if (instance == null) {
			// The scene is scanned only while the cached reference is null; if no MoreGamesManager
			// exists this returns null, and the next call scans again.
			instance = UnityEngine.Object.FindObjectOfType (typeof(MoreGamesManager)) as MoreGamesManager;
		}
		return instance;
	}

	public virtual void OnEnable ()
	{
		ChartboostAndroidManager.didCacheMoreAppsEvent += new System.Action<string> (this.didCacheMoreAppsEvent);
		ChartboostAndroidManager.didFailToCacheMoreAppsEvent += new System.Action<string, string> (this.didFailToCacheMoreAppsEvent);
		ChartboostAndroidManager.didFinishMoreAppsEvent += new System.Action<string, string> (this.didFinishMoreAppsEvent);
	}

	public virtual void OnDisable ()
	{
		// Removing a newly built delegate works because delegates with the same target and method
		// compare equal, so this list must stay in step with OnEnable.
		ChartboostAndroidManager.didCacheMoreAppsEvent -= new System.Action<string> (this.didCacheMoreAppsEvent);
		ChartboostAndroidManager.didFailToCacheMoreAppsEvent -= new System.Action<string, string> (this.didFailToCacheMoreAppsEvent);
		ChartboostAndroidManager.didFinishMoreAppsEvent -= new System.Action<string, string> (this.didFinishMoreAppsEvent);
	}

	public virtual void Start ()
	{
		string appId = "YOUR_CHARTBOOST_APP_ID";
		string appSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";
		ChartboostAndroid.init (appId, appSignature, true);
		ChartboostAndroid.setImpressionsUseActivities (true);

		string location = "TitleMenu";
		// Caching starts here so the page can be ready before the title menu asks to show it.
		CacheMoreApps (location);
	}
		
	public virtual void Update ()
	{
	}

	public virtual void CacheMoreApps (string location)
	{
		DebugMgr.Log ("CacheMoreApps");
		ChartboostAndroid.cacheMoreApps (location);
	}

	public virtual bool hasCachedMoreApps (string location)
	{
		DebugMgr.Log ("hasCachedMoreApps: " + ChartboostAndroid.hasCachedMoreApps (location));
		// The plugin is queried twice, once for the log and once for the result, so the logged
		// value can differ if caching finishes in between.
		return ChartboostAndroid.hasCachedMoreApps (location);
	}

	public virtual void ShowMoreApps (string location)
	{
		DebugMgr.Log ("ShowMoreApps");
		ChartboostAndroid.showMoreApps (location);
	}

	public virtual void didCacheMoreAppsEvent (string location)
	{
		DebugMgr.Log ("didCacheMoreAppsEvent: " + location);
	}

	public virtual void didFailToCacheMoreAppsEvent (string location, string error)
	{
		DebugMgr.Log ("didFailToLoadMoreAppsEvent: " + location + ", error: " + error);
	}

	public virtual void didFinishMoreAppsEvent (string location, string reason)
	{
		DebugMgr.Log ("didFinishMoreAppsEvent. Location: " + location + ", reason: " + reason);
	}
}
