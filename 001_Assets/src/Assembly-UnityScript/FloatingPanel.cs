/*
 * Floats a text label beside a target Transform for SHOW_INTERVAL seconds of unscaled time, sized
 * to fit its text. Show stores the target and offset, then positions the panel at once. Update
 * keeps it on the side of the target nearer the camera's x position. The panel deactivates itself
 * when time runs out or when the target is null or inactive.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FloatingPanel : MonoBehaviour
{
	public exSpriteBorder frame;

	public exSpriteFont text;

	public exSprite bg;

	private float toggle;

	private Vector3 offSet;

	private Transform trsfrm;

	private float SHOW_INTERVAL = 3f;

	private float BORDER_WIDTH = 5f;

	private float TEXT_MARGIN = 30f;

	private float BG_WIDTH = 128f;

	public FloatingPanel()
    {
        SHOW_INTERVAL = 3f;
        BORDER_WIDTH = 5f;
        TEXT_MARGIN = 30f;
        BG_WIDTH = 128f;
    }

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		UpdatePanel();
	}

	public virtual void Show(string _text, Transform _trsfrm, Vector3 _offSet)
	{
		text.text = _text;
		trsfrm = _trsfrm;
		offSet = _offSet;
		gameObject.SetActive(true);
		toggle = 0;
		UpdatePanel();
	}

	private void UpdatePanel()
	{
		if (gameObject.activeInHierarchy)
		{
			// Any failed condition drops into the else branch, which resets the timer and hides
			// the panel.
			if (!(toggle >= SHOW_INTERVAL) && trsfrm != null && trsfrm.gameObject.activeInHierarchy)
			{
				toggle += TimerController.realDeltaTime;
				// Dividing by lossyScale.x turns the rendered text width back into the panel's
				// unscaled units.
				Vector3 textSize = text.renderer.bounds.size / text.transform.lossyScale.x;
				// A target left of the camera centre gets the panel on its right, and vice versa,
				// shifted by half the text width plus margin and border.
				if (!(trsfrm.position.x >= CameraController.Instance().transform.position.x))
					transform.position = trsfrm.position + new Vector3(BORDER_WIDTH + TEXT_MARGIN + textSize.x / 2f, 0f, -5f) + offSet;
				else
					transform.position = trsfrm.position + new Vector3(0f - BORDER_WIDTH - TEXT_MARGIN - textSize.x / 2f, 0f, -5f) + offSet;
				// Caps the local z at -90, pulling any larger value down to exactly -90.
				if (!(transform.localPosition.z <= -90f))
				{
					Vector3 localPosition = transform.localPosition;
					localPosition.z = -90f;
					transform.localPosition = localPosition;
				}

				// With a text width of 100 the frame is 100 + (30 + 5) * 2 = 170 wide, and the
				// background scale is (100 + 60) / 128 = 1.25.
				frame.width = textSize.x + (TEXT_MARGIN + BORDER_WIDTH) * 2f;
				float x = (textSize.x + TEXT_MARGIN * 2) / BG_WIDTH;
				Vector2 scale = bg.scale;
				scale.x = x;
				bg.scale = scale;
			}
			else
			{
				toggle = 0;
				gameObject.SetActive(false);
			}
		}
	}
}
