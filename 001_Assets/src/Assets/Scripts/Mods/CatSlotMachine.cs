using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The slot machine of CatSlotMenu: spins for the kind of slot (0 normal, 1 advance, 2 crazy), then lets the
/// slot panel show the first result that CatSlotMenu drew.
/// </summary>
[Serializable]
public class CatSlotMachine : MonoBehaviour
{
	public Animator anim;
	public string[] slotClips = new string[] { "SlotNormal", "SlotAdvance", "SlotCrazy" };
	public float slotTime = 2f;

	public virtual void SlotCat(int _kind)
	{
		if (anim != null)
			anim.Play(slotClips[_kind]);
		AudioManager am = AudioManager.Instance();
		am.PlaySound(am.menuPush);
		StartCoroutine(ShowResult());
	}

	IEnumerator ShowResult()
	{
		yield return new WaitForSeconds(slotTime);
		SlotPanel slotPanel = MenuSystem.Instance().catSlotMenu.slotPanel;
		if (slotPanel.showNewItemFunc != null)
			slotPanel.showNewItemFunc();
	}
}
