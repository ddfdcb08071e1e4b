/*
 * Serves rewarded videos through AdColony. OnEnable hooks the finished, started and availability
 * callbacks, and OnDisable clears them. Start configures AdColony with one app id and two zones.
 * The placement "catSlot" uses its own zone and any other placement uses the default zone. When a
 * video finishes, the success or failure callback from VideoAdapter is chosen by whether the ad
 * was shown; CacheVideo does nothing here.
 */
using UnityEngine;
using System;

[Serializable]
public class ADCVideoAdapter : VideoAdapter
{

private string ADCAppId;
	
private string ADCZoneId;
private string catSlot_ZoneId;
	
public ADCVideoAdapter() {
	}

public override void OnEnable (){
	base.OnEnable ();
	// Attach a void method to event AdColony.onVideoFinished() using the following syntax
	AdColony.OnVideoFinished = this.OnVideoFinished;
	// Attach a void method to event AdColony.onVideoStarted() using the following syntax
	AdColony.OnVideoStarted = this.OnVideoStarted;
	
	// Availability changes are only logged; HasVideo queries AdColony directly instead of relying
	// on these events.
	AdColony.OnAdAvailabilityChange     = OnAdAvailabilityChange;
		
}

public override void OnDisable (){
	base.OnDisable();
	//Delink event handlers here
	AdColony.OnVideoFinished    = null;
	AdColony.OnVideoStarted     = null;
	AdColony.OnAdAvailabilityChange     = null;
}

public override void  Start (){
		base.Start();
		ADCAppId = "YOUR_ADCOLONY_APP_ID";
		ADCZoneId = "YOUR_ADCOLONY_ZONE_ID"; 
		catSlot_ZoneId = "YOUR_ADCOLONY_CATSLOT_ZONE_ID";
		// The zone list must include every zone that HasVideo and ShowVideo use.
		AdColony.Configure( "319" , ADCAppId , new string[]{ADCZoneId, catSlot_ZoneId} );
	}

public override void  CacheVideo ( string placement  ){
	}

public override bool  HasVideo ( string placement  ){
		// Exact, case-sensitive match; any other placement, including null, falls through to the
		// default zone.
		if (placement  == "catSlot")
		return AdColony.IsVideoAvailable( catSlot_ZoneId );
		
		return AdColony.IsVideoAvailable( ADCZoneId );
	}

public override void  ShowVideo ( string placement  ){
		if (placement  == "catSlot")
		AdColony.ShowVideoAd( catSlot_ZoneId );
		else
		AdColony.ShowVideoAd( ADCZoneId );
	}

private void  OnVideoStarted (){ 
	}

private void  OnVideoFinished ( bool ad_was_shown  ){
		DebugMgr.Log( "On ADC Video Finished" );
		if (ad_was_shown){
			// The callback is coerced to a Boo callable and called with no arguments. It is not
			// cleared afterwards, so it fires again on the next finished video unless the caller
			// replaces it.
			if (finishVideoWithSuccess != null){
				DebugMgr.Log( "On ADC Video Successed" );
				((Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(finishVideoWithSuccess, typeof(Boo.Lang.ICallable))).Call( new object[0] );
			}
		}else{
			if (finishVideoWithFailure != null){
				DebugMgr.Log( "On ADC Video Failed" );
				((Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(finishVideoWithFailure, typeof(Boo.Lang.ICallable))).Call( new object[0] );
			}
		}
	}

private void  OnAdAvailabilityChange ( bool available , string zone_id  ){
		DebugMgr.Log( "AdAvailabilityChange" + " available: " + available + " zone_id: " + zone_id );
	}
}
