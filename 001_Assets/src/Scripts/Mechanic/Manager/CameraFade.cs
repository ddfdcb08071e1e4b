using System;
using UnityEngine;

// The screen transitions: FadeTo darkens the screen for the given seconds, sends the message to the target, then
// brightens it again; SlideTo does the same as a slide (the ship's departure). Touches wait while it runs
// (IsFading). Lightening flashes the screen white. It runs on real time, so it also works while the game is paused.
[Serializable]
public class CameraFade : MonoBehaviour
{
	[NonSerialized]
	private static CameraFade instance;

	public exSprite cover;
	public Color fadeColor = Color.black;
	public Color slideColor = Color.white;

	private GameObject target;
	private string method;
	private float duration;
	private float time;
	// 0: none, 1: going dark, 2: coming back
	private int phase;
	private Color color;
	private float flashTime;
	private float flashDuration;

	public static CameraFade Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(CameraFade)) as CameraFade;
		return instance;
	}

	public virtual bool IsFading()
	{
		return phase != 0;
	}

	public virtual void FadeTo(GameObject _target, string _method, float _seconds)
	{
		Begin(_target, _method, _seconds, fadeColor);
	}

	public virtual void SlideTo(GameObject _target, string _method, float _seconds)
	{
		Begin(_target, _method, _seconds, slideColor);
	}

	public virtual void Lightening(float _seconds)
	{
		flashDuration = flashTime = _seconds;
	}

	void Begin(GameObject _target, string _method, float _seconds, Color _color)
	{
		target = _target;
		method = _method;
		duration = _seconds;
		color = _color;
		time = 0;
		// A new call replaces a running transition; if it was still going dark, the old message is
		// never sent.
		phase = 1;
	}

	public virtual void Update()
	{
		float alpha = 0;
		if (phase != 0)
		{
			// Real time, so transitions also run while the game is paused.
			time += TimerController.realDeltaTime;
			if (phase == 1 && time >= duration)
			{
				phase = 2;
				time = 0;
				// The message is sent once, at full dark, before the screen brightens.
				target.SendMessage(method);
			}
			else if (phase == 2 && time >= duration)
				phase = 0;
			// A zero duration gives t = 1, so each phase ends at once with no visible cover.
			float t = duration > 0 ? Mathf.Clamp01(time / duration) : 1;
			alpha = phase == 1 ? t : phase == 2 ? 1 - t : 0;
		}
		if (flashTime > 0)
		{
			flashTime -= TimerController.realDeltaTime;
			// The flash fades from 1 to 0, and the stronger alpha wins: a 0.5 s flash after 0.25 s
			// gives 0.5.
			alpha = Mathf.Max(alpha, Mathf.Clamp01(flashTime / flashDuration));
			// The flash is white only without a transition; during one it takes the fade colour.
			if (phase == 0)
				color = Color.white;
		}
		if (cover != null)
		{
			cover.gameObject.SetActive(alpha > 0);
			cover.color = new Color(color.r, color.g, color.b, alpha);
		}
	}
}
