/*
 * Pops the panel in from 80% to full size over 0.2 seconds and sets its title to the current stage
 * name. The play and lock variants differ only in whether the play button is visible before
 * showing.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelDetailPanel : BasePanel {
	
	public exSpriteFont textTitle;
	public exSpriteFont textDexription;
	
	public CustomButton playBtn;
	
	public override void ShowMenu(){
		gameObject.SetActive(true);
		transform.localScale = new Vector3(0.8f, 0.8f, transform.localScale.z);
		iTween.ScaleTo(gameObject, iTween.Hash(
			"x", 1,
			"y", 1,
			"time", 0.2f,
			"easetype", iTween.EaseType.spring
		));
		textTitle.text = Database.Instance().GetCurStageName();
	}
	
	public virtual void ShowPlayMenu()
	{
		playBtn.gameObject.SetActive(true);
		ShowMenu();
	}
	
	public virtual void ShowLockMenu()
	{
		playBtn.gameObject.SetActive(false);
		ShowMenu();
	}
	
	public override void HideMenu()
	{
		gameObject.SetActive(false);
	}
}
