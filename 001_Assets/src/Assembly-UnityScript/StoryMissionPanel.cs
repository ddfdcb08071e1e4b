/*
 * Panel that, once SetLevel has stored a level, loads that level's mission and shows the mission
 * board each time the menu opens.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class StoryMissionPanel : BasePanel
{
		public MissionBoard missionBoard;
		Level curLevel  =  null;
		public override void Start()
		{
			base.Start();
		}
		public override void ShowMenu()
		{
			// Returns before base.ShowMenu, so without a level the menu does not open at all.
			if (RuntimeServices.EqualityOperator(curLevel, null))
				return;
			base.ShowMenu();
			MissionManager.Instance().LoadMission(curLevel);
			this.missionBoard.gameObject.SetActive(true);
			// Resets the board to full size each time it is shown.
			this.missionBoard.transform.localScale = new Vector3(1, 1, 1);
			this.missionBoard.UpdateMissionText();
			this.bgFade.transform.localPosition = new Vector3(0, 0, -6);
		}
		public virtual void SetLevel(Level _level)
		{
			curLevel = _level;
		}
}
