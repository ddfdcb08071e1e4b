/*
 * Drives the options screen: button handlers, checkboxes that show the stored sound, music and
 * tutorial settings, credits shown while the panel is open, and a save-data reset. Start sets the
 * button handlers. Each ShowMenu call sets the checkbox handlers again, syncs the checkbox states
 * and creates the credits object, which HideMenu destroys. A reset goes through a yes/no message
 * that calls DeleteSaveData, then through an OK message whose callback hides the panel.
 * MenuCallback wraps these methods so MessageManager can call them.
 */
#pragma warning disable 109
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class OptionPanel : BasePanel
{
	/// <summary>
	/// Wraps a parameterless Action as the ICallable that MessageManager messages take; Call
	/// ignores its arguments and returns null.
	/// </summary>
	private sealed class MenuCallback : ICallable
	{
		private readonly Action action;

		public MenuCallback(Action action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action();
			return null;
		}
	}

	public CheckBox sfxBtn;

	public CheckBox bgmBtn;

	public CheckBox tutorialBtn;

	public CustomButton playTutorialBtn;

	public CustomButton languageBtn;

	public CustomButton facebookBtn;

	public CustomButton twitterBtn;

	public LanguageCode[] supportedLang;

	/// <summary>
	/// Position in supportedLang of the active language; UpdateLanguageText sets it and
	/// SwitchGameLanguage moves it forward.
	/// </summary>
	public int curLangIndex;

	public LanguagePanel languagePanel;

	public CustomButton resetBtn;

	public exSpriteFont tPublisher;

	/// <summary>
	/// Created on each ShowMenu and destroyed on HideMenu, so it is null while the panel is hidden.
	/// </summary>
	public GameObject creditsObj;

	public override void Start()
	{
		backBtn.releaseFunc = delegate()
		{
			HideMenu();
		};
		languageBtn.releaseFunc = delegate()
		{
			languagePanel.ShowMenu();
		};
		resetBtn.releaseFunc = delegate()
		{
			ShowDeleteSaveData();
		};
		playTutorialBtn.releaseFunc = delegate()
		{
			SlideToTutorial();
		};
		base.Start();
		facebookBtn.gameObject.SetActive(true);
		twitterBtn.gameObject.SetActive(true);
		languageBtn.gameObject.SetActive(true);
		facebookBtn.releaseFunc = delegate()
		{
			OpenFacebookPage();
		};
		twitterBtn.releaseFunc = delegate()
		{
			OpenTwitterPage();
		};
	}

	public virtual void ShowDeleteSaveData()
	{
		// DeleteSaveData is passed as this message's callback, and the next call sets the two
		// button captions to the "Reset Data" and "NO" texts.
		MessageManager.Instance().AddMessage(Language.Get("Message", "Menu"), Language.Get("ResetDataTip", "Tip"), new MenuCallback(DeleteSaveData));
		MessageManager.Instance().SetYNDisplay(Language.Get("Reset Data", "Menu"), Language.Get("NO", "Menu"));
	}

	public virtual void DeleteSaveData()
	{
		ProfileManager profileManager = ProfileManager.Instance();
		Database database = Database.Instance();
		WeaponManager weaponManager = WeaponManager.Instance();
		// Both ids are read before the data is wiped so they can be written back after
		// ResetGameData, which keeps the same ids across a reset.
		string deviceId = profileManager.GetGameData().deviceId;
		string playerObjId = profileManager.GetGameData().playerObjId;
		profileManager.DeleteFile(profileManager.dataFileName);
		PlayerPrefs.DeleteAll();
		profileManager.ResetGameData();
		weaponManager.Reset();
		profileManager.LoadOption();
		// The ids go back in after LoadOption and before database.Save, so the saved data holds
		// them.
		profileManager.GetGameData().deviceId = deviceId;
		profileManager.GetGameData().playerObjId = playerObjId;
		database.Save();
		database.UpdateCatsMood();
		MenuSystem.Instance().bagPanel.ResetAllBagItemInfos();
		Debug.Log("deviceId: " + profileManager.GetGameData().deviceId);
		Debug.Log("playerObjId: " + profileManager.GetGameData().playerObjId);
		MessageManager.Instance().AddOKMessage(Language.Get("Message", "Menu"), Language.Get("ResetDoneTip", "Tip"), new MenuCallback(GobackTitle));
	}

	public virtual void GobackTitle()
	{
		MenuSystem menuSystem = MenuSystem.Instance();
		HideMenu();
	}

	public virtual void OpenFacebookPage()
	{
		Application.OpenURL("fb://page/100000000000000");
	}

	public virtual void OpenTwitterPage()
	{
		Application.OpenURL("twitter://user?screen_name=example_studio");
	}

	public virtual void SwitchGameLanguage()
	{
		// Wraps around: with three languages and the index at 2, it becomes 3 and then goes back
		// to 0.
		curLangIndex++;
		if (curLangIndex >= supportedLang.Length)
		{
			curLangIndex = 0;
		}
		Language.SwitchLanguage(supportedLang[curLangIndex]);
		UpdateLanguageText();
	}

	/// <summary>
	/// Finds the current language in supportedLang; if it is not there the index keeps its old
	/// value, and if it appears twice the last match wins.
	/// </summary>
	public virtual void UpdateLanguageText()
	{
		for (int i = 0; i < supportedLang.Length; i++)
		{
			if (Language.CurrentLanguage() == supportedLang[i])
			{
				curLangIndex = i;
			}
		}
	}

	public virtual void PlayTutorial()
	{
		HideMenu();
		GameManager.Instance().TutorialStart();
	}

	public virtual void SlideToTutorial()
	{
		am.PlaySound(am.depart);
		// PlayTutorial is named as a string here, so renaming that method breaks this slide.
		CameraFade.Instance().SlideTo(this.gameObject, "PlayTutorial", 2f);
	}

	public virtual void TutorialOn()
	{
		// The flag is 1 for on and 0 for off; ShowMenu treats only 1 as on.
		Database.Instance().tutorials[(int)TutorialStage.Gameplay] = 1;
		Database.Instance().Save();
	}

	public virtual void TutorialOff()
	{
		Database.Instance().tutorials[(int)TutorialStage.Gameplay] = 0;
		Database.Instance().Save();
	}

	public virtual void BgmOn()
	{
		Database.Instance().BgmOn();
	}

	public virtual void BgmOff()
	{
		Database.Instance().BgmOff();
	}

	public virtual void SfxOn()
	{
		Database.Instance().SfxOn();
	}

	public virtual void SfxOff()
	{
		Database.Instance().SfxOff();
	}

	public virtual void DestroyCredits()
	{
		if (creditsObj != null)
		{
			// After the object is destroyed, unused assets are unloaded and garbage is collected
			// to free its memory; clearing the field makes a second HideMenu do nothing.
			UnityEngine.Object.Destroy(creditsObj);
			creditsObj = null;
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
	}

	public override void HideMenu()
	{
		base.HideMenu();
		DestroyCredits();
	}

	public override void ShowMenu()
	{
		base.ShowMenu();
		UpdateLanguageText();
		// These handlers are set again on each show and replace the earlier ones.
		sfxBtn.onFunc = delegate
		{
			SfxOn();
		};
		sfxBtn.offFunc = delegate
		{
			SfxOff();
		};
		bgmBtn.onFunc = delegate
		{
			BgmOn();
		};
		bgmBtn.offFunc = delegate
		{
			BgmOff();
		};
		tutorialBtn.onFunc = delegate
		{
			TutorialOn();
		};
		tutorialBtn.offFunc = delegate
		{
			TutorialOff();
		};
		// Loads the credits prefab and places it under the panel's first child, with unit scale
		// and zero local position.
		creditsObj = (GameObject)UnityEngine.Object.Instantiate((GameObject)Resources.Load("GamePlay/Credits", typeof(GameObject)));
		if (creditsObj != null)
		{
			creditsObj.transform.parent = this.transform.GetChild(0);
			creditsObj.transform.localScale = new Vector3(1f, 1f, 1f);
			creditsObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		// Any volume above zero shows the checkbox as on.
		if (AudioManager.Instance().bgmVol > 0)
		{
			bgmBtn.SetOn(true);
		}
		else
		{
			bgmBtn.SetOn(false);
		}
		if (AudioManager.Instance().fxVol > 0)
		{
			sfxBtn.SetOn(true);
		}
		else
		{
			sfxBtn.SetOn(false);
		}
		if (Database.Instance().tutorials[(int)TutorialStage.Gameplay] == 1)
		{
			tutorialBtn.SetOn(true);
		}
		else
		{
			tutorialBtn.SetOn(false);
		}
		resetBtn.gameObject.SetActive(true);
		if (tPublisher != null)
		{
			tPublisher.gameObject.SetActive(false);
		}
	}

	public virtual IEnumerator StartToCheckBindFacebookAccount()
	{
		Account account = Account.Instance();
		// Checks once per frame until Facebook login succeeds, then checks the binding under
		// "account2" one time and stops; it keeps running while no login happens.
		while (true)
		{
			if (account.IsFBLogin())
			{
				ProfileManager.Instance().CheckBindAccount(account.GetFBId(), "account2");
				yield break;
			}
			yield return null;
		}
	}
	public virtual void Main()
	{
	}
}
