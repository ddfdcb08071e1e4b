using System;
using System.Collections;
using UnityEngine;

// Tints the sprites of its object with flashColor for a moment (the ship when it is hit).
[Serializable]
public class ColorFlash : MonoBehaviour
{
	public Color flashColor = Color.red;
	public float duration = 0.1f;
	private exSprite[] sprites;
	private Color[] colors;
	private bool flashing;

	public virtual void Awake()
	{
		// Inactive children are included too, so sprites that are turned on later also flash.
		sprites = GetComponentsInChildren<exSprite>(true);
		colors = new Color[sprites.Length];
	}

	public virtual void Flash()
	{
		// The flashing guard stops a second flash from saving the red tint as the colour to
		// restore. Unity cannot start a coroutine on an inactive object.
		if (!flashing && gameObject.activeInHierarchy)
			StartCoroutine(Flashing());
	}

	public virtual IEnumerator Flashing()
	{
		flashing = true;
		for (int i = 0; i < sprites.Length; i++)
		{
			colors[i] = sprites[i].color;
			sprites[i].color = flashColor;
		}
		yield return new WaitForSeconds(duration);
		for (int i = 0; i < sprites.Length; i++)
			sprites[i].color = colors[i];
		flashing = false;
	}

	// turned off during a flash (the ship dies, a pooled object): its colours come back, so it flashes again later
	public virtual void OnDisable()
	{
		if (!flashing) return;
		for (int i = 0; i < sprites.Length; i++)
			sprites[i].color = colors[i];
		flashing = false;
	}
}
