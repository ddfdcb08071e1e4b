/*
 * When chests are waiting, the first ShowResult call only opens the chest menu and sets
 * chestsShown. The next call clears the flag and the chests and fills in the distance, coins and
 * screenshot. Any pending expAdd is added once, saved and zeroed, and the level-up panel opens if
 * the player level rose. UpdateLevelUpTimes then puts the available level-ups of the ship and of
 * the team's cats on the two upgrade buttons.
 */
using System;
using UnityEngine;

/// <summary>
/// The end of an endless game: chests first (OpenChestMenu comes back here), then distance, coins, the mission
/// reward's exp, and the ways to upgrade or go back to base.
/// </summary>
[Serializable]
public class ResultMenu : MonoBehaviour
{
	public CustomButton okBtn;
	public CustomButton shipUpgradeBtn;
	public CustomButton catUpgradeBtn;
	public UIButtonNum shipUpgradeBtnNum;
	public UIButtonNum catUpgradeBtnNum;
	public exSpriteFont tDistance;
	public exSpriteFont tCoins;
	public exSpriteFont tMissionReward;
	public exSprite sClear;
	public ScreenShotPanel screenShotPanel;
	public int expAdd;

	private bool chestsShown = false;

	public virtual void Start()
	{
		MenuSystem ms = MenuSystem.Instance();
		okBtn.releaseFunc = GotoBase;
		shipUpgradeBtn.releaseFunc = ms.shipUpgradeMenu.ShowMenu;
		catUpgradeBtn.releaseFunc = ms.catUpgradeMenu.ShowMenuWithCatBar;
	}

	public virtual void ShowResult()
	{
		MenuSystem ms = MenuSystem.Instance();
		if (ChestManager.Instance().HasChest() && !chestsShown)
		{
			chestsShown = true;
			ms.openChestMenu.ShowMenu();
			return;
		}
		chestsShown = false;
		ChestManager.Instance().ClearChests();
		gameObject.SetActive(true);
		ScoreManager sm = ScoreManager.Instance();
		tDistance.text = sm.GetDistance().ToString("n0");
		tCoins.text = sm.GetTotalCoins().ToString("n0");
		screenShotPanel.Show(Database.Instance().screenShot);
		InputManager.Instance().ClearBackFunction();
		InputManager.Instance().AddBackFunction(GotoBase);
		if (expAdd > 0)
		{
			Database db = Database.Instance();
			int level = db.GetPlayerLevel();
			db.AddLevelExp(expAdd);
			// Zeroed before saving so a later ShowResult can't add the same exp again.
			expAdd = 0;
			db.Save();
			if (db.GetPlayerLevel() > level)
				ms.levelUpPanel.ShowMenu();
		}
		UpdateLevelUpTimes();
	}

	public virtual void UpdateLevelUpTimes()
	{
		WeaponType[] team = Database.Instance().GetCurTeam().weapons;
		int catTimes = 0;
		for (int i = 0; i < team.Length; i++)
			if (team[i] != WeaponType.None)
				catTimes += (int)WeaponManager.Instance().weapons[(int)team[i]].GetAvailableLevelUpTimes();
		shipUpgradeBtnNum.ShowWithNum((int)Database.Instance().GetCurShip().GetAvailableLevelUpTimes());
		catUpgradeBtnNum.ShowWithNum(catTimes);
	}

	public virtual void GotoBase()
	{
		gameObject.SetActive(false);
		GameManager.Instance().SlideToGotobase();
	}
}
