using UnityEngine;
using System;

// The daily missions' holder in the boot scene (ProfileManager.dmm).
[Serializable]
public class DailyMissionManager : MonoBehaviour
{
	[NonSerialized]
	private static DailyMissionManager instance = null;

	/// <summary>
	/// Found by a scene search on the first call and cached; null when the scene has none.
	/// </summary>
	public static DailyMissionManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(DailyMissionManager)) as DailyMissionManager;
		return instance;
	}
}
