using System;
using UnityEngine;

// The dark cover behind the open panels: shown while at least one panel asks for it.
[Serializable]
public class BGFade : MonoBehaviour
{
	public float alpha = 0.6f;
	private int users;

	public virtual void FadeIn()
	{
		users++;
		gameObject.SetActive(true);
		exSprite sprite = GetComponent(typeof(exSprite)) as exSprite;
		if (sprite != null)
			sprite.color = new Color(0, 0, 0, alpha);
	}

	public virtual void FadeOut()
	{
		users = Mathf.Max(users - 1, 0);
		if (users == 0)
			gameObject.SetActive(false);
	}
}
