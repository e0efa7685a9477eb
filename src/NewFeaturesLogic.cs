/*
 * Pushes the new-features dialog and marks it seen for the current app version. NeedShow returns
 * false, so only a direct Show call displays it.
 */
using UnityEngine;
using Pelvavik;

//展示功能新特性
public class NewFeaturesLogic : BaseMonoSingleton<NewFeaturesLogic>, IDiaplayDialog
{
    static readonly string PREFS_NEWFEATURES_KEY = "IS_SHOW_NEWFEATURES_";

    public bool NeedShow()
    {
        return false;
    }

    public bool Show()
    {
        ContextManager.Instance.Push(new NewFeaturesContext());
        HPrefs.SetValue<bool>(GetKey(), true);
        GameData.SetDelayDialogDisplay(true);

        return true;
    }

    private string GetKey()
    {
        // Appending Application.version gives each app version its own key.
        return PREFS_NEWFEATURES_KEY + Application.version;
    }
}
