/*
 * Decides whether to push the discount dialog and records each showing, in memory for the
 * online-time gap and in HPrefs for the one-day limit.
 */
using UnityEngine;
using Pelvavik;

public class DiscountLogic : BaseMonoSingleton<DiscountLogic>, IDiaplayDialog
{
    /// <summary>
    /// TodayOnlineTime at the last showing; it lives only in memory, so it starts at 0 each run.
    /// </summary>
    public int lastShowTime;

    public bool NeedShow()
    {
        // Every condition must hold, including at least 900 of today's online time, more than 900
        // since lastShowTime, and no showing within a day.
        return !GameData.IsRechargeUser && GameData.IsCoinTipUser && GameData.TodayOnlineTime >= 900 && GameData.TodayOnlineTime - lastShowTime > 900 && PelvavikSceneManager.IsGame() && !LevelManager.isGuideLevel() && !IsTodayShow();
    }

    //当天是否显示过
    private bool IsTodayShow()
    {
        if (!HPrefs.HasKey("PUZZLEBOX_LAST_DISCOUNTVIEW_SHOWTIME")) return false;
        System.DateTime mLastShowTime = HPrefs.GetValue<System.DateTime>("PUZZLEBOX_LAST_DISCOUNTVIEW_SHOWTIME", System.DateTime.Now.AddDays(-1));
        double days = System.DateTime.Now.GetToTatalDays(mLastShowTime);
        // The test is a span of under one day since the stored time, not a calendar-date match.
        if (days < 1) return true;
        return false;
    }

    public bool Show()
    {
        if (NeedShow())
        {
            ContextManager.Instance.Push(new DiscountContext());
            // Both marks are set only after a push, so a refused call leaves them unchanged.
            lastShowTime = GameData.TodayOnlineTime;
            HPrefs.SetValue<System.DateTime>("PUZZLEBOX_LAST_DISCOUNTVIEW_SHOWTIME", System.DateTime.Now);
            return true;
        }
        return false;
    }
}
