using System;
using UnityEngine;

// The main camera: it stands at a menu's camera target or at the game, follows the player's ship in the game,
// shakes, carries the stage (loaded as "GamePlay/Stage" + background) and its sky by background and time of day,
// and can cover the screen against touches (Block) while the ship departs.
[Serializable]
public class CameraController : MonoBehaviour
{
	[NonSerialized]
	private static CameraController instance;

	public Transform gamePosition;
	public GameObject blocker;
	public GameObject[] backgrounds = new GameObject[0];
	/// <summary>
	/// Indexed by (int)DayTime, so each DayTime value needs a colour here.
	/// </summary>
	public Color[] dayColors = { new Color(0.53f, 0.81f, 0.92f), new Color(0.98f, 0.6f, 0.4f), new Color(0.08f, 0.1f, 0.25f) };
	public GameObject stage;
	public bool following;

	private float shakeAmount;
	private float shakeTime;
	private Vector3 shakeOffset;
	private Color menuColor;

	public static CameraController Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(CameraController)) as CameraController;
		return instance;
	}

	public virtual void Awake()
	{
		// The menus' colour is kept here, and ResetLayers brings it back.
		if (camera != null)
			menuColor = camera.backgroundColor;
		RemoveBlock();
	}

	public virtual void MoveToMenu(Menu _menu)
	{
		following = false;
		StopShakeCamera();
		// Running tweens on the camera are stopped so they cannot move it off the menu spot.
		iTween.Stop(gameObject);
		Transform t = MenuTarget(_menu);
		// Only x and y move; the camera keeps its depth.
		if (t != null)
			transform.position = new Vector3(t.position.x, t.position.y, transform.position.z);
	}

	Transform MenuTarget(Menu _menu)
	{
		if (_menu == Menu.Game)
			return gamePosition;
		MenuSystem ms = MenuSystem.Instance();
		// Base goes to readyMenu, Title to titleMenu, StoryModeMenu to storyModeMenu, and any
		// other menu to catSlotMenu.
		GameMenu menu = _menu == Menu.Base ? ms.readyMenu : _menu == Menu.Title ? ms.titleMenu
			: _menu == Menu.StoryModeMenu ? (GameMenu)ms.storyModeMenu : ms.catSlotMenu;
		return menu != null ? menu.cameraTarget : null;
	}

	public virtual void FollowPlayer()
	{
		following = true;
	}

	public virtual void LateUpdate()
	{
		// Last frame's shake is taken out first, so offsets never add up.
		Vector3 p = transform.position - shakeOffset;
		if (following)
		{
			PlayerController player = PlayerController.Instance();
			// Only x follows the ship; y stays where it is.
			p.x = (player.cameraTarget != null ? player.cameraTarget : player.transform).position.x;
		}
		shakeOffset = Vector3.zero;
		if (shakeTime > 0)
		{
			shakeTime -= TimerController.deltaTime;
			// A new random offset each frame, within ±shakeAmount on x and y.
			shakeOffset = new Vector3(UnityEngine.Random.Range(-shakeAmount, shakeAmount), UnityEngine.Random.Range(-shakeAmount, shakeAmount), 0);
		}
		transform.position = p + shakeOffset;
	}

	public virtual void ShakeCamera(float _amount, float _duration)
	{
		shakeAmount = _amount;
		// The longer shake wins: 0.3 s left plus a 0.1 s request keeps 0.3 s. The amount always
		// becomes the latest one.
		shakeTime = Mathf.Max(shakeTime, _duration);
	}

	public virtual void StopShakeCamera()
	{
		shakeTime = 0;
		// The offset is removed at once, so the camera is not left displaced.
		transform.position -= shakeOffset;
		shakeOffset = Vector3.zero;
	}

	public virtual void Block()
	{
		blocker.SetActive(true);
	}

	public virtual void RemoveBlock()
	{
		blocker.SetActive(false);
	}

	// after a game: no following, no shaking, no cover
	public virtual void Reset()
	{
		following = false;
		StopShakeCamera();
		RemoveBlock();
	}

	public virtual void SetStage(int _background)
	{
		// The old stage goes first, so only one exists; a missing prefab leaves none.
		DestroyStage();
		GameObject prefab = Resources.Load("GamePlay/Stage" + _background, typeof(GameObject)) as GameObject;
		if (prefab != null)
			stage = (GameObject)Instantiate(prefab);
	}

	public virtual void DestroyStage()
	{
		if (stage != null)
			Destroy(stage);
		stage = null;
	}

	public virtual void SetBackground(int _background)
	{
		for (int i = 0; i < backgrounds.Length; i++)
			backgrounds[i].SetActive(i == _background);
	}

	public virtual void SetDayTime(DayTime _dayTime)
	{
		if (camera != null)
			camera.backgroundColor = dayColors[(int)_dayTime];
	}

	// the sky layers of the game go, the menus' colour comes back
	public virtual void ResetLayers()
	{
		for (int i = 0; i < backgrounds.Length; i++)
			backgrounds[i].SetActive(false);
		if (camera != null)
			camera.backgroundColor = menuColor;
	}
}
