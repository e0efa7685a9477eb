using Pelvavik;

/// <summary>
/// Asks a player who has played a while to rate the game. Rating stops the single-game play time;
/// later starts it again from zero, as RateusView's close does.
/// </summary>
public class HavingFunView : AnimateView
{
    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        base.OnEnter(context);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }

    public void OnBtnRateusClicked()
    {
        MonoSingleton<GamePlayTimeLogic>.Instance.DoRateUs();
        this.UIPopSelf(UIType.HavingFunView);
    }

    public void OnBtnLaterClicked()
    {
        MonoSingleton<GamePlayTimeLogic>.Instance.ResetSingleGamePlayTime();
        this.UIPopSelf(UIType.HavingFunView);
    }
}
