/*
 * Pause overlay that binds its resume and home buttons to the game manager and, when shown, picks
 * which mission display to reveal from the current level's mode. Endless shows the mission panel,
 * DailyLevel shows the mission board, and Story shows the story board plus a panel naming the
 * level. Any other mode only activates the menu and leaves the boards as they were.
 */
using UnityEngine;

[System.Serializable]
public class PauseMenu : MonoBehaviour
{
	public CustomButton homeBtn;
	public CustomButton resumeBtn;
	public GameManager gm;
	public MissionPanel missionPanel;
	public MissionBoard missionBoard;
	public MissionBoard storyMissionBoard;
	public GameObject storyLevelInfoPanel;
	public exSpriteFont storyLevelInfoText;

	public virtual void Start()
	{
		resumeBtn.releaseFunc = gm.GameResume;
		homeBtn.releaseFunc = gm.QuitGame;
	}

	public virtual void ShowMenu()
	{
		gameObject.SetActive(true);
		var em = EnemyManager.Instance();
		var level = em.GetCurLevel();
		// Each branch enables one display, disables the others, then refreshes the text of the one
		// it enabled.
		if (level.mode == GameMode.Endless)
		{
			missionBoard.gameObject.SetActive(false);
			storyMissionBoard.gameObject.SetActive(false);
			storyLevelInfoPanel.gameObject.SetActive(false);
			missionPanel.gameObject.SetActive(true);
			missionPanel.UpdateMission();
		}
		else if (level.mode == GameMode.DailyLevel)
		{
			missionBoard.gameObject.SetActive(true);
			storyMissionBoard.gameObject.SetActive(false);
			storyLevelInfoPanel.gameObject.SetActive(false);
			missionPanel.gameObject.SetActive(false);
			missionBoard.UpdateMissionText();
		}
		else if (level.mode == GameMode.Story)
		{
			storyMissionBoard.gameObject.SetActive(true);
			storyLevelInfoPanel.gameObject.SetActive(true);
			missionBoard.gameObject.SetActive(false);
			missionPanel.gameObject.SetActive(false);
			storyMissionBoard.UpdateMissionText();
			storyLevelInfoText.text = level.name;
		}
	}

	public virtual void HideMenu()
	{
		gameObject.SetActive(false);
	}

	public virtual void Die()
	{
		// Resumes through the game manager before calling the player's Die.
		gm.GameResume();
		PlayerController.Instance().Die();
	}
}
