/*
 * Shows an in-house promotion on the home screen at most once a day to users without the no-ads
 * purchase, while the server's inner-ads switch is on. Show starts a load if the promotion is not
 * loaded, and shows it and stamps the time only once it is.
 */
using UnityEngine;
using Pelvavik;

public class PromotionDialogLogic : BaseMonoSingleton<PromotionDialogLogic>, IDiaplayDialog
{
    public bool NeedShow()
    {
        //如果用户是付费用户，不展示这个弹窗
        return !GameData.HasBoughtNoAd() && ServerConfig.Instance.GetServerData().adsettings.IsInnerAdsSwitchOn() && PelvavikSceneManager.IsHome() && ContextManager.Instance.IsTargetContext(new HomeContext()) && !IsTodayShow();
    }

    public bool Show()
    {
        if (NeedShow())
        {
            if (!PromotionUtil.instance.IsLoaded())
            {
                // Returns true without stamping the time, so a later call that finds it loaded can
                // still show it.
                PromotionUtil.instance.load();
            }
            else
            {
                HPrefs.SetValue<System.DateTime>("PUZZLEBOX_LAST_PROMOTION_SHOWTIME", System.DateTime.Now);
                PromotionUtil.instance.Show();

            }
            return true;
        }
        return false;
    }

    //当天是否显示过
    private bool IsTodayShow()
    {
        // A missing key counts as not shown, so the first check passes.
        if (!HPrefs.HasKey("PUZZLEBOX_LAST_PROMOTION_SHOWTIME")) return false;
        System.DateTime mLastShowTime = HPrefs.GetValue<System.DateTime>("PUZZLEBOX_LAST_PROMOTION_SHOWTIME", System.DateTime.Now.AddDays(-1));
        double days = System.DateTime.Now.GetToTatalDays(mLastShowTime);
        // The test is a span of under one day since the stamp, not a calendar-date match.
        if (days < 1) return true;
        return false;
    }
}
