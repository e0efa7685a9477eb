using System;
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// A daily local notification: whether it is sent, its time of day (the date part is not used)
/// and its text in each language.
/// </summary>
[System.Serializable, ProtoContract]
public class pushSetting
{
    [ProtoMember(1)]
    public bool IsEnable;

    [ProtoMember(2)]
    public DateTime PushTime;

    [ProtoMember(3)]
    public Dictionary<string, string> texts = new Dictionary<string, string>();

    /// <summary>
    /// The text for a language, found by the language's name.
    /// </summary>
    public string GetPushText(enLanguage language)
    {
        return texts.GetValueOrDefault(language.ToString());
    }
}
