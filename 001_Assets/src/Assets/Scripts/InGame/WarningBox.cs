/*
 * Plays an enemy warning: Show sounds a clip and starts a staged animation that Update advances
 * each frame. The box widens to 32, grows to height 40, shows the sprite whose index matches the
 * enemy type while the text blinks, then shrinks and hides; Reset jumps straight back to stage 0.
 */
using UnityEngine;

[System.Serializable]
public class WarningBox : MonoBehaviour
{
	// enemy image
	public exSprite[] enemyGraphics;
	public EnemyType enemyType;
	
	// UI
	public exSprite alertbox;
	public exSpriteFont alertText;
	
	// blink toggle
	public float toggle;
	public float interval = 5.0f;
	
	// show stage
	public int stage;	// 0: none, 1: width, 2: height, 3: graphics, 4:hide
	
	// alert text flash
	public float flashToggle;
	public float flashInterval;
	
	// Use this for initialization
	public virtual void Awake ()
	{
		HideAll();
		alertbox.renderer.enabled = false;
		alertText.renderer.enabled = false;
	}
	
	public virtual void Start ()
	{
	}
	
	public virtual void Show ( EnemyType _type )
	{
		enemyType = _type;
		
		AudioManager.Instance().PlaySFX(audio.clip);
		
		alertbox.renderer.enabled = true;
		// The box starts zero wide and half a unit tall, and stage 1 then widens it.
		alertbox.scale = new Vector2(0, alertbox.scale.y);
		alertbox.scale = new Vector2(alertbox.scale.x, 0.5f);
		stage = 1;
	}
	
	public virtual void HideAll ()
	{
		for (int i = 0; i < enemyGraphics.Length; ++i)
			enemyGraphics[i].gameObject.SetActive(false);
	}
	
	public virtual void Reset ()
	{
		HideAll();
		alertbox.scale = new Vector2(alertbox.scale.x, 0);
		alertText.renderer.enabled = false;
		alertbox.renderer.enabled = false;
		stage = 0;
	}
	
	public virtual void ShowGraphics ()
	{
		// Only the sprite at the enemy type's index is shown; a type beyond the array shows
		// nothing.
		for (int i = 0; i < enemyGraphics.Length; ++i)
			if (i == (int)enemyType)
				enemyGraphics[i].gameObject.SetActive(true);
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		if (stage == 1)
		{
			// width
			if (alertbox.scale.x < 32)
			{
				// Grows at 128 units per second, so from 0 the width passes 32 after about a
				// quarter second, possibly overshooting by one frame's step.
				alertbox.scale = new Vector2(alertbox.scale.x + 128 * TimerController.deltaTime, alertbox.scale.y);
			}
			else
				stage = 2;
		}
		else if (stage == 2)
		{
			if (alertbox.scale.y < 40)
			{
				alertbox.scale = new Vector2(alertbox.scale.x, alertbox.scale.y + 128 * TimerController.deltaTime);
			}
			else
			{
				stage = 3;
				ShowGraphics();
			}
		}
		else if (stage == 3)
		{
			// toggle text
			if (flashToggle < flashInterval)
				flashToggle += TimerController.deltaTime;
			else
			{
				flashToggle = 0;
				alertText.renderer.enabled = !alertText.renderer.enabled;
			}
			
			// flash
			if (toggle < interval)
				toggle += TimerController.deltaTime;
			else
			{
				// After interval seconds (5 by default) in stage 3, the graphics and text are
				// hidden and the box starts shrinking.
				toggle = 0;
				stage = 4;
				HideAll();
				alertText.renderer.enabled = false;
			}
		}
		else if (stage == 4)
		{
			// hide
			if (alertbox.scale.y > 0)
			{
				alertbox.scale = new Vector2(alertbox.scale.x, alertbox.scale.y - 128 * TimerController.deltaTime);
			}
			else
			{
				// hide
				alertbox.scale = new Vector2(alertbox.scale.x, 0);
				alertbox.renderer.enabled = false;
				stage = 0;
			}
		}
	}
}
