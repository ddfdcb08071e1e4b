/*
 * Connecting panel that animates a message with trailing dots and reveals its close button after
 * interval seconds of real time. If it is closed before the config helper's date-time check
 * finishes, it sets that helper's stop flag and clears its requesting flag.
 */
using UnityEngine;

[System.Serializable]
public class WaitingPanel : BasePanel
{
	public exSpriteFont msg;
	private float waitingCounter = 0;
	private float toggle = 0;
	public float interval = 10;

	public override void ShowMenu()
	{
		// Calling base ShowMenu only when the panel is inactive lets repeated calls just restart
		// the close-button timer.
		if (!gameObject.activeInHierarchy)
			base.ShowMenu();
		toggle = 0;
		backBtn.releaseFunc = HideMenu;
		backBtn.gameObject.SetActive(false);
	}

	public virtual void ShowCloseBtn()
	{
		backBtn.gameObject.SetActive(true);
	}

	public override void HideMenu()
	{
		base.HideMenu();
		if (!ConfigHelper.Instance().checkDateTimeDone)
		{
			ConfigHelper.Instance().requestStop = true;
			ConfigHelper.Instance().requestingDateTime = false;
			ConfigHelper.Instance().checkDateTimeDone = false;
		}
	}

	public override void Update()
	{
		if (toggle >= interval)
			ShowCloseBtn();
		else
			toggle += TimerController.realDeltaTime;
		// The counter grows by 3 per real second and wraps after 11, so the message cycles from 0
		// to 11 dots; a counter of 4.5 shows 4 dots.
		waitingCounter += 3 * TimerController.realDeltaTime;
		if (waitingCounter > 11)
			waitingCounter = 0;
		var dots = string.Empty;
		for (int t = 0; t < Mathf.Floor(waitingCounter); t++)
			dots += ".";
		msg.text = string.Format("{0}{1}", Language.Get("ConnectingTip", "Tip"), dots);
	}
}
