using System;
using System.Collections;
using UnityEngine;

// A bar that blinks a few times when it is flashed (the skill button when the skill is ready).
[Serializable]
public class FlashBar : MonoBehaviour
{
	public GameObject bar;
	public int times = 3;
	public float interval = 0.1f;

	public virtual void Flash()
	{
		StopAllCoroutines();
		StartCoroutine(Flashing());
	}

	public virtual IEnumerator Flashing()
	{
		for (int i = 0; i < times; i++)
		{
			bar.SetActive(true);
			yield return new WaitForSeconds(interval);
			bar.SetActive(false);
			yield return new WaitForSeconds(interval);
		}
	}
}
