/*
 * Keeps the active language behind a static Instance. GetLanguage returns English when there is no
 * instance. Awake can replace the inspector language with the device language.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TranslationManager : MonoBehaviour
{
	public static TranslationManager Instance;

	[SerializeField]
	private SystemLanguage language;

	[SerializeField]
	private bool autoDetectLanguage;

	public static SystemLanguage GetLanguage()
	{
		if (Instance != null)
		{
			return Instance.language;
		}
		return SystemLanguage.English;
	}

	private void Awake()
	{
		Instance = this;
		if (autoDetectLanguage)
		{
			language = Application.systemLanguage;
		}
	}

	public void RefreshLanguage()
	{
		// FindObjectsOfTypeAll also returns inactive objects, so hidden texts are refreshed too.
		foreach (TranslationTextUI translationTextUI in Resources.FindObjectsOfTypeAll(typeof(TranslationTextUI)))
		{
			translationTextUI.Apply();
		}
	}
}
