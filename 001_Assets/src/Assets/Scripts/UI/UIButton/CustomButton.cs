using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

// The touch button of every menu: a collider tagged "CustomButton" on layer 8 that InputManager's ray-cast taps.
// The press (Tap) runs tapFunc and sets stage 1; lifting the finger runs releaseFunc. A button that is not alive
// (SetEnabled(false)) ignores touches. A blocking button keeps the touch from the buttons behind it.
[Serializable]
public class CustomButton : MonoBehaviour
{
	// ICallable, method or lambda (called through RuntimeServices.Coerce)
	public object releaseFunc;
	public object tapFunc;

	// what SetEnabled runs, when a button shows its state itself (SkillButton)
	public Action enableFunc;
	public Action disableFunc;

	public bool block = true;
	public bool alive = true;
	// 0: up, 1: pressed
	public int stage;

	public Color disabledColor = Color.gray;

	public virtual void Awake()
	{
		stage = 0;
	}

	public virtual void Start()
	{
		if (!alive)
			ShowState();
	}

	public virtual void OnEnable()
	{
		stage = 0;
	}

	public virtual void Update()
	{
		if (stage == 1 && !Input.GetMouseButton(0))
			Release();
	}

	public virtual void Tap()
	{
		if (!alive)
			return;
		stage = 1;
		Call(tapFunc);
	}

	public virtual void Release()
	{
		stage = 0;
		if (alive)
			Call(releaseFunc);
	}

	public virtual void SetEnabled(bool _enabled)
	{
		alive = _enabled;
		if (!_enabled)
			stage = 0;
		ShowState();
	}

	// A disabled button greys its sprite, unless it shows its state by enableFunc / disableFunc.
	public virtual void ShowState()
	{
		Action func = alive ? enableFunc : disableFunc;
		if (func != null)
		{
			func();
			return;
		}
		exSprite sprite = GetComponent(typeof(exSprite)) as exSprite;
		if (sprite != null)
			sprite.color = alive ? Color.white : disabledColor;
	}

	public static void Call(object _func)
	{
		if (_func != null)
			((ICallable)RuntimeServices.Coerce(_func, typeof(ICallable))).Call(new object[0]);
	}
}
