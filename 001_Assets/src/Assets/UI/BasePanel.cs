using System;
using UnityEngine;

// The base of the pop-up panels shown over a menu: ShowMenu opens the panel with the dark cover behind it and puts its
// HideMenu on InputManager's back stack, so Escape or the back button close it.
[Serializable]
public class BasePanel : MonoBehaviour
{
	public CustomButton backBtn;
	public BGFade bgFade;
	protected AudioManager am;
	private bool shown;

	public virtual void Awake()
	{
		am = AudioManager.Instance();
	}

	public virtual void Start()
	{
		if (backBtn != null && backBtn.releaseFunc == null)
			backBtn.releaseFunc = (Action)HideMenu;
	}

	public virtual void Update()
	{
	}

	// a subclass that has its own Awake still finds the audio here
	public virtual void OnEnable()
	{
		if (am == null)
			am = AudioManager.Instance();
	}

	public virtual void ShowMenu()
	{
		gameObject.SetActive(true);
		if (!shown)
		{
			shown = true;
			if (bgFade != null)
				bgFade.FadeIn();
			InputManager.Instance().AddBackFunction((Action)HideMenu);
		}
		am.PlaySound(am.menuPush);
	}

	public virtual void HideMenu()
	{
		if (shown)
			am.PlaySound(am.menuPull);
		HideImmediately();
	}

	public virtual void HideImmediately()
	{
		Release();
		gameObject.SetActive(false);
	}

	// however the panel goes away, its cover and its back function go too
	public virtual void OnDisable()
	{
		Release();
	}

	void Release()
	{
		if (shown)
		{
			shown = false;
			if (bgFade != null)
				bgFade.FadeOut();
			InputManager.Instance().RemoveBackFunction((Action)HideMenu);
		}
	}

	// the panels that show changing contents (StaminaPanel, FishPanel) refresh them here
	public virtual void RefreshMenu()
	{
	}

	public virtual void ChangedLanguage(LanguageCode _code)
	{
		RefreshMenu();
	}
}
