/*
 * Context binding LanguageSettingView for ContextManager navigation, with no extra data.
 */
using UnityEngine;
using Pelvavik;

public class LanguageSettingContext : BaseContext
{
    public LanguageSettingContext()
        : base(UIType.LanguageSettingView)
    {

    }
}
