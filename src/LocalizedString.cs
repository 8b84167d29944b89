/*
 * An asset holding one text per language. Parse fills the translations from keys.
 * GetTranslatedItem returns the text for the language TranslationManager reports and falls back to
 * English when that language has no entry.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
[CreateAssetMenu]
public class LocalizedString : ScriptableObject
{
	public string keys;

	/// <summary>
	/// Array order is the column order that Parse uses for tab-separated input.
	/// </summary>
	public Translation[] translations = new Translation[10]
	{
		new Translation
		{
			language = SystemLanguage.English
		},
		new Translation
		{
			language = SystemLanguage.French
		},
		new Translation
		{
			language = SystemLanguage.ChineseTraditional
		},
		new Translation
		{
			language = SystemLanguage.ChineseSimplified
		},
		new Translation
		{
			language = SystemLanguage.German
		},
		new Translation
		{
			language = SystemLanguage.Italian
		},
		new Translation
		{
			language = SystemLanguage.Japanese
		},
		new Translation
		{
			language = SystemLanguage.Portuguese
		},
		new Translation
		{
			language = SystemLanguage.Russian
		},
		new Translation
		{
			language = SystemLanguage.Spanish
		}
	};

	public void Parse()
	{
		// Example: "Hello\tBonjour" sets English to "Hello" and French to "Bonjour", clears keys
		// and leaves the other eight entries as they were.
		if (keys.Contains("\t"))
		{
			string[] columns = keys.Split('\t');
			keys = string.Empty;
			int column = 0;
			foreach (Translation translation in translations)
			{
				translation.translation = columns[column];
				if (++column >= columns.Length)
				{
					break;
				}
			}
		}
		else
		{
			// Without a tab, every language gets the same text and keys is kept.
			foreach (Translation translation in translations)
			{
				translation.translation = keys;
			}
		}
	}

	public string GetTranslatedItem()
	{
		SystemLanguage language = TranslationManager.GetLanguage();
		if (HasTranslation(language))
		{
			return GetTranslation(language);
		}
		return GetTranslation(SystemLanguage.English);
	}

	/// <summary>
	/// Only checks that an entry exists, so an entry with empty text still counts and its empty
	/// text is returned.
	/// </summary>
	public bool HasTranslation(SystemLanguage language)
	{
		foreach (Translation translation in translations)
		{
			if (translation.language == language)
			{
				return true;
			}
		}
		return false;
	}

	public string GetTranslation(SystemLanguage language)
	{
		foreach (Translation translation in translations)
		{
			if (translation.language == language)
			{
				return translation.translation;
			}
		}
		// The warning quotes the English text to identify the word.
		Debug.LogWarning($"[Translation] A word '{GetTranslation(SystemLanguage.English)}' has no translation for language '{language}'.");
		return GetTranslation(SystemLanguage.English);
	}
}
