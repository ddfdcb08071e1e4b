using System;
using UnityEngine;

// A list dragged with the finger: a press inside its collider that moves more than dragThreshold drags the target
// along the direction; lifting the finger runs releaseFunc (by default EndScrolling, which brings the target back
// into its range [start, end]). A plain tap does not scroll, so the buttons on the list still work.
[Serializable]
public class ScrollingList : MonoBehaviour
{
	public Transform target;
	public ScrollingDirection direction = ScrollingDirection.Vertical;
	public float start;
	public float end;
	public float dragThreshold = 10;
	// ICallable, method or lambda (called through RuntimeServices.Coerce)
	public object releaseFunc;

	protected Vector3 originPos;
	private bool originSet;
	private bool pressed;
	private bool dragging;
	private float pressPos;
	private float lastPos;

	public virtual void Awake()
	{
		originPos = target.localPosition;
		originSet = true;
	}

	// a subclass with its own Awake takes the origin here
	public virtual void Start()
	{
		if (!originSet)
			originPos = target.localPosition;
		originSet = true;
		if (releaseFunc == null)
			releaseFunc = (Action)EndScrolling;
	}

	public virtual void Update()
	{
		if (Input.GetMouseButtonDown(0) && PointerInside())
		{
			pressed = true;
			dragging = false;
			pressPos = lastPos = PointerPos();
		}
		if (!pressed)
			return;
		if (Input.GetMouseButton(0))
		{
			float pos = PointerPos();
			if (Mathf.Abs(pos - pressPos) > dragThreshold)
				dragging = true;
			if (dragging)
			{
				Vector3 p = target.localPosition;
				if (direction == ScrollingDirection.Vertical)
					p.y += pos - lastPos;
				else
					p.x += pos - lastPos;
				target.localPosition = p;
			}
			lastPos = pos;
		}
		else
		{
			pressed = false;
			if (dragging)
			{
				dragging = false;
				CustomButton.Call(releaseFunc);
			}
		}
	}

	// the length of the contents beyond the view: the target moves from its origin by up to _size
	public virtual void UpdateSize(float _size)
	{
		_size = Mathf.Max(_size, 0);
		if (direction == ScrollingDirection.Vertical)
		{
			start = originPos.y;
			end = originPos.y + _size;
		}
		else
		{
			start = originPos.x - _size;
			end = originPos.x;
		}
	}

	public virtual void SetOriginPos()
	{
		iTween.Stop(target.gameObject);
		target.localPosition = originPos;
	}

	public virtual void EndScrolling()
	{
		float min = Mathf.Min(start, end);
		float max = Mathf.Max(start, end);
		if (direction == ScrollingDirection.Vertical)
			iTween.MoveTo(target.gameObject, iTween.Hash("islocal", true, "y", Mathf.Clamp(target.localPosition.y, min, max), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
		else
			iTween.MoveTo(target.gameObject, iTween.Hash("islocal", true, "x", Mathf.Clamp(target.localPosition.x, min, max), "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
	}

	bool PointerInside()
	{
		Collider c = GetComponent(typeof(Collider)) as Collider;
		if (c == null || !c.enabled || Camera.main == null)
			return false;
		Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Bounds b = c.bounds;
		return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
	}

	float PointerPos()
	{
		Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		return direction == ScrollingDirection.Vertical ? p.y : p.x;
	}
}
