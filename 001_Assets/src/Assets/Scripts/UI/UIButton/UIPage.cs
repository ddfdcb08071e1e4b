/*
 * Base for paged widgets: Init(int) stores the page count and then runs the Init and UpdatePage
 * hooks, which subclasses override.
 */
using UnityEngine;
using System;

[Serializable]
public class UIPage : MonoBehaviour
{

protected int maxPage;
	
protected int index;
	
public UIPage() {
	}

public virtual void  Start (){
	}

public virtual void  Update (){
	}

public virtual void Init ( int _maxPage  ){
		// A count of zero or less keeps the old state and skips both hooks.
		if ( _maxPage <= 0 ) return;
		this.maxPage = _maxPage;
		Init();
		UpdatePage();
	}

public virtual void SetIndex ( int _index  ){
		if ( _index < 0 || _index >= this.maxPage ) return;
		this.index = _index;
		UpdatePage();
	}

protected virtual void Init (){
	}

protected virtual void UpdatePage (){
	}
}
