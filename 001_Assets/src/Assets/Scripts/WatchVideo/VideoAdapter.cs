/*
 * The base for video-ad adapters. Subclasses override CacheVideo, HasVideo and ShowVideo for a
 * placement string. They report the outcome by calling finishVideoWithSuccess or
 * finishVideoWithFailure, which callers assign beforehand. The defaults do nothing and report that
 * no video is available.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class VideoAdapter : MonoBehaviour
{

/// <summary>
/// Typed as object; the adapters shown here coerce it to Boo.Lang.ICallable and call it with no
/// arguments, and skip it when it is null.
/// </summary>
public object finishVideoWithSuccess;
	
public object finishVideoWithFailure;
	
public VideoAdapter() {
	}

public virtual void OnEnable (){
	}

public virtual void OnDisable (){
	}

public virtual void  Start (){
	}

public virtual void Update (){
	}

public virtual void  Init (){
	}

public virtual void  CacheVideo ( string placement  ){
	}

public virtual bool  HasVideo ( string placement  ){
		return false;
	}

public virtual void  ShowVideo ( string placement  ){
	}
}
