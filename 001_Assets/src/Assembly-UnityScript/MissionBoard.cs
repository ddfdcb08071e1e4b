using UnityEngine;

/// <summary>
/// The missions that MissionManager tracks for the level loaded (a story or daily level's own ones and the main
/// mission), each with its text and a star shown when it is cleared.
/// </summary>
[System.Serializable]
public class MissionBoard : MonoBehaviour
{
	public exSpriteFont[] textMissions;
	public GameObject[] stars;

	public virtual void UpdateMissionText()
	{
		MissionManager mm = MissionManager.Instance();
		for (int i = 0; i < textMissions.Length; i++)
		{
			bool shown = i < mm.missions.Count;
			textMissions[i].gameObject.SetActive(shown);
			stars[i].SetActive(shown && mm.missions[i].IsClear());
			if (shown)
				textMissions[i].text = mm.GetMissionDescription(mm.missions[i]);
		}
	}
}
