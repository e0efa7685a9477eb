using Pelvavik;

/// <summary>
/// The missions screen: its prefab holds the mission rows, which fill themselves in Start. The
/// view is destroyed on exit, so each opening makes new rows that show the missions as they stand.
/// </summary>
public class MissionView : BaseView
{
    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        Destroy(gameObject);
    }

    public void OnBtnCloseClicked()
    {
        this.UIPopSelf(UIType.MissionView);
    }
}
