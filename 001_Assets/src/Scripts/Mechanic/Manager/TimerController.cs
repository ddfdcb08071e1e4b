using UnityEngine;

// The game's clocks: deltaTime follows the game speed (Time.timeScale, 0 while paused); realDeltaTime does not,
// for what runs while the game is paused (count-downs, waiting texts, transitions).
public static class TimerController
{
	/// <summary>
	/// This is 0 while paused, so fly time and the tips' timers stand still.
	/// </summary>
	public static float deltaTime
	{
		get { return Time.deltaTime; }
	}

	public static float realDeltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}
}
