using System;
using UnityEngine;

// Fades its sprite (by default the one beside it) in or out over a time (the glow of the positron guns).
[Serializable]
public class AlphaChange : MonoBehaviour
{
	public float maxAlpha = 1;
	public exSprite sprite;
	private float targetAlpha;
	private float speed;

	public virtual void Awake()
	{
		if (sprite == null)
			sprite = GetComponent(typeof(exSprite)) as exSprite;
		targetAlpha = sprite.color.a;
	}

	public virtual void FadeIn(float _time)
	{
		FadeTo(maxAlpha, _time);
	}

	public virtual void FadeOut(float _time)
	{
		FadeTo(0, _time);
	}

	void FadeTo(float _alpha, float _time)
	{
		targetAlpha = _alpha;
		speed = _time > 0 ? Mathf.Abs(_alpha - sprite.color.a) / _time : float.MaxValue;
	}

	public virtual void Update()
	{
		Color c = sprite.color;
		float step = speed * TimerController.deltaTime;
		c.a = Mathf.Abs(targetAlpha - c.a) <= step ? targetAlpha : c.a + Mathf.Sign(targetAlpha - c.a) * step;
		sprite.color = c;
	}
}
