/*
 * Does nothing: every override is empty and HasVideo always reports false. Callers that check
 * availability first never try to show a video through this adapter.
 */
using UnityEngine;
using System;

[Serializable]
public class DMVideoAdapter : VideoAdapter
{

public DMVideoAdapter() {
	}

public override void OnEnable (){
	}

public override void OnDisable (){
	}

public virtual void  Awake (){
	}

public override void  Start (){
	}

public override void  CacheVideo ( string placement  ){
		// do nothing
	}

public override bool  HasVideo ( string placement  ){
		return false;
	}

public override void  ShowVideo ( string placement  ){
	}

public virtual void  OnVideoFinishSuccess (){
	}

public virtual void  OnVideoFinishFailure (){
	}
}
