/*
 * Plays a beam attack as a four-stage sprite animation. Reset activates the object and plays the
 * start clip. Update stretches the sprite out to length, then widens it to width. It then flickers
 * the width by up to widthRange for duration seconds while the camera shakes and the ship recoils.
 * Finally it narrows the beam to zero and deactivates. OnTriggerStay hurts whichever side flag
 * targets on every physics step of overlap.
 */
using UnityEngine;

[System.Serializable]
public class Positron : MonoBehaviour
{
	public int stage;
	
	public exSprite graphics;
	
	public float length = 180f;
	
	public float width = 16;
	
	public float widthRange = 2;
	
	public float toggle;
	
	public float duration = 3f;
	
	public CameraController cc;
	
	public float damage = 5;
	
	public exSpriteAnimation positronAnimation;
	
	public GameObject ship;
	
	public WeaponFlag flag;
	
	public InputManager im;
	

	public virtual void Awake()
	{
		graphics = this.GetComponent<exSprite>();
		cc = Camera.main.GetComponent<CameraController>();
		im = GameObject.Find("InputManager").GetComponent<InputManager>();
		
	}
	
	public virtual void Start()
	{
		graphics.scale = new Vector2(0, 1);
		// Hidden at start; only Reset shows it.
		gameObject.SetActive(false);
	}
	
	public virtual void Reset()
	{
		gameObject.SetActive(true);
		stage = 0;
		toggle = 0;
		graphics.scale = new Vector2(0, 1);
		
		positronAnimation.Play("PositronStart");
	}
	
	public virtual void OnTriggerStay(Collider other) 
	{
		if(flag == WeaponFlag.Enemy)
		{
			if(other.CompareTag("Player"))
			{
				PlayerController tempPlayer = PlayerController.Instance();
				// The player takes full damage on each physics step, without the time scaling used
				// against enemies.
				tempPlayer.Hurt(damage,HurtType.Beam);
			}
		}else if(flag == WeaponFlag.Player)
		{
			if(other.gameObject.CompareTag("Enemy"))
			{
				Enemy tempEnemy = other.gameObject.GetComponent<Enemy>();
				tempEnemy.Hurt(damage*Time.fixedDeltaTime*Time.timeScale,HurtType.Beam,WeaponType.None);
			}
		}
	}
	
	public virtual void Update()
	{
		if(stage == 0)
		{
			if(graphics.scale.x < length)
			{
				Vector2 scale = graphics.scale;
				scale.x += length*10*TimerController.deltaTime;
				graphics.scale = scale;
			}
			else
				stage = 1;
		}else if(stage == 1)
		{
			if(graphics.scale.y < width)
			{
				Vector2 scale = graphics.scale;
				scale.y += width*2*TimerController.deltaTime;
				graphics.scale = scale;
			}
			else
			{
				// The ship recoils along local x by duration times 50 over half the duration, in
				// opposite directions for each side; e.g. duration 3 moves it 150 units.
				if(flag == WeaponFlag.Player)
					iTween.MoveTo(ship,iTween.Hash("time",duration/2,"x",-duration*50,"islocal",true));
				else if(flag == WeaponFlag.Enemy)
				{
					iTween.MoveTo(ship,iTween.Hash("time",duration/2,"x",duration*50,"islocal",true));
					// An enemy beam also calls HitDown on the cat of every occupied equip slot.
					for (int i =0;i<im.equipSlots.Length;i++)
					{
						if (im.equipSlots[i].weaponObj != null)
							im.equipSlots[i].cat.HitDown();
					}
				}
				
				positronAnimation.Play("Positron");
				stage = 2;
				cc.ShakeCamera(5,duration);
			}
		}else if(stage == 2)
		{
			if(toggle < duration)
			{
				Vector2 scale = graphics.scale;
				scale.y = width+Random.Range(-widthRange,widthRange);
				graphics.scale = scale;
				toggle += TimerController.deltaTime;
			}else
			{
				iTween.MoveTo(ship,iTween.Hash("time",duration/2,"x",0,"islocal",true));
				positronAnimation.Play("PositronEnd");
				toggle = 0;
				stage = 3;
			}
			
		}else if(stage == 3)
		{
			if(graphics.scale.y > 0)
			{
				Vector2 scale = graphics.scale;
				scale.y -= width*TimerController.deltaTime;
				graphics.scale = scale;
			}else
				gameObject.SetActive(false);
		}
	}
}
