/*
 * Shows the Google Play leaderboards, asking for sign-in first when the player is signed out. The
 * instance is found in the scene once and cached.
 */
using UnityEngine;
using GooglePlayGames;

// Google Play leaderboards: shown at once when signed in, else after signing in.
[System.Serializable]
public class LeaderboardsManager : MonoBehaviour
{
	[System.NonSerialized]
	private static LeaderboardsManager instance;

	public static LeaderboardsManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(LeaderboardsManager)) as LeaderboardsManager;
		return instance;
	}

	public virtual void ShowLeaderboards()
	{
		GooglePlayServicesMgr gps = GooglePlayServicesMgr.Instance();
		if (gps.isSignedIn())
			PlayGamesPlatform.Instance.ShowLeaderboardUI();
		else
			gps.Authenticate(signedIn => {
				// A failed sign-in leaves the leaderboard closed, with no message.
				if (signedIn)
					PlayGamesPlatform.Instance.ShowLeaderboardUI();
			});
	}
}
