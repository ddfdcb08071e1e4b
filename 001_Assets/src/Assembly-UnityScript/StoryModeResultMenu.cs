using System;
using UnityEngine;

/// <summary>
/// The end of a story level: its name and its missions with their stars, then back to base.
/// </summary>
[Serializable]
public class StoryModeResultMenu : MonoBehaviour
{
	public CustomButton okBtn;
	public exSpriteFont textLevel;
	public MissionBoard missionBoard;

	public virtual void Start()
	{
		okBtn.releaseFunc = GotoBase;
	}

	public virtual void ShowResult()
	{
		gameObject.SetActive(true);
		textLevel.text = EnemyManager.Instance().GetCurLevel().name;
		missionBoard.UpdateMissionText();
		InputManager.Instance().ClearBackFunction();
		InputManager.Instance().AddBackFunction(GotoBase);
	}

	public virtual void GotoBase()
	{
		gameObject.SetActive(false);
		GameManager.Instance().SlideToGotobase();
	}
}
