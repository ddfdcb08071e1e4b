using UnityEngine;
using GooglePlayGames;

// Google Play games services: the player's sign-in state, signing in and out.
[System.Serializable]
public class GooglePlayServicesMgr : MonoBehaviour
{
	[System.NonSerialized]
	private static GooglePlayServicesMgr instance;

	/// <summary>
	/// The instance is found once and cached. It is null if the scene has none.
	/// </summary>
	public static GooglePlayServicesMgr Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(GooglePlayServicesMgr)) as GooglePlayServicesMgr;
		return instance;
	}

	public virtual bool isSignedIn()
	{
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	/// <summary>
	/// The result is only logged.
	/// </summary>
	public virtual void Authenticate()
	{
		Authenticate(null);
	}

	// Signs in; _done (may be null) is told whether it worked.
	public virtual void Authenticate(System.Action<bool> _done)
	{
		// The callback also runs on failure, so callers get false as well as true.
		PlayGamesPlatform.Instance.Authenticate(success =>
		{
			DebugMgr.Log("GooglePlayServicesMgr Authenticate: " + success);
			if (_done != null)
				_done(success);
		});
	}

	public virtual void SignOut()
	{
		PlayGamesPlatform.Instance.SignOut();
	}
}
