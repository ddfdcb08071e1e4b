/*
 * Serves rewarded videos through Chartboost on Android. OnEnable subscribes four events and
 * OnDisable removes the same four. Start initialises Chartboost with an app id and signature.
 * Success is decided across two events: a completion sets videoFinished, and a later finish with
 * reason "close" picks the success callback if that flag is set or the failure callback if not.
 * ShowVideo resets the flag before each showing.
 */
using UnityEngine;
using System;

[Serializable]
public class CBVideoAdapter : VideoAdapter
{

/// <summary>
/// Set by the completion event and read when the video closes; it carries the reward state between
/// the two events.
/// </summary>
private bool videoFinished;
	
public CBVideoAdapter() {
	}

public override void OnEnable (){
	base.OnEnable();
		// Listen to all impression-related events
		ChartboostAndroidManager.didCacheRewardedVideoEvent += didCacheRewardedVideoEvent;
		ChartboostAndroidManager.didFailToLoadRewardedVideoEvent += didFailToLoadRewardedVideoEvent;
		ChartboostAndroidManager.didFinishRewardedVideoEvent += didFinishRewardedVideoEvent;
		ChartboostAndroidManager.didCompleteRewardedVideoEvent += didCompleteRewardedVideoEvent;
}

public override void OnDisable (){
	base.OnDisable();
		// Remove event handlers
		ChartboostAndroidManager.didCacheRewardedVideoEvent -= didCacheRewardedVideoEvent;
		ChartboostAndroidManager.didFailToLoadRewardedVideoEvent -= didFailToLoadRewardedVideoEvent;
		ChartboostAndroidManager.didFinishRewardedVideoEvent -= didFinishRewardedVideoEvent;
		ChartboostAndroidManager.didCompleteRewardedVideoEvent -= didCompleteRewardedVideoEvent;
}

public override void  Start (){
		base.Start();
		String appId = "YOUR_CHARTBOOST_APP_ID";
		String appSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";
		ChartboostAndroid.init (appId, appSignature, true);
		ChartboostAndroid.setImpressionsUseActivities (true);
}

public override void  CacheVideo ( string location  ){
		base.CacheVideo(location);
		ChartboostAndroid.cacheRewardedVideo(location);
		DebugMgr.Log( "CB CahceVideo: " + location );
	}

public override void  ShowVideo ( string location  ){
		// Reset before showing so that a completion left over from an earlier video is not counted
		// as success for this one.
		videoFinished = false;
		base.ShowVideo(location);
		ChartboostAndroid.showRewardedVideo(location);
	}

public override bool  HasVideo ( string location  ){
		base.HasVideo(location);
		DebugMgr.Log( "CB HasVideo: " + ChartboostAndroid.hasCachedRewardedVideo(location) );
		return ChartboostAndroid.hasCachedRewardedVideo (location);
	}

public virtual void didCacheRewardedVideoEvent ( string location  ){
		DebugMgr.Log ("didCacheRewardedVideoEvent: " + location);
	}

public virtual void didFailToLoadRewardedVideoEvent ( string location , string error  ){
		DebugMgr.Log ("didFailToLoadRewardedVideoEvent: " + location + ", error: " + error);
	}

public virtual void didFinishRewardedVideoEvent ( string location , string reason  ){
		DebugMgr.Log ("didFinishRewardedVideoEvent. Location: " + location + ", reason: " + reason);	
		
		// Finish events with any other reason are only logged, so neither callback fires for them.
		if (reason == "close"){
			if (videoFinished){
				if (finishVideoWithSuccess!=null){
					// Cleared only when a success callback exists; without one the flag stays true
					// until the next ShowVideo resets it.
					videoFinished = false;
					((Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(finishVideoWithSuccess, typeof(Boo.Lang.ICallable))).Call( new object[0] );
				}
			}else{
				// A close without a prior completion, such as a video skipped early, counts as
				// failure.
				if (finishVideoWithFailure!=null)
					((Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(finishVideoWithFailure, typeof(Boo.Lang.ICallable))).Call( new object[0] );
			}
		}
	}

public virtual void didCompleteRewardedVideoEvent ( int reward  ){
		DebugMgr.Log ("didCompleteRewardedVideoEvent. Reward: " + reward);
		// Only records completion; the payout decision waits for the close event in
		// didFinishRewardedVideoEvent.
		videoFinished = true;
	}
}
