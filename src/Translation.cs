/*
 * A serializable pair of a language and its multiline text, used in LocalizedString arrays.
 */
using System;
using UnityEngine;

[Serializable]
public class Translation
{
	public SystemLanguage language;

	[Multiline]
	public string translation;
}
