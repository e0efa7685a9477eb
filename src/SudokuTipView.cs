/*
 * Shows a two-page tip. Entry shows the first page with OK hidden, onContinue switches to the
 * second page and reveals OK, and OnClose pops the view and dispatches the game-skip and
 * newbie-guide-skip UI events.
 */
using Pelvavik;
using UnityEngine;

public class SudokuTipContext : BaseContext
{
    public SudokuTipContext() : base(UIType.SudokuTipView)
    {
    }
}

public class SudokuTipView : BaseView
{
    public GameObject tip1;
    public GameObject tip2;

    public GameObject okBtn;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        SetActive(true);
        tip1.SetActive(true);
        tip2.SetActive(false);
        okBtn.SetActive(false);
    }

    public void OnClose()
    {
        this.UIPopSelf(UIType.SudokuTipView);
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Skip);
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Skip_NewbieGuide);
    }

    public void onContinue()
    {
        tip1.SetActive(false);
        tip2.SetActive(true);
        okBtn.SetActive(true);
    }
}
