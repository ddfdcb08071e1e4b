using System;
using UnityEngine;

// The stamina taken at departure: shows "-1" and the stamina left for a moment.
[Serializable]
public class StaminaDisplay : MonoBehaviour
{
	public exSpriteFont tCost;
	public exSpriteFont tStamina;
	public float showTime = 1;

	public virtual void Display()
	{
		gameObject.SetActive(true);
		tCost.text = "-1";
		tStamina.text = Mathf.Max(Database.Instance().player.GetStamina() - 1, 0).ToString();
		iTween.PunchScale(tCost.gameObject, new Vector3(0.5f, 0.5f, 0), showTime);
		CancelInvoke("Hide");
		Invoke("Hide", showTime);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
}
