using System;
using UnityEngine;

/// <summary>
/// The picture of the game's end (Database.screenShot) shown on the result screen; DestroyTexture lets it go.
/// </summary>
[Serializable]
public class ScreenShotPanel : MonoBehaviour
{
	public Renderer screen;

	public virtual void Show(Texture2D _shot)
	{
		gameObject.SetActive(_shot != null);
		screen.material.mainTexture = _shot;
	}

	public virtual void DestroyTexture()
	{
		if (screen.material.mainTexture != null)
			Destroy(screen.material.mainTexture);
		screen.material.mainTexture = null;
	}
}
