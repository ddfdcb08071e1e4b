// Shared by the SDK stand-ins (Google IAB, carrier pay, Chartboost, AdColony, Tapjoy, SponsorPay, IGAWorks, Google Play
// games): a native SDK answers Unity by message on a later frame; this small behaviour runs each answer in the Update
// of a frame after the one in which it was asked for, so answers come during Engine.Step.
using System;
using System.Collections.Generic;
using UnityEngine;

sealed class SDKAnswers : MonoBehaviour
{
	static SDKAnswers runner;
	readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

	/// <summary>The device is offline (Application.internetReachability): fills, videos and offers fail.</summary>
	internal static bool Offline => Application.internetReachability == NetworkReachability.NotReachable;

	internal static void Later(Action answer)
	{
		if (runner == null) runner = new GameObject("SDKAnswers").AddComponent<SDKAnswers>();
		runner.queue.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
	}

	void Update()
	{
		foreach (var item in queue.ToArray())
		{
			if (item.Key >= Time.frameCount) continue;
			queue.Remove(item);
			try { item.Value(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
