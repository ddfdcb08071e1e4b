/*
 * Animates a spawned ice sprite in three stages. It grows uniformly from zero to scale 1 at speed
 * per second, holds for duration seconds, then shrinks at 0.3 times that speed. Once the scale
 * reaches zero, it destroys its object.
 */
using UnityEngine;

[System.Serializable]
public class IceSword : MonoBehaviour
{
	public exSprite exsprite;
	public float speed = 1;
	
	
	public float duration = 1;
	
	public int stage;
	
	public float toggle;
	
	public virtual void Awake()
	{
		Vector2 scale = exsprite.scale;
		scale.x = 0;
		scale.y = scale.x;
		exsprite.scale = scale;
	}
	
	public virtual void Update()
	{
		switch(stage)
		{
			case 0:
				if(exsprite.scale.x < 1)
				{
					Vector2 scale = exsprite.scale;
					scale.x += speed*TimerController.deltaTime;
					scale.y = scale.x;
					exsprite.scale = scale;
				}else
					stage = 1;
				break;
			case 1:
				if(toggle < duration)
					toggle += TimerController.deltaTime;
				else
					stage = 2;
				break;
			case 2:
				if(exsprite.scale.x > 0)
				{
					Vector2 scale = exsprite.scale;
					scale.x -= speed*TimerController.deltaTime*0.3f;
					scale.y = scale.x;
					exsprite.scale = scale;
				}else
					Destroy(this.gameObject);
				break;
		}
	}
}
