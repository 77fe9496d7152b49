// Stand-in for the localisation plugin (Language, LanguageCode): key=value texts from Resources/Languages/<CODE>.txt.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public enum LanguageCode { EN, FR, DE, NL, ES, PT, IT, RU, ZH, ZH_TW, JA }

public class Language
{
	const string PrefsKey = "language";
	static readonly Dictionary<LanguageCode, Dictionary<string, string>> texts = new Dictionary<LanguageCode, Dictionary<string, string>>();

	public static string Get(string key)
	{
		string text;
		return Texts(CurrentLanguage()).TryGetValue(key, out text) ? text : key;
	}

	public static List<string> GetLanguages()
	{
		string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages");
		List<string> codes = new List<string>();
		foreach (LanguageCode code in Enum.GetValues(typeof(LanguageCode)))
			if (File.Exists(Path.Combine(folder, code + ".txt"))) codes.Add(code.ToString());
		return codes;
	}

	public static void SwitchLanguage(string langCode)
	{
		PlayerPrefs.SetString(PrefsKey, langCode);
	}

	public static LanguageCode CurrentLanguage()
	{
		LanguageCode code;
		return Enum.TryParse(PlayerPrefs.GetString(PrefsKey, "EN"), out code) ? code : LanguageCode.EN;
	}

	static Dictionary<string, string> Texts(LanguageCode code)
	{
		Dictionary<string, string> map;
		if (texts.TryGetValue(code, out map)) return map;
		map = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Languages/" + code);
		if (asset != null)
		{
			foreach (string line in asset.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) map[line.Substring(0, eq)] = line.Substring(eq + 1).TrimEnd('\r');
			}
		}
		texts[code] = map;
		return map;
	}
}
