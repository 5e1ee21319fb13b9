using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Holds the current language and the string table (I18n/strings.tsv, shipped inside the game's
/// assembly): a key row per line, one column per locale. Lookups fall back to English, then to the key.
/// </summary>
public class I18nManager
{
	private const string TABLE_RESOURCE = "I18n/strings.tsv";
	private const string ENGLISH_LOCALE = "en";
	private const string PREFS_LANGUAGE = "I18nLanguage";
	private const string PREFS_LOCALE = "I18nLocale";

	private static I18nManager m_Instance;
	public static I18nManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new I18nManager();
			}
			return m_Instance;
		}
	}

	/// <summary> Raised when the language changed, so that texts translate themselves again. </summary>
	public static event Action ReloadStrings;

	public static void ReloadStringsEvent()
	{
		if (ReloadStrings != null)
		{
			ReloadStrings();
		}
	}

	/// <summary> The current language; never null. </summary>
	public static I18nLanguage StaticLanguage
	{
		get { return Instance.m_Language; }
	}

	private I18nLanguage m_Language;

	/// <summary> Locale -> key -> text. Empty cells are left out, except in English. </summary>
	private Dictionary<string, Dictionary<string, string>> m_Table;

	/// <summary> Locale -> language name, from the table's "#language" row. </summary>
	private Dictionary<string, string> m_LanguageNames;

	private I18nManager()
	{
		LoadTable();

		if (PlayerPrefs.HasKey(PREFS_LOCALE))
		{
			m_Language = new I18nLanguage(PlayerPrefs.GetString(PREFS_LANGUAGE), PlayerPrefs.GetString(PREFS_LOCALE));
			return;
		}

		string deviceLanguage = Application.systemLanguage.ToString();
		foreach (KeyValuePair<string, string> pair in m_LanguageNames)
		{
			if (pair.Value == deviceLanguage)
			{
				m_Language = new I18nLanguage(pair.Value, pair.Key);
				return;
			}
		}
		m_Language = new I18nLanguage(m_LanguageNames[ENGLISH_LOCALE], ENGLISH_LOCALE);
	}

	private void LoadTable()
	{
		m_Table = new Dictionary<string, Dictionary<string, string>>();
		m_LanguageNames = new Dictionary<string, string>();

		Stream stream = typeof(I18nManager).Assembly.GetManifestResourceStream(TABLE_RESOURCE);
		if (stream == null)
		{
			throw new InvalidOperationException("The string table " + TABLE_RESOURCE + " is not embedded (EmbeddedResource in Assembly-CSharp.csproj).");
		}
		using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8))
		{
			string[] locales = reader.ReadLine().Split('\t');
			for (int i = 1; i < locales.Length; i++)
			{
				m_Table[locales[i]] = new Dictionary<string, string>();
			}

			string line;
			while ((line = reader.ReadLine()) != null)
			{
				string[] cells = line.Split('\t');
				for (int i = 1; i < cells.Length && i < locales.Length; i++)
				{
					if (cells[0] == "#language")
					{
						m_LanguageNames[locales[i]] = cells[i];
					}
					else if (cells[i] != string.Empty || locales[i] == ENGLISH_LOCALE)
					{
						m_Table[locales[i]][cells[0]] = cells[i];
					}
				}
			}
		}
	}

	public void SetLanguage(I18nLanguage a_Language)
	{
		m_Language = a_Language;
		PlayerPrefs.SetString(PREFS_LANGUAGE, a_Language.m_Language);
		PlayerPrefs.SetString(PREFS_LOCALE, a_Language.m_Locale);
		PlayerPrefs.Save();
	}

	/// <summary> Makes sure the table is loaded; a forced reload reads it again. A null language means the current one. </summary>
	public static void LoadKeysAndTagsForLanguage(I18nLanguage a_Language, bool a_ForceReload, bool a_AllTags)
	{
		if (a_ForceReload)
		{
			Instance.LoadTable();
		}
		if (a_Language != null && !Instance.m_Table.ContainsKey(a_Language.m_Locale))
		{
			Debug.LogWarning("No strings for the language [" + a_Language + "], English is used.");
		}
	}

	public static string GetTranslatedString(string a_Key)
	{
		if (string.IsNullOrEmpty(a_Key))
		{
			return string.Empty;
		}

		string text;
		Dictionary<string, string> strings;
		if (Instance.m_Table.TryGetValue(StaticLanguage.m_Locale, out strings) && strings.TryGetValue(a_Key, out text))
		{
			return text;
		}
		if (Instance.m_Table[ENGLISH_LOCALE].TryGetValue(a_Key, out text))
		{
			return text;
		}
		return a_Key;
	}

	public static string GetTranslatedString(string a_Key, TextCase a_Case)
	{
		string text = GetTranslatedString(a_Key);
		switch (a_Case)
		{
			case TextCase.LowerCase:
				return text.ToLowerInvariant();
			case TextCase.UpperCase:
				return text.ToUpperInvariant();
			case TextCase.CamelCase:
				string[] words = text.Split(' ');
				for (int i = 0; i < words.Length; i++)
				{
					if (words[i].Length > 0)
					{
						words[i] = char.ToUpperInvariant(words[i][0]) + words[i].Substring(1);
					}
				}
				return string.Join(" ", words);
		}
		return text;
	}

	public static I18nTag GetI18nTag(string a_Key)
	{
		if (a_Key == null)
		{
			return null;
		}
		return new I18nTag(a_Key);
	}

	public static string GetTranslatedString(I18nTag a_Tag)
	{
		if (a_Tag == null)
		{
			return string.Empty;
		}
		return GetTranslatedString(a_Tag.m_Tag);
	}
}
