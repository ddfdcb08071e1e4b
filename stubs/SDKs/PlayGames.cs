// Stand-in for Google Play games services (the GooglePlayGames plugin's PlayGamesPlatform): signing in answers on a
// later frame (it fails without network) and the signed-in state is kept; the leaderboard and achievements screens
// are recorded as shown. No network is used.
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

		bool authenticated;
		public int leaderboardUIShown;
		public int achievementsUIShown;

		public void Authenticate(Action<bool> callback)
		{
			SDKAnswers.Later(() =>
			{
				authenticated = !SDKAnswers.Offline;
				callback?.Invoke(authenticated);
			});
		}

		public bool IsAuthenticated() => authenticated;

		public void SignOut() => authenticated = false;

		public void ShowLeaderboardUI() { if (authenticated) leaderboardUIShown++; }

		public void ShowAchievementsUI() { if (authenticated) achievementsUIShown++; }
	}
}
