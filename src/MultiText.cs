using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the Text beside it from the string table.
/// </summary>
public class MultiText : MonoBehaviour
{
    public void SetKey(string key)
    {
        GetComponent<Text>().text = MultiUtils.GetString(key);
    }

    /// <summary>
    /// Shows text, already composed by the caller around the string of key.
    /// </summary>
    public void SetFixedText(string key, string text)
    {
        GetComponent<Text>().text = text;
    }

    /// <summary>
    /// Shows the string of key with args put into its {0}, {1}... places.
    /// </summary>
    public void SetFormatText(string key, params object[] args)
    {
        GetComponent<Text>().text = string.Format(MultiUtils.GetString(key), args);
    }
}
