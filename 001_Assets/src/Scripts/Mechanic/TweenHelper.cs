/*
 * Runs each tween as its own TweenHelper component, created by the static starters through Begin,
 * which first removes any running tween of the same kind on the object. Update advances percentage
 * by deltaTime over time, and Apply eases that value and writes it into the sprite colour, the
 * border height or the entity's x velocity. When a tween without a loop ends, it applies its end
 * value and removes itself; a looping tween restarts, and pingPong also flips its direction.
 */
using System;
using UnityEngine;

// The tweens iTween lacks, as a component on the tweened object: the colour (or only the alpha) of its sprite, the
// height of its border sprite, and the forward speed of an entity. A new tween of a kind replaces the running one.
[Serializable]
public class TweenHelper : MonoBehaviour
{
	/// <summary>
	/// This selects the branch in Apply and is also the key Begin uses to replace an older tween.
	/// </summary>
	public TweenType type;
	public float time;
	public iTween.EaseType easeType = iTween.EaseType.linear;
	public iTween.LoopType loopType = iTween.LoopType.none;
	private Color fromColor, toColor;
	private float from, to;
	private bool alphaOnly;
	private Entity entity;
	private float percentage;
	private bool reverse;

	public static void FadeTo(GameObject _obj, float _time, float _alpha)
	{
		FadeTo(_obj, _time, _alpha, iTween.LoopType.none);
	}

	public static void FadeTo(GameObject _obj, float _time, float _alpha, iTween.LoopType _loop)
	{
		exSprite sprite = _obj.GetComponent(typeof(exSprite)) as exSprite;
		Color c = sprite.color;
		// Only the target alpha matters here, because Apply keeps the sprite's live RGB when
		// alphaOnly is set.
		c.a = _alpha;
		TweenHelper t = Begin(_obj, TweenType.Color, _time, _loop);
		t.alphaOnly = true;
		t.fromColor = sprite.color;
		t.toColor = c;
	}

	public static void ColorTo(GameObject _obj, float _time, Color _color, iTween.LoopType _loop)
	{
		exSprite sprite = _obj.GetComponent(typeof(exSprite)) as exSprite;
		TweenHelper t = Begin(_obj, TweenType.Color, _time, _loop);
		t.fromColor = sprite.color;
		t.toColor = _color;
	}

	public static void SpeedTo(Entity _ent, float _time, float _speed)
	{
		TweenHelper t = Begin(_ent.gameObject, TweenType.Speed, _time, iTween.LoopType.none);
		t.entity = _ent;
		// The tween starts from the entity's current x velocity.
		t.from = _ent.velocity.x;
		t.to = _speed;
	}

	public static void BorderHeightTo(GameObject _obj, float _time, float _height, iTween.EaseType _ease)
	{
		exSpriteBorder border = _obj.GetComponentInChildren(typeof(exSpriteBorder)) as exSpriteBorder;
		TweenHelper t = Begin(_obj, TweenType.BorderSize, _time, iTween.LoopType.none);
		t.easeType = _ease;
		t.from = border.height;
		t.to = _height;
	}

	static TweenHelper Begin(GameObject _obj, TweenType _type, float _time, iTween.LoopType _loop)
	{
		foreach (TweenHelper old in _obj.GetComponents<TweenHelper>())
			if (old.type == _type)
			{
				// The old tween is disabled at once because Destroy only takes effect after the
				// current frame, so it could otherwise still run an Update.
				old.enabled = false;
				Destroy(old);
			}
		TweenHelper t = _obj.AddComponent<TweenHelper>();
		t.type = _type;
		t.time = _time;
		t.loopType = _loop;
		return t;
	}

	public virtual void Update()
	{
		// A time of 0 or less finishes in the first Update; with a time of 2 and a deltaTime of
		// 0.5, a tween takes 4 frames.
		percentage += time > 0 ? Time.deltaTime / time : 1;
		if (percentage >= 1)
		{
			// Applying the exact end value matters because percentage may overshoot 1; in reverse
			// the end is 0.
			Apply(reverse ? 0 : 1);
			if (loopType == iTween.LoopType.none)
			{
				Destroy(this);
				return;
			}
			// Any overshoot is dropped when a loop restarts.
			percentage = 0;
			if (loopType == iTween.LoopType.pingPong)
				reverse = !reverse;
			return;
		}
		Apply(reverse ? 1 - percentage : percentage);
	}

	void Apply(float _t)
	{
		// Only the two quadratic eases are handled, and any other ease type runs linear; at 0.5
		// they give 0.25 and 0.75.
		if (easeType == iTween.EaseType.easeInQuad)
			_t = _t * _t;
		else if (easeType == iTween.EaseType.easeOutQuad)
			_t = _t * (2 - _t);
		if (type == TweenType.Color)
		{
			exSprite sprite = GetComponent(typeof(exSprite)) as exSprite;
			Color c = Color.Lerp(fromColor, toColor, _t);
			if (alphaOnly)
				c = new Color(sprite.color.r, sprite.color.g, sprite.color.b, c.a);
			sprite.color = c;
		}
		else if (type == TweenType.BorderSize)
		{
			exSpriteBorder border = GetComponentInChildren(typeof(exSpriteBorder)) as exSpriteBorder;
			border.height = Mathf.Lerp(from, to, _t);
		}
		else
			entity.velocity.x = Mathf.Lerp(from, to, _t);
	}
}
