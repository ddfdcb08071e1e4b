/*
 * Picks and plays rewarded video ads from two providers, the ADC and CB adapters, and reports the
 * outcome to Boo callables that the caller supplies. Play stores those callbacks and the
 * placement, then PlayVideo chooses a provider by weight among those with a video ready. The
 * adapters report back through the handlers wired in OnEnable. Per-placement play counts persist
 * in PlayerPrefs and are checked against the limits from setVideoParameters, which
 * GetFreeButtonStatus uses to show, gray out or hide a free button. Each finished attempt, and
 * each return from pause, asks the adapters to cache new videos.
 */
using UnityEngine;

public class WatchVideoManager : MonoBehaviour
{
	[System.NonSerialized]
	private static WatchVideoManager instance;
	public int videoGoldValue = 4000;
	public int videoFishValue = 2;
	public Boo.Lang.ICallable videoStartPlaying;
	public Boo.Lang.ICallable videoPlayedSuccess;
	public Boo.Lang.ICallable videoPlayedFailed;
	public Boo.Lang.ICallable videoBeforeMsgBox;
	
	public VideoAdapter SPVideo;
	private bool SPAvailable = false;
	
	public VideoAdapter ADCVideo;
	/// <summary>
	/// Cleared by setVideoParameters when the matching weight is 0; every HasVideo result below is
	/// also gated by these flags.
	/// </summary>
	private bool ADCAvailable = true;
	
	public VideoAdapter CBVideo;
	private bool CBAvailable = true;
	
	public VideoAdapter YMVideo;
	public VideoAdapter DMVideo;
	
	/// <summary>
	/// Relative chances used by PlayVideo when both providers have a video ready.
	/// </summary>
	private int ADCShowWeight = 1;
	private int SPShowWeight = 1;
	private int CBShowWeight = 1;
	
	/// <summary>
	/// Per-placement caps on successful plays: -1 hides the button, 0 means unlimited, and any
	/// other value is the number of plays allowed before the button grays out.
	/// </summary>
	int catSlotLimit = 5;
	int catUpgradeLimit = -1;
	int rebornLimit = 5;
	int shipUpgradeLimit = -1;
	
	/// <summary>
	/// Mirrors of the persisted PlayerPrefs counts; isOverLimited reloads them, and VideoSuccess
	/// and ResetLimit write them.
	/// </summary>
	int catSlotPlayTimes;
	int catUpgradePlayTimes;
	int rebornPlayTimes;
	int shipUpgradePlayTimes;
	
	/// <summary>
	/// Set by Play and read when the video finishes, so a second Play before the first finishes
	/// redirects both the count and the callbacks.
	/// </summary>
	Placement currentPlacement;

	/// <summary>
	/// Looks the component up in the scene on first use and returns null if none exists.
	/// </summary>
	public static WatchVideoManager Instance() {
		if (instance == null)
			instance = FindObjectOfType(typeof(WatchVideoManager)) as WatchVideoManager;
		
		return instance;
	}
	
	/// <summary>
	/// Routes both adapters' finish events here; OnDisable clears them, so finishes that arrive
	/// while disabled call nothing in this manager.
	/// </summary>
	public void OnEnable() {
		ADCVideo.finishVideoWithSuccess = FinishVideoWithSuccess;
		ADCVideo.finishVideoWithFailure = FinishVideoWithFailure;
		CBVideo.finishVideoWithSuccess = FinishVideoWithSuccess;
		CBVideo.finishVideoWithFailure = FinishVideoWithFailure;
	}
	
	public void OnDisable() {
		ADCVideo.finishVideoWithSuccess = null;
		ADCVideo.finishVideoWithFailure = null;
		CBVideo.finishVideoWithSuccess = null;
		CBVideo.finishVideoWithFailure = null;
	}

	/// <summary>
	/// Re-caches when the app returns to the foreground, when pauseStatus is false.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus) {
		if (!pauseStatus) CacheVideo();
	}

	public void Start() {
		SPAvailable = false;
		ADCAvailable = true;
		CBAvailable = true;
		Random.seed = (int) Time.time;
		CacheVideo();
	}
	
	/// <summary>
	/// A weight of 0 also turns that provider off, so zero weight means never shown rather than
	/// merely unlikely.
	/// </summary>
	public void setVideoParameters(int _ADCShowWeight, int _SPShowWeight, int _CBShowWeight, int _catSlotLimit, int _catUpgradeLimit, int _rebornLimit, int _shipUpgradeLimit){
		ADCShowWeight = _ADCShowWeight;
		CBShowWeight = _CBShowWeight;
		catSlotLimit = _catSlotLimit;
		catUpgradeLimit = _catUpgradeLimit;
		rebornLimit = _rebornLimit;
		shipUpgradeLimit = _shipUpgradeLimit;
		
		if (ADCShowWeight == 0) ADCAvailable = false;
		else ADCAvailable = true;
		
		if (CBShowWeight == 0) CBAvailable = false;
		else CBAvailable = true;
	}
	
	public void Play(object startFunction, object successFunction, object failedFunction, object beforeMsgBoxFunction, Placement placement) {
		// Any value Boo can coerce to a callable is accepted; the stored callables are invoked
		// later from PlayVideo and from the finish handlers.
		videoStartPlaying = (Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(startFunction, typeof(Boo.Lang.ICallable));
		videoPlayedSuccess = (Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(successFunction, typeof(Boo.Lang.ICallable));
		videoPlayedFailed = (Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(failedFunction, typeof(Boo.Lang.ICallable));
		videoBeforeMsgBox = (Boo.Lang.ICallable)Boo.Lang.Runtime.RuntimeServices.Coerce(beforeMsgBoxFunction, typeof(Boo.Lang.ICallable));
		currentPlacement = placement;

		PlayVideo();
	}

	/// <summary>
	/// Writes the zeros to PlayerPrefs as well, because isOverLimited reads the counts from there
	/// rather than from the fields.
	/// </summary>
	public void ResetLimit() {
		catSlotPlayTimes = 0;
		catUpgradePlayTimes = 0;
		rebornPlayTimes = 0;
		shipUpgradePlayTimes = 0;
		
		PlayerPrefs.SetInt("catSlotPlayTimes", catSlotPlayTimes);
		PlayerPrefs.SetInt("catUpgradePlayTimes", catUpgradePlayTimes);
		PlayerPrefs.SetInt("rebornPlayTimes", rebornPlayTimes);
		PlayerPrefs.SetInt("shipUpgradePlayTimes", shipUpgradePlayTimes);
	}

	public FreeButtonStatus GetFreeButtonStatus(Placement placement) {
		int _status;
		
		// Hidden when the placement's limit is -1 or it is not one of the four capped placements.
		// Grayed when no video is ready or the cap is reached; in that case caching is requested
		// so a later call can show the button.
		if (isAvailble(placement)) {
			if (VideoLoaded(placement) && !isOverLimited(placement)) _status = (int)FreeButtonStatus.show;
			else {
				CacheVideo();
				_status = (int)FreeButtonStatus.gray;
			}
		} else _status = (int)FreeButtonStatus.hide;
			
		return (FreeButtonStatus)_status;
	}
			
	private bool VideoLoaded(Placement placement) {
		// CB is checked first and ADC only as a fallback; a provider counts only if its
		// availability flag is also set.
		bool _loaded = CBVideo.HasVideo(placement.ToString());
		if (_loaded) _loaded = CBAvailable;
		
		if (!_loaded) {
			_loaded = ADCVideo.HasVideo(placement.ToString());
			if (_loaded) _loaded = ADCAvailable;
		}
		return _loaded;
	}
	
	private bool isOverLimited(Placement placement) {
		catSlotPlayTimes = PlayerPrefs.GetInt("catSlotPlayTimes", 0);
		catUpgradePlayTimes = PlayerPrefs.GetInt("catUpgradePlayTimes", 0);
		rebornPlayTimes = PlayerPrefs.GetInt("rebornPlayTimes", 0);
		shipUpgradePlayTimes = PlayerPrefs.GetInt("shipUpgradePlayTimes", 0);
		
		int _count = 0;
		switch (placement) {
			case Placement.catSlot:
				// Example: a limit of 5 passes counts 0 to 4 (4 <= 4), so the fifth successful
				// play grays the button; a limit of 0 skips the cap.
				if (catSlotPlayTimes <= catSlotLimit-1 || catSlotLimit == 0) _count = 0; else _count = 1;
				break;
				
			case Placement.catUpgrade:
				if (catUpgradePlayTimes <= catUpgradeLimit-1 || catUpgradeLimit == 0) _count = 0; else _count = 1;
				break;
			
			case Placement.reborn:
				if (rebornPlayTimes <= rebornLimit-1 || rebornLimit == 0) _count = 0; else _count = 1;
				break;
				
			case Placement.shipUpgrade:
				if (shipUpgradePlayTimes <= shipUpgradeLimit-1 || shipUpgradeLimit == 0) _count = 0; else _count = 1;
				break;
				
			default: _count = 0; break;
		}

		return (_count!=0);
	}
	
	private bool isAvailble(Placement placement) {
		int _available = 0;
		
		switch (placement) {
			// Only -1 disables a placement; any other limit, including 0, makes it available.
			case Placement.catSlot: if (catSlotLimit == -1) _available = 0; else _available = 1; break;
			case Placement.catUpgrade: if (catUpgradeLimit == -1) _available = 0; else _available = 1; break;
			case Placement.reborn: if (rebornLimit == -1) _available = 0; else _available = 1; break;
			case Placement.shipUpgrade: if (shipUpgradeLimit == -1) _available = 0; else _available = 1; break;
			default: _available = 0; break;
		}
		return (_available!=0);
	}

	private void PlayVideo() {
		// The start callback fires before it is known whether any provider has a video, so the
		// no-video error path still follows it.
		if (videoStartPlaying != null) videoStartPlaying.Call(new object[0]);

		bool _needADCVideo = ADCVideo.HasVideo(currentPlacement.ToString());
		if (_needADCVideo) _needADCVideo = ADCAvailable;
		
		bool _needCBVideo = CBVideo.HasVideo(currentPlacement.ToString());
		if (_needCBVideo) _needCBVideo = CBAvailable;

		if (_needCBVideo && _needADCVideo) {
			// Integer Random.Range excludes its max: with ADC weight 1 and CB weight 3 it returns
			// 0 to 3, and only 0 picks ADC, a 1 in 4 chance.
			if (Random.Range(0, ADCShowWeight + CBShowWeight) < ADCShowWeight) ADCVideo.ShowVideo(currentPlacement.ToString());
			else CBVideo.ShowVideo(currentPlacement.ToString());
		} else if (_needADCVideo) ADCVideo.ShowVideo(currentPlacement.ToString());
		else if (_needCBVideo) CBVideo.ShowVideo(currentPlacement.ToString());
		else MessageManager.Instance().AddOKMessage(Language.Get("Error", "Menu"), Language.Get("VideoAdError", "Tip"), VideoFailed);
	}
	
	private void MuteAndBlack() {
		Database.Instance().MuteOn();
	}
	
	/// <summary>
	/// The CB placement names equal Placement.ToString() for the four capped placements, matching
	/// the keys that HasVideo and ShowVideo receive.
	/// </summary>
	private void CacheVideo() {
		ADCVideo.CacheVideo("");
		CBVideo.CacheVideo("catSlot");
		CBVideo.CacheVideo("catUpgrade");
		CBVideo.CacheVideo("reborn");
		CBVideo.CacheVideo("shipUpgrade");
	}
	
	private void VideoSuccess() {
		Database.Instance().MuteOff();
		
		if (videoPlayedSuccess != null) videoPlayedSuccess.Call(new object[0]);
		
		// Only the four capped placements increment a persisted count; any other placement passes
		// through uncounted.
		switch (currentPlacement) {
			case Placement.catSlot:
				catSlotPlayTimes++;
				PlayerPrefs.SetInt("catSlotPlayTimes", catSlotPlayTimes);
				break;
				
			case Placement.catUpgrade:
				catUpgradePlayTimes++;
				PlayerPrefs.SetInt("catUpgradePlayTimes", catUpgradePlayTimes);
				break;
			
			case Placement.reborn:
				rebornPlayTimes++;
				PlayerPrefs.SetInt("rebornPlayTimes", rebornPlayTimes);
				break;
				
			case Placement.shipUpgrade:
				shipUpgradePlayTimes++;
				PlayerPrefs.SetInt("shipUpgradePlayTimes", shipUpgradePlayTimes);
				break;
		}
		
		CacheVideo();
	}
	
	private void VideoFailed() {
		Database.Instance().MuteOff();
		
		if (videoPlayedFailed != null) videoPlayedFailed.Call(new object[0]);
		
		CacheVideo();
	}
	
	/// <summary>
	/// Adapter success callback: it runs the before-message callback, then the success path that
	/// counts the play.
	/// </summary>
	private void FinishVideoWithSuccess() {
		if (videoBeforeMsgBox != null) videoBeforeMsgBox.Call(new object[0]);
		Database.Instance().MuteOff();
		VideoSuccess();
	}
	
	/// <summary>
	/// Adapter failure callback: after the before-message callback, it shows an error message whose
	/// callback is VideoFailed.
	/// </summary>
	private void FinishVideoWithFailure() {
		if (videoBeforeMsgBox != null) videoBeforeMsgBox.Call(new object[0]);
		Database.Instance().MuteOff();
		MessageManager.Instance().AddOKMessage(Language.Get("Error", "Menu"), Language.Get("VideoAdError", "Tip"), VideoFailed);
	}
}
