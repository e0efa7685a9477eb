using Pelvavik;

/// <summary>
/// Offered after the game page's video: gives the level a hint without coins, through the same
/// event as the game page's hint button.
/// </summary>
public class FreeHintView : AnimateView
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

    public void OnBtnHintClicked()
    {
        this.UIPopSelf(UIType.FreeHintView);
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Hint);
    }
}
