/*
 * Hold-to-view tooltip. Tapping the stats button shows a panel placed at the pointer's x, and
 * releasing it hides the panel. While the button's stage is 1, each frame repositions the panel
 * and shows either the stamina recharge countdown or a max message; any other stage hides it.
 */
using UnityEngine;

[System.Serializable]
public class StatsMenu : MonoBehaviour
{
	public CustomButton statsBtn; // btn
	public GameObject stats; // panel
	public exSpriteFont textStats; // text

	public ScoreManager sm;
	public Database data;

	public System.TimeSpan timeToGo;

	public virtual void Start()
	{
		statsBtn.tapFunc = ShowText;
		statsBtn.releaseFunc = HideText;
	}

	public virtual void ShowText()
	{
		stats.SetActive(true);

		float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
		var position = stats.transform.position;
		position.x = x;
		stats.transform.position = position;
		// The panel follows the pointer but is clamped to world x between -900 and -400, so a
		// pointer at -1200 places it at -900.
		var follow = Mathf.Clamp(stats.transform.position.x, -900, -400);
		position = stats.transform.position;
		position.x = follow;
		stats.transform.position = position;
	}

	public virtual void HideText()
	{
		stats.SetActive(false);
	}

	public virtual void Update()
	{
		if (statsBtn.stage == 1)
		{
			float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
			var position = stats.transform.position;
			position.x = x;
			stats.transform.position = position;
			var follow = Mathf.Clamp(stats.transform.position.x, -900, -400);
			position = stats.transform.position;
			position.x = follow;
			stats.transform.position = position;
			timeToGo = Database.Instance().player.nextRechargeTime - System.DateTime.Now;
			// Below max stamina the label shows minutes and zero-padded seconds until the next
			// recharge, so 4 minutes 7 seconds reads 4:07.
			if (Database.Instance().player.stamina < StaminaManager.Instance().maxStamina)
				textStats.text = "Count Down: " + string.Format("{0}:{1:D2}", timeToGo.Minutes, timeToGo.Seconds);
			else
				textStats.text = "Max Stamina";
		}
		else
		{
			HideText();
		}
	}
}
