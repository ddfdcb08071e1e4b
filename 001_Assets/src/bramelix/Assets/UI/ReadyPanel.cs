using UnityEngine;

[System.Serializable]
public class ReadyPanel : BasePanel
{
	public CatTeamBar catTeamBar;
	public CatSelectBar catSelectBar;
	public GameObject missionBoard;
	public CustomButton playBtn;
	public exSpriteFont textMission;
	public exSpriteFont textReward;
	public GameObject missionIcon;
	public MissionBoard missionInfo;
	public Level curLevel;

	public UISubshipIcon subshipIcon;
	public ShipSkillSelectSlot skillSlot;

	public override void Start()
	{
		base.Start();
	}

	public override void ShowMenu()
	{
	}

	public virtual void UpdateMissionText()
	{
	}

	public override void HideMenu()
	{
	}

	public virtual void Hide()
	{
	}

	public override void HideImmediately()
	{
	}

	protected virtual void GoToGame()
	{
	}
}
