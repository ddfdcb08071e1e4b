/*
 * Shows a value as a horizontally scaled sprite bar. SetValue passes the fraction to UIValue and
 * sets the width to fraction times fullScale, clamped at zero. Health bars also change colour:
 * green from 0.75, yellow below 0.75 and red below 0.25. Show and Hide toggle the parent object.
 */
using UnityEngine;

[System.Serializable]
public class HPbar : UIValue
{
	public exSprite graphics;
	
	public float fullScale = 100;
	
	public bool isNotHP;
	
	public virtual void Reset()
	{
		graphics = this.GetComponent<exSprite>();
		// fullScale is the sprite's current width, so the bar should be full when this runs.
		fullScale = graphics.scale.x;
	}
	
	public virtual void SetFullScale(float _fullScale)
	{
		fullScale = _fullScale;
	}
	
	public virtual void Show()	
	{
		transform.parent.gameObject.SetActive(true);
	}
	
	public virtual void Hide()	
	{
		transform.parent.gameObject.SetActive(false);
	}
	
	public override void SetValue(float _percentage)
	{
		base.SetValue(_percentage);
        if (!isNotHP)
        {
            float size = _percentage * fullScale;
            graphics.scale = new Vector2(size, graphics.scale.y);
            if (graphics.scale.x < 0)
                graphics.scale = new Vector2(0, graphics.scale.y);
            if (_percentage >= 0.75f)
                graphics.color = Color.green;
            if (_percentage < 0.75f)
                graphics.color = Color.yellow;
            if (_percentage < 0.25f)
                graphics.color = Color.red;
        }else
        {
            float size = _percentage * fullScale;  
            graphics.scale = new Vector2(size, graphics.scale.y);
            if (graphics.scale.x < 0)
                graphics.scale = new Vector2(0, graphics.scale.y);
        }
	}
}
