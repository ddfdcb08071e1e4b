// The in-game prefabs and placeholder clips that the game loads with Resources.Load and plays: placeholders carrying
// the game's real components and colliders.
using UnityEngine;

public static class GamePrefabs
{
	public static void Register()
	{
	}
}
