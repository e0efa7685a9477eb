using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Localized strings from the table Resources/language/&lt;language&gt;, a JSON object of key to
/// text. A language without a table uses the English one.
/// </summary>
public static class MultiUtils
{
    private static Dictionary<string, string> mStrings;

    public static void Load(enLanguage language)
    {
        TextAsset table = Resources.Load<TextAsset>("language/" + language);
        if (table == null)
        {
            table = Resources.Load<TextAsset>("language/" + enLanguage.en);
        }
        mStrings = JsonConvert.DeserializeObject<Dictionary<string, string>>(table.text);
    }

    /// <summary>
    /// The text of key in the player's language; empty when the table has no such key.
    /// </summary>
    public static string GetString(string key)
    {
        if (mStrings == null)
        {
            Load(LanguagesManager.Instance.GetLanguageType());
        }
        string text;
        return mStrings.TryGetValue(key, out text) ? text : string.Empty;
    }
}
