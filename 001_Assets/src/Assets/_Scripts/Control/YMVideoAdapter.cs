/*
 * Every VideoAdapter override does nothing, so HasVideo always returns false and ShowVideo shows
 * nothing; both finish callbacks are empty virtual hooks.
 */
using UnityEngine;

public class YMVideoAdapter : VideoAdapter {
	
	public override void OnEnable () {}

	public override void OnDisable () {}

	public override void Start () {}

	public override void CacheVideo (string placement) {}

	public override bool HasVideo (string placement) {return false;}

	public override void ShowVideo (string placement) {}

	public virtual void OnVideoFinishSuccess () {}

	public virtual void OnVideoFinishFailure () {}
}
