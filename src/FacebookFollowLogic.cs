/*
 * Offers the Facebook follow dialog once the player has more than 90 completed levels in the game
 * scene and a stored flag is still unset. Show sets that flag, which then blocks NeedShow.
 */
using UnityEngine;
using Pelvavik;

public class FacebookFollowLogic : BaseMonoSingleton<FacebookFollowLogic>, IDiaplayDialog
{
    public static string KEY_FACEBOOK_FOLLOW_SHOWN = "KEY_FACEBOOK_FOLLOW_SHOWN";

    public bool NeedShow()
    {
        int completelevel = GameData.GelAllCompletedLevels();
        bool hasShow = HPrefs.GetValue<bool>(KEY_FACEBOOK_FOLLOW_SHOWN);


        if (completelevel > 90 && !hasShow && PelvavikSceneManager.IsGame())
        {
            return true;
        }
        return false;
    }

    public bool Show()
    {
        // The flag is set before the push and without checking NeedShow, so a direct call always
        // pushes and returns true.
        HPrefs.SetValue<bool>(KEY_FACEBOOK_FOLLOW_SHOWN, true);

        ContextManager.Instance.Push(new FaceboolFollowContext());

        return true;
    }
}
