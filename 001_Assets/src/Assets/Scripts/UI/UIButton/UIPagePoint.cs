/*
 * Draws one page dot per page and marks the current page. Init throws away any previous dots and
 * clones the point template maxPage times under this transform, spacing the clones WIDTH apart and
 * centred on the local origin. UpdatePage makes the dot at index fully opaque and dims the others
 * to half alpha. It hides the first dot when there is only one page.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class UIPagePoint : UIPage
{

public GameObject point;
	
public exSprite[] points;
	
private float WIDTH;
	
public UIPagePoint() {
	this.WIDTH = 36;
	}

public override void  Start (){
		base.Start();
	}

public override void  Update (){
		base.Update();
	}

protected override void Init (){
		int i = 0;
		if (!( points == null )){
			for (i = 0; i < points.Length; i++) GameObject.Destroy( points[i].gameObject );
		}
		// The array is rebuilt to match maxPage, so a page count change needs Init to run again
		// before UpdatePage.
		points = new exSprite[ maxPage ];
		for ( i= 0; i < points.Length; i++  ){
			GameObject _point = ((GameObject) UnityEngine.Object.Instantiate( point ));
			_point.transform.parent = this.transform;
			// Centres the row. With maxPage 3 the dots land at -36, 0 and 36; with 4 they land at
			// -54, -18, 18 and 54.
			float posX = (-maxPage / 2.0f + 0.5f + i) * WIDTH;
			_point.transform.localPosition = new Vector3( posX, 0 , -1 );
			points[i] = (exSprite)_point.GetComponent( "exSprite" );
		}
	}

protected override void UpdatePage (){
		int i = 0;
		// Reads points[0] unconditionally, so this expects at least one page; a single dot is
		// hidden because there is nothing to choose between.
		if (maxPage == 1) points[0].gameObject.SetActive( false );
		else points[0].gameObject.SetActive( true );
		for ( i= 0; i < points.Length; i++  ){
			if (i == index){
				int _alpha = 1;
				Color _color = points[i].color;
				_color.a = _alpha;
				points[i].color = _color;
			} else {
				float _alpha = 0.5f;
				Color _color = points[i].color;
				_color.a = _alpha;
				points[i].color = _color;
			}
		}
	}
}
