/*
 * Opens the Google Play achievements screen, signing the player in first if needed. The singleton
 * is looked up in the scene on first use and then cached.
 */
using UnityEngine;
using GooglePlayGames;

// Google Play achievements: shown at once when signed in, else after signing in.
[System.Serializable]
public class AchievementsManager : MonoBehaviour
{
	[System.NonSerialized]
	private static AchievementsManager instance;

	public static AchievementsManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(AchievementsManager)) as AchievementsManager;
		return instance;
	}

	public virtual void ShowAchievements()
	{
		GooglePlayServicesMgr gps = GooglePlayServicesMgr.Instance();
		if (gps.isSignedIn())
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		else
			gps.Authenticate(signedIn => {
				// If sign-in fails, nothing further happens and the screen does not open.
				if (signedIn)
					PlayGamesPlatform.Instance.ShowAchievementsUI();
			});
	}
}
