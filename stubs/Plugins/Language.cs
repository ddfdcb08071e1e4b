// Stand-in for the localization plugin (M2H's Language / LanguageCode): string sheets are text assets
// Resources/Languages/<CODE>/<Sheet> with one "key<TAB>text" a line ("\n" in a text is a line break). A language without
// its own sheet reads the English one; a key that the sheet lacks comes back as the key. The chosen language is kept
// in PlayerPrefs, and switching sends ChangedLanguage(LanguageCode) to every active behaviour, as the plugin did.
using System.Collections.Generic;
using UnityEngine;

public enum LanguageCode { EN, CN, ZH, JA, KO, KR }

public static class Language
{
	const string PrefKey = "M2H_lastLanguage";
	static readonly Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>>();

	public static LanguageCode CurrentLanguage()
	{
		string saved = PlayerPrefs.GetString(PrefKey, "");
		return System.Enum.TryParse(saved, out LanguageCode code) ? code : LanguageCode.EN;
	}

	public static void SwitchLanguage(LanguageCode code)
	{
		PlayerPrefs.SetString(PrefKey, code.ToString());
		Engine.Broadcast("ChangedLanguage", code);
	}

	public static bool IsCharacterBasedLanguage()
	{
		LanguageCode c = CurrentLanguage();
		return c == LanguageCode.CN || c == LanguageCode.ZH || c == LanguageCode.JA || c == LanguageCode.KO || c == LanguageCode.KR;
	}

	public static string Get(string key, string sheetTitle)
	{
		if (key == null) return null;
		var sheet = Sheet(CurrentLanguage().ToString(), sheetTitle) ?? Sheet(LanguageCode.EN.ToString(), sheetTitle);
		return sheet != null && sheet.TryGetValue(key, out var text) ? text : key;
	}

	static Dictionary<string, string> Sheet(string language, string title)
	{
		string path = "Languages/" + language + "/" + title;
		if (sheets.TryGetValue(path, out var sheet)) return sheet;
		var asset = Resources.Load<TextAsset>(path);
		if (asset != null)
		{
			sheet = new Dictionary<string, string>();
			foreach (var line in asset.text.Split('\n'))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) sheet[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
		return sheets[path] = sheet;
	}
}
