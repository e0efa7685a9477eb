using System;
using UnityEngine;

/// <summary>
/// The player's language: the one chosen in the language setting, else the device language, mapped
/// onto the languages the game has strings for.
/// </summary>
public class LanguagesManager : MonoSingleton<LanguagesManager>
{
    /// <summary>
    /// Raised with the previous and the new language when the language changes.
    /// </summary>
    public event Action<enLanguage, enLanguage> OnLanguageChangedEvent;

    public SystemLanguage LanguageType { get; private set; }

    public void Initialize()
    {
        LanguageType = HPrefs.GetValue<SystemLanguage>("PUZZLEBOX_LANGUAGE", Application.systemLanguage);
        MultiUtils.Load(GetLanguageType());
    }

    /// <summary>
    /// Chinese device languages give zh; every other language gives en.
    /// </summary>
    public enLanguage GetLanguageType(SystemLanguage language)
    {
        return language.ToString().StartsWith("Chinese") ? enLanguage.zh : enLanguage.en;
    }

    public enLanguage GetLanguageType()
    {
        return GetLanguageType(LanguageType);
    }

    /// <summary>
    /// The language setting's choice: keeps it for the next start, loads its strings and raises
    /// OnLanguageChangedEvent.
    /// </summary>
    public void ChangeLanguage(SystemLanguage language)
    {
        enLanguage old = GetLanguageType();
        LanguageType = language;
        HPrefs.SetValue<SystemLanguage>("PUZZLEBOX_LANGUAGE", language);
        MultiUtils.Load(GetLanguageType());
        if (OnLanguageChangedEvent != null)
        {
            OnLanguageChangedEvent(old, GetLanguageType());
        }
    }
}
