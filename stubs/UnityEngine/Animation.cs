// Stand-in for the Unity engine's Animator and legacy Animation: a named clip plays for its length and fires, at their
// times, the animation events registered for it (the host registers the placeholder clips); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClipInfo
	{
		public float length = 1;
		public readonly List<(float time, string function, object arg)> events = new List<(float, string, object)>();
	}

	/// <summary>The clips the host registered: name -> length and events; an Animator trigger names the clip it starts.</summary>
	public static class AnimationClips
	{
		static readonly Dictionary<string, AnimationClipInfo> clips = new Dictionary<string, AnimationClipInfo>();
		static readonly Dictionary<string, string> triggers = new Dictionary<string, string>();
		public static void Register(string clip, float length, params (float time, string function, object arg)[] events)
		{
			var info = new AnimationClipInfo { length = length };
			info.events.AddRange(events);
			clips[clip] = info;
		}
		public static void RegisterTrigger(string trigger, string clip) => triggers[trigger] = clip;
		internal static AnimationClipInfo Get(string clip) => clip != null && clips.TryGetValue(clip, out var c) ? c : new AnimationClipInfo();
		internal static string ClipOfTrigger(string trigger) => triggers.TryGetValue(trigger, out var c) ? c : trigger;
	}

	/// <summary>The shared player of the stand-ins: the current clip, its time, and the events still to fire.</summary>
	public class ClipPlayer : MonoBehaviour
	{
		public float speed = 1;
		public string currentClip { get; private set; }
		float clipTime;
		int nextEvent;
		public bool isPlaying => currentClip != null && clipTime < AnimationClips.Get(currentClip).length;
		public bool IsPlaying(string clip) => isPlaying && currentClip == clip;
		protected void StartClip(string clip)
		{
			currentClip = string.IsNullOrEmpty(clip) ? null : clip;
			clipTime = 0; nextEvent = 0;
			Fire();
		}
		public void Stop() { currentClip = null; }
		void Fire()
		{
			if (currentClip == null) return;
			var info = AnimationClips.Get(currentClip);
			string clip = currentClip;
			while (nextEvent < info.events.Count && info.events[nextEvent].time <= clipTime && currentClip == clip)
			{
				var e = info.events[nextEvent++];
				gameObject.SendMessage(e.function, e.arg);
			}
		}
		void Update()
		{
			if (currentClip == null) return;
			clipTime += Time.deltaTime * speed;
			Fire();
		}
	}

	public class Animator : ClipPlayer
	{
		// as Unity's Animator: playing the state it is already in does not restart it
		public void Play(string state) { if (!IsPlaying(state)) StartClip(state); }
		public void Play(string state, int layer) => Play(state);
		public void SetTrigger(string name) => StartClip(AnimationClips.ClipOfTrigger(name));
	}

	public class Animation : ClipPlayer
	{
		public string clip;
		public bool playAutomatically;
		// as Unity: an Animation set to play automatically starts its clip when the object starts
		void Start() { if (playAutomatically) Play(); }
		public bool Play() => Play(clip);
		public bool Play(string name) { StartClip(name); return name != null; }
	}
}
