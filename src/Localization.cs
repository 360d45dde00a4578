using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The texts of the game in every language. They are read once from Resources/localization.tsv
/// next to the game: a header line "key", then one column a language named as in Language, then
/// one line a key. "\n" in a text is a line break. The chosen language is kept in PlayerPrefs.
/// </summary>
public class Localization
{
	const string FILE_NAME = "Resources/localization.tsv";
	const string PREFS_LANGUAGE = "language";

	static Localization _instance = null;
	static Dictionary<string, Dictionary<Language, string>> _texts = null;
	static bool _languageLoaded = false;
	static Language _currentLanguage = Language.English;

	/// <summary>
	/// Raised when the language changes; texts that show localized strings refresh on it.
	/// </summary>
	public event Action OnChangeLang;

	public static Localization Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Localization();
			}
			return _instance;
		}
	}

	public static Language currentLanguage
	{
		get
		{
			if (!_languageLoaded)
			{
				_languageLoaded = true;
				// A first start has no key stored and reads 0, English.
				_currentLanguage = (Language)PlayerPrefs.GetInt(PREFS_LANGUAGE);
				if (!Enum.IsDefined(typeof(Language), _currentLanguage) || _currentLanguage == Language.NULL)
				{
					_currentLanguage = Language.English;
				}
			}
			return _currentLanguage;
		}
		set
		{
			if (value == Language.NULL)
			{
				return;
			}
			_languageLoaded = true;
			_currentLanguage = value;
			PlayerPrefs.SetInt(PREFS_LANGUAGE, (int)value);
			PlayerPrefs.Save();
			if (Instance.OnChangeLang != null)
			{
				Instance.OnChangeLang();
			}
		}
	}

	/// <summary>
	/// The text of the key in the language (Language.NULL: the current one). A text missing in that
	/// language falls back to English; an unknown key is returned as it is.
	/// </summary>
	public static string GetText(string key, Language lang)
	{
		if (lang == Language.NULL)
		{
			lang = currentLanguage;
		}
		Dictionary<Language, string> texts;
		if (key == null || !GetTexts().TryGetValue(key, out texts))
		{
			Debug.LogWarning("Localization: no text for key " + key);
			return key == null ? string.Empty : key;
		}
		string text;
		if (texts.TryGetValue(lang, out text) && text.Length > 0)
		{
			return text;
		}
		if (texts.TryGetValue(Language.English, out text))
		{
			return text;
		}
		return key;
	}

	static Dictionary<string, Dictionary<Language, string>> GetTexts()
	{
		if (_texts == null)
		{
			_texts = Load(Path.Combine(AppContext.BaseDirectory, FILE_NAME));
		}
		return _texts;
	}

	static Dictionary<string, Dictionary<Language, string>> Load(string path)
	{
		Dictionary<string, Dictionary<Language, string>> result = new Dictionary<string, Dictionary<Language, string>>();
		if (!File.Exists(path))
		{
			Debug.LogError("Localization: file not found " + path);
			return result;
		}
		string[] lines = File.ReadAllLines(path);
		if (lines.Length == 0)
		{
			return result;
		}
		// The header names the language of each column; an unknown name leaves its column out.
		string[] header = lines[0].Split('\t');
		Language[] columns = new Language[header.Length];
		for (int c = 1; c < header.Length; c++)
		{
			Language lang;
			columns[c] = Enum.TryParse(header[c].Trim(), out lang) ? lang : Language.NULL;
		}
		for (int i = 1; i < lines.Length; i++)
		{
			string[] cells = lines[i].Split('\t');
			if (cells[0].Length == 0)
			{
				continue;
			}
			Dictionary<Language, string> texts = new Dictionary<Language, string>();
			for (int c = 1; c < cells.Length && c < columns.Length; c++)
			{
				if (columns[c] != Language.NULL)
				{
					texts[columns[c]] = cells[c].Replace("\\n", "\n");
				}
			}
			result[cells[0]] = texts;
		}
		return result;
	}
}
