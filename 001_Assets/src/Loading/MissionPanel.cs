/*
 * Shows the current mission from MissionManager: its description, experience reward, progress bar
 * and count, and an instantiated icon. ShowResultMissionMenu is a coroutine run after a game. It
 * hides the OK button and, for a cleared mission, plays the clear animation, copies the reward
 * into the result menu, moves on to the next mission, and slides the board out and back in with
 * it. It then re-enables OK. Pressing OK calls HideMenu, which opens the endless or story result
 * menu according to the game mode before the base panel hides.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

/// <summary>
/// Mission panel.
/// </summary>
[Serializable]
public class MissionPanel : BasePanel
{
	public exSpriteFont textMission;
	public exSprite clear;
	
	public GameObject board;
	
	public HPbar progressBar;
	public exSpriteFont textProgress;
	public exSpriteFont textExp;
	public CustomButton okBtn;
	
	// custom
	public GameObject clearObj;
	/// <summary>
	/// Activated one second into the clear sequence, together with the rank-up sound.
	/// </summary>
	public GameObject newObj;
	
	/// <summary>
	/// The live copy of the icon; UpdateMission destroys it before creating another, so only one
	/// exists.
	/// </summary>
	public GameObject missionIcon;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	override public void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// Shows the menu.
	/// </summary>
	override public void ShowMenu()
	{
		// Content is refreshed before the base panel is shown.
		UpdateMission();
		base.ShowMenu();
	}
	
	/// <summary>
	/// Updates the mission.
	/// </summary>
	virtual public void UpdateMission()
	{	
		MissionManager mm = MissionManager.Instance();		
		MissionDetail curMission = mm.GetCurMission();
		textMission.text = mm.GetCurMissionDescription();
					
		textExp.text = string.Format("+{0} {1}", curMission.exp, Language.Get("EXP", "Menu"));
		
		// A cleared mission shows a full bar and goal/goal, e.g. goal 10 reads 10/10 whatever
		// progress is stored. Otherwise it shows progress/goal, e.g. 3/10, with the bar value from
		// GetProgress.
		if(curMission.IsClear())
		{
			if(clear != null) clear.color = new Color(255f / 255f, 184f / 255f, 0 / 255f);
			if(progressBar != null)
			{
				progressBar.SetValue(1);
				textProgress.text = curMission.goal + "/" + curMission.goal;
			}
		}
		else
		{			
			if(clear != null) clear.color = new Color(35f / 255f, 71f / 255f, 92f / 255f);
			if(progressBar != null)
			{
				progressBar.SetValue(mm.GetProgress(curMission));
				textProgress.text = curMission.progress + "/" + curMission.goal;
			}
		}
		
		GameObject missionIconRes = MissionManager.Instance().GetCurMissionIcon();
		if(missionIcon != null)
			Destroy(missionIcon);
		if(missionIconRes != null)
		{
			missionIcon = (GameObject)Instantiate(missionIconRes);
			missionIcon.transform.localScale = new Vector3(1.3f, 1.3f, 1);
			missionIcon.transform.parent = textMission.transform.parent;
			// Set after parenting, so the position is relative to the mission text's parent.
			missionIcon.transform.localPosition = new Vector3(-455, 40, -0.01f);
		}
	}
	
	/// <summary>
	/// Hides the menu.
	/// </summary>
	override public void HideMenu()
	{
		MenuSystem ms = MenuSystem.Instance();
		if(EnemyManager.Instance().GetCurGameMode() == GameMode.Endless)
			ms.resultMenu.ShowResult();
		else
			ms.storyModeResultMenu.ShowResult();		
		
		base.HideMenu();
	}
	
	override public void ChangedLanguage(LanguageCode _code)
	{
		UpdateMission();
	}
	
	virtual public IEnumerator ShowResultMissionMenu()
	{
		MenuSystem ms = MenuSystem.Instance();
		// ShowMenu runs UpdateMission, so the board shows the finished mission before it advances.
		ShowMenu();		
		
		Stats.Analytics.ShowAdBanner();
		
		if(clear != null) clear.color = new Color(35f / 255f, 71f / 255f, 92f / 255f);
		okBtn.SetEnabled(false);
		okBtn.gameObject.SetActive(false);
		
		Animator anim = null;
		
		if(clearObj != null)
		{
			clearObj.SetActive(true);
			
			// anim is assigned only when clearObj exists, and the clear branch plays on it only
			// under the same check.
			anim = (Animator)clearObj.GetComponent(typeof(Animator));
			anim.Play("MissionClear_Idle");
		}
		
		if(newObj != null)
		{
			newObj.SetActive(false);
		}		
		
		MissionDetail curMission = MissionManager.Instance().GetCurMission();
		
		// The reward reaches resultMenu through expAdd and tMissionReward. An uncleared mission
		// sets expAdd to 0 and hides the clear mark.
		if(MissionManager.Instance().GetCurMission().IsClear())
		{
			ms.resultMenu.sClear.gameObject.SetActive(true);
			ms.resultMenu.sClear.color = new Color(255f / 255f, 184f / 255f, 0 / 255f);
			ms.resultMenu.tMissionReward.text = string.Format("+{0} {1}", curMission.exp, Language.Get("EXP", "Menu"));
			ms.resultMenu.expAdd = curMission.exp;
			
			if(clearObj != null)
			{
				clearObj.SetActive(true);
				anim.Play("MissionClear");
			}
			// show reward
			yield return new WaitForSeconds(1f);
			if(clear != null) clear.color = new Color(255f / 255f, 184f / 255f, 0 / 255f);	
			
			if(newObj != null)
			{		
				newObj.SetActive(true);
				
				AudioManager am = AudioManager.Instance();
				am.PlaySFX(am.rankUp);
			}
			
			yield return new WaitForSeconds(1f);
			Debug.Log("SetNextMission");
			// This happens two seconds in. SwitchMission is started without waiting, and the last
			// one-second wait covers its 0.4 seconds of yields.
			MissionManager.Instance().SetNextMission();
			
			StartCoroutine(SwitchMission());
			
			if(clearObj != null)
				clearObj.SetActive(false);
			
			yield return new WaitForSeconds(1f);
		}
		else
		{
			ms.resultMenu.expAdd = 0;
			ms.resultMenu.tMissionReward.text = string.Empty;
			ms.resultMenu.sClear.color = new Color(35f / 255f, 71f / 255f, 92f / 255f);
			ms.resultMenu.sClear.gameObject.SetActive(false);
		}
		
		okBtn.gameObject.SetActive(true);
		okBtn.SetEnabled(true);
		// OK returns only at the end, so HideMenu and the result screen open only after the
		// sequence has finished.
		okBtn.releaseFunc = HideMenu;
	}
	
	/// <summary>
	/// Switchs the mission.
	/// </summary>
	/// <returns>The mission.</returns>
	IEnumerator SwitchMission()
	{
		// The board moves up to y 1000 over 0.3 seconds. After 0.2 seconds the new mission is
		// drawn, the board jumps to y -1000, and it moves back to its saved y.
		MissionManager.Instance().UpdateMainMission();
		AudioManager am = AudioManager.Instance();
		
		Vector3 boardPos = new Vector3();
		boardPos = board.transform.localPosition;
		iTween.MoveTo(board, iTween.Hash("islocal", true, "y", 1000,
			"time", 0.3f, "easetype", iTween.EaseType.easeInQuad));
		am.PlaySound(am.menuPush);
		yield return new WaitForSeconds(0.2f);
		
		UpdateMission();
		board.SetActive(true);
		board.transform.localPosition = new Vector3(board.transform.localPosition.x, -1000, board.transform.localPosition.z);				
		
		iTween.MoveTo(board, iTween.Hash("islocal", true, "y", boardPos.y,
			"time", 0.3f, "easetype", iTween.EaseType.easeInQuad));		
		am.PlaySound(am.menuPush);
		yield return new WaitForSeconds(0.2f);
	}
}
