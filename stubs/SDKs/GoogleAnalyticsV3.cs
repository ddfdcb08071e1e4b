// Stand-in for the Google Analytics V3 Unity plugin's component (GoogleAnalyticsV3): sessions and hits are recorded
// on the component instead of being sent. No network is used.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public string androidTrackingCode;
	public bool sessionStarted;
	/// <summary>The hits given, in order: the kind ("event", "transaction", "exception") and its values.</summary>
	public readonly List<KeyValuePair<string, object[]>> hits = new List<KeyValuePair<string, object[]>>();

	public void StartSession() => sessionStarted = true;

	public void StopSession() => sessionStarted = false;

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) =>
		hits.Add(new KeyValuePair<string, object[]>("event", new object[] { eventCategory, eventAction, eventLabel, value }));

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping, string currencyCode) =>
		hits.Add(new KeyValuePair<string, object[]>("transaction", new object[] { transID, affiliation, revenue, tax, shipping, currencyCode }));

	public void LogException(string exceptionDescription, bool isFatal) =>
		hits.Add(new KeyValuePair<string, object[]>("exception", new object[] { exceptionDescription, isFatal }));
}
