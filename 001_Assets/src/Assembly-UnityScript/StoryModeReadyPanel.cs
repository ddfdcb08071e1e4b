/*
 * SetLevel must come before ShowMenu, which reads the level's name and passes the level to the
 * story mission panel; that panel opens and closes with this one. Play refuses to depart while
 * WeaponManager counts fewer cats than the current ship's cats value. In that case the yes choice
 * of the message slides to the slot menu. Otherwise Play sets up the level, the enemies and the
 * team, then slides to play.
 */
using System;
using UnityEngine;

/// <summary>
/// Before a story level: its name, the team of the current ship and the level's missions; play departs.
/// </summary>
[Serializable]
public class StoryModeReadyPanel : BasePanel
{
	public exSpriteFont textTitle;
	public CatTeamBar catTeamBar;
	public CustomButton playBtn;

	private Level curLevel;

	public override void Start()
	{
		base.Start();
		playBtn.releaseFunc = Play;
	}

	public virtual void SetLevel(Level _level)
	{
		curLevel = _level;
	}

	public override void ShowMenu()
	{
		base.ShowMenu();
		textTitle.text = curLevel.name;
		catTeamBar.UpdateTeam(Database.Instance().GetCurTeam());
		StoryMissionPanel missionPanel = MenuSystem.Instance().storyMissionPanel;
		missionPanel.SetLevel(curLevel);
		missionPanel.ShowMenu();
	}

	public override void HideMenu()
	{
		base.HideMenu();
		MenuSystem.Instance().storyMissionPanel.HideMenu();
	}

	public virtual void Play()
	{
		// For example, a ship needing 3 cats with only 2 counted plays the error sound and returns
		// before any setup.
		if (WeaponManager.Instance().GetCatCount() < Database.Instance().GetCurShip().cats)
		{
			AudioManager am = AudioManager.Instance();
			am.PlaySound(am.errorClip);
			MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("NotEnoughCat", "Tip"), MenuSystem.Instance().catsMenu.SlideToSlotMenu);
			MessageManager.Instance().SetYNDisplay(Language.Get("GotoSlot", "Menu"), Language.Get("I SEE", "Menu"));
			return;
		}
		GameManager.Instance().SetupLevel(curLevel);
		EnemyManager.Instance().SetupCurLevel(curLevel);
		GameManager.Instance().SetupTeam(Database.Instance().GetCurTeam());
		GameManager.Instance().SlideToPlay();
	}
}
