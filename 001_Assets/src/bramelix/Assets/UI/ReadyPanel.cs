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

	public override void UpdateMissionText()
	{
	}

	public override void HideMenu()
	{
	}

	public override void Hide()
	{
	}

	public override void HideImmediately()
	{
	}

	protected override void GoToGame()
	{
	}
}
