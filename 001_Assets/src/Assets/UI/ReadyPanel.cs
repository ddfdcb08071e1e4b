/*
 * Pre-game panel. Showing it picks the endless level for the player's current stage and fills in
 * the current team and mission. The play button hands that stored level and the team to the game
 * and enemy managers, then slides into play.
 */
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
		playBtn.releaseFunc = GoToGame;
	}

	public override void ShowMenu()
	{
		base.ShowMenu();
		// curLevel is only assigned here, so GoToGame relies on ShowMenu having run first.
		curLevel = EnemyManager.Instance().GetEndlessLevel(Database.Instance().player.curStage);
		catTeamBar.UpdateTeam(Database.Instance().GetCurTeam());
		missionBoard.SetActive(true);
		UpdateMissionText();
	}

	public virtual void UpdateMissionText()
	{
		MissionManager mm = MissionManager.Instance();
		textMission.text = mm.GetCurMissionDescription();
		// The reward label shows the current mission's exp value.
		textReward.text = mm.GetCurMission().exp.ToString();
	}

	public override void HideMenu()
	{
		base.HideMenu();
	}

	public virtual void Hide()
	{
		HideImmediately();
	}

	public override void HideImmediately()
	{
		base.HideImmediately();
	}

	protected virtual void GoToGame()
	{
		GameManager.Instance().SetupLevel(curLevel);
		EnemyManager.Instance().SetupCurLevel(curLevel);
		// The team is read again from the database at play time rather than reused from ShowMenu.
		GameManager.Instance().SetupTeam(Database.Instance().GetCurTeam());
		GameManager.Instance().SlideToPlay();
	}
}
