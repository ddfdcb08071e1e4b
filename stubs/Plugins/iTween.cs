// Stand-in for the iTween plugin: MoveTo, ScaleTo and PunchScale as a component on the target that advances with
// Time.deltaTime each frame (after its delay), eases, and at the end sends oncomplete to oncompletetarget
// (or its own object) with oncompleteparams, as iTween did. A tween that starts replaces a running one of its kind
// (or gives way to it when they are the same).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack,
		easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	public enum LoopType { none, loop, pingPong }

	public string type;
	Hashtable args;
	EaseType easeType;
	bool isLocal, running, stopped;
	float time, delay, percentage;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
		for (int i = 0; i < args.Length - 1; i += 2) hash.Add(args[i], args[i + 1]);
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args, EaseType.easeOutExpo);
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args, EaseType.easeOutExpo);
	public static void PunchScale(GameObject target, Vector3 amount, float time) => Launch(target, "punchscale", Hash("amount", amount, "time", time), EaseType.punch);

	/// <summary>Stops and removes every tween on the object.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	static void Launch(GameObject target, string type, Hashtable raw, EaseType defaultEase)
	{
		var args = new Hashtable();
		foreach (DictionaryEntry e in raw) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		var tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = args;
		tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1;
		tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0;
		tween.isLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
		tween.easeType = args["easetype"] is EaseType et ? et : args["easetype"] is string s && Enum.TryParse(s, out EaseType parsed) ? parsed : defaultEase;
	}

	static bool Same(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in b) if (!a.ContainsKey(e.Key) || !Equals(a[e.Key], e.Value)) return false;
		return true;
	}

	void Dispose()
	{
		stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (stopped) return;
		if (!running)
		{
			delay -= Time.deltaTime;
			if (delay > 0) return;
			Begin();
			if (stopped) return;
		}
		percentage += time > 0 ? Time.deltaTime / time : 1;
		if (percentage < 1) { Apply(percentage); return; }
		Apply(1);
		Dispose();
		Complete();
	}

	/// <summary>When the tween starts (after its delay): settles with a running tween of its kind, takes the start values and works out the end values.</summary>
	void Begin()
	{
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other == this || !other.running || other.stopped || other.type != type) continue;
			if (Same(other.args, args)) { Dispose(); return; }
			other.Dispose();
		}
		running = true;
		if (type == "move")
		{
			from = isLocal ? transform.localPosition : transform.position;
			to = Target("position", from);
		}
		else if (type == "scale")
		{
			from = transform.localScale;
			to = Target("scale", from);
		}
		else
		{
			from = transform.localScale;
			to = args["amount"] is Vector3 amount ? amount : Vector3.zero;
		}
	}

	Vector3 Target(string whole, Vector3 start)
	{
		Vector3 end = start;
		if (args[whole] is Vector3 v) end = v;
		if (args.ContainsKey("x")) end.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) end.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) end.z = Convert.ToSingle(args["z"]);
		return end;
	}

	void Apply(float t)
	{
		if (type == "punchscale")
		{
			transform.localScale = new Vector3(from.x + Punch(to.x, t), from.y + Punch(to.y, t), from.z + Punch(to.z, t));
			return;
		}
		float e = t >= 1 ? 1 : t <= 0 ? 0 : Ease(easeType, t);
		Vector3 v = from + (to - from) * e;
		if (type == "scale") transform.localScale = v;
		else if (isLocal) transform.localPosition = v;
		else transform.position = v;
	}

	void Complete()
	{
		if (!args.ContainsKey("oncomplete")) return;
		GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
		if (target == null) return;
		target.SendMessage(args["oncomplete"].ToString(), args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>iTween's easing curves as a fraction of the way (0..1 in, about 0..1 out); unknown ones are linear.</summary>
	static float Ease(EaseType ease, float t)
	{
		string name = ease.ToString();
		int power = name.EndsWith("Quad") ? 2 : name.EndsWith("Cubic") ? 3 : name.EndsWith("Quart") ? 4 : name.EndsWith("Quint") ? 5 : 0;
		Func<float, float> curveIn = power > 0 ? x => Mathf.Pow(x, power)
			: name.EndsWith("Expo") ? x => x <= 0 ? 0 : Mathf.Pow(2, 10 * (x - 1))
			: (Func<float, float>)null;
		if (curveIn != null)
		{
			if (name.StartsWith("easeInOut")) return t < 0.5f ? curveIn(2 * t) / 2 : 1 - curveIn(2 - 2 * t) / 2;
			if (name.StartsWith("easeOut")) return 1 - curveIn(1 - t);
			return curveIn(t);
		}
		if (ease == EaseType.spring)
			return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
		return t;
	}

	/// <summary>iTween's punch: a decaying swing that starts and ends at 0.</summary>
	static float Punch(float amplitude, float t)
	{
		if (t <= 0 || t >= 1) return 0;
		const float period = 0.3f;
		return amplitude * Mathf.Pow(2, -10 * t) * Mathf.Sin(t * (2 * Mathf.PI) / period);
	}
}
