using UnityEngine;

// The language list of the options: each button switches the game to its language.
[System.Serializable]
public class LanguagePanel : BasePanel
{
	public CustomButton[] langBtns;
	public LanguageCode[] langs;

	public override void Start()
	{
		base.Start();
		for (int i = 0; i < langBtns.Length; i++)
		{
			LanguageCode code = langs[i];
			langBtns[i].releaseFunc = (System.Action)delegate { SwitchTo(code); };
		}
	}

	public virtual void SwitchTo(LanguageCode _code)
	{
		Language.SwitchLanguage(_code);
		HideMenu();
	}
}
