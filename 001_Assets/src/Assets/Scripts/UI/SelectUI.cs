using System;
using UnityEngine;

// The frame around a cat slot: shown or hidden, an "empty" mark for an unused slot, and a highlight when selected.
[Serializable]
public class SelectUI : MonoBehaviour
{
	public GameObject frame;
	public GameObject empty;
	public GameObject selected;

	public virtual void Show()
	{
		frame.SetActive(true);
	}

	public virtual void Hide()
	{
		frame.SetActive(false);
	}

	public virtual void ShowEmpty()
	{
		empty.SetActive(true);
	}

	public virtual void HideEmpty()
	{
		empty.SetActive(false);
	}

	public virtual void Select()
	{
		selected.SetActive(true);
		iTween.PunchScale(selected, new Vector3(0.1f, 0.1f, 0), 0.3f);
	}

	public virtual void Unselect()
	{
		selected.SetActive(false);
	}
}
