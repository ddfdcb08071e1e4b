using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The end of a daily level: the coins won and the level's missions, then back to base.
/// </summary>
[Serializable]
public class DailyLevelResultMenu : MonoBehaviour
{
	public CustomButton okBtn;
	public exSpriteFont tCoins;
	public MissionBoard missionBoard;

	public virtual void Start()
	{
		okBtn.releaseFunc = GotoBase;
	}

	public virtual IEnumerator ShowResult()
	{
		yield return new WaitForSeconds(1f);
		gameObject.SetActive(true);
		tCoins.text = ScoreManager.Instance().GetTotalCoins().ToString("n0");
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
