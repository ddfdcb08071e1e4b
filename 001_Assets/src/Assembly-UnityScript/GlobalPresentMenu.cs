/*
 * Presents a single cat present through PresentManager. Awake wires the first claim button, and
 * both Start and ShowMenu reload present info; ShowMenu also queries the Google Play inventory.
 * Every frame, Update shows the time left while a present is available and swaps the claim button
 * for its claimed marker once the cat present is taken. Hiding the menu refreshes the ready menu's
 * present button and ship board, but only if that menu is active. AfterGetPresent closes the menu
 * once the cat present is recorded as received.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class GlobalPresentMenu : BasePanel
{
	public GameObject[] presents;

	public CustomButton[] presentButtons;

	public GameObject[] presentGotButtons;

	public exSpriteFont[] presentText;

	public exSpriteFont[] prices;

	public exSpriteFont presentTimeText;

	private int index;

	public GlobalPresentMenu()
	{
	}

	public override void Awake()
	{
		PresentManager presentManager = PresentManager.Instance();
		index = 0;

		// Only slot 0 is wired; the other present arrays are not touched anywhere in this class.
		presentButtons[0].releaseFunc = new CallableAction(delegate
		{
			presentManager.GetPresent(PresentType.Cat);
		});
	}

	public override void Start()
	{
		base.Start();
		Init();
		// The first price label is shown with empty text.
		prices[0].text = string.Empty;
		prices[0].gameObject.SetActive(true);
	}

	public override void ShowMenu()
	{
		PresentManager presentManager = PresentManager.Instance();
		base.ShowMenu();
		Init();
		ShopManager.Instance().GooglePlayQueryInventory();
	}

	public override void HideMenu()
	{
		MenuSystem menuSystem = MenuSystem.Instance();
		base.HideMenu();
		// The refresh is skipped while the ready menu is inactive.
		if (menuSystem.readyMenu.gameObject.activeInHierarchy)
		{
			menuSystem.readyMenu.UpdatePresentBtn();
			menuSystem.readyMenu.shipSelectBoard.RefreshShips();
		}
	}

	public override void Update()
	{
		PresentManager presentManager = PresentManager.Instance();
		TimeSpan presentTimeLeft = presentManager.GetPresentTimeLeft();
		if (presentManager.CheckPresent())
		{
			presentTimeText.gameObject.SetActive(true);
			// TimeSpan.Hours excludes whole days, so 1 day 2 hours left is shown as 2 hours.
			presentTimeText.text = string.Format(Language.Get("LimitIn", "Menu"), presentTimeLeft.Hours, presentTimeLeft.Minutes, presentTimeLeft.Seconds);
		}
		else
		{
			presentTimeText.gameObject.SetActive(false);
		}
		// The claim button and the claimed marker are always shown in opposite states.
		if (!presentManager.GetCatPresentGot())
		{
			presentButtons[0].gameObject.SetActive(true);
			presentGotButtons[0].gameObject.SetActive(false);
		}
		else
		{
			presentButtons[0].gameObject.SetActive(false);
			presentGotButtons[0].gameObject.SetActive(true);
		}
	}

	public virtual void RefreshMenu()
	{
	}

	public virtual void AfterGetPresent()
	{
		PresentManager presentManager = PresentManager.Instance();
		if (presentManager.GetPresentGot(PresentType.Cat))
		{
			HideMenu();
		}
	}

	private void Init()
	{
		PresentManager presentManager = PresentManager.Instance();
		presentManager.LoadPresentInfo();
	}
}
