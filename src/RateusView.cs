/*
 * Rate-us popup whose two buttons log the choice and pop the view. Close resets the single-session
 * play time in GamePlayTimeLogic, while rate calls its DoRateUs instead. The view is hidden only
 * after the exit animation ends.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class RateusView : AnimateView
{
    public RateusView()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        base.OnEnter(context);
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }

    public void OnBtnCloseClicked()
    {
        PbAnalytics.LogAppEvent(enFirebase.POPUP_rateus, "click", "close");
        MonoSingleton<GamePlayTimeLogic>.Instance.ResetSingleGamePlayTime();
        this.UIPopSelf(UIType.RateusView);
    }

    public void OnBtnRateusClicked()
    {
        PbAnalytics.LogAppEvent(enFirebase.POPUP_rateus, "click", "rate");
        MonoSingleton<GamePlayTimeLogic>.Instance.DoRateUs();
        this.UIPopSelf(UIType.RateusView);
    }
}
