using UnityEngine;

// The debug switch of the game: while IsOn the debug log is written and the test panel (TestManager) is shown.
public static class DebugMgr
{
	public static bool IsOn;

	public static void Log(object _message)
	{
		if (IsOn)
			Debug.Log(_message);
	}

	/// <summary>
	/// Errors are logged whether or not IsOn is set.
	/// </summary>
	public static void LogError(object _message)
	{
		Debug.LogError(_message);
	}
}
