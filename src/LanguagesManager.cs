using System;
using UnityEngine;

/// <summary>
/// The player's language: the device language, mapped onto the languages the game has strings
/// for.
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
        LanguageType = Application.systemLanguage;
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
    /// The language setting's choice: loads its strings and raises OnLanguageChangedEvent.
    /// </summary>
    public void ChangeLanguage(SystemLanguage language)
    {
        enLanguage old = GetLanguageType();
        LanguageType = language;
        MultiUtils.Load(GetLanguageType());
        if (OnLanguageChangedEvent != null)
        {
            OnLanguageChangedEvent(old, GetLanguageType());
        }
    }
}
