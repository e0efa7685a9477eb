/*
 * Shows the level and server config versions, prefixed L- and D-, with a toggle bound to
 * LogUtil.isLogOn. The toggle is set from the flag on each entry and writes back when changed. The
 * view is deactivated only after its exit animation ends.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class TestInfoContext : BaseContext
{
    public TestInfoContext() : base(UIType.TestInfoView)
    {
    }
}

public class TestInfoView : AnimateView
{
    [SerializeField]
    Text levelVersion;
    [SerializeField]
    Text dataVersion;
    [SerializeField]
    Toggle log;
    private void InitUi()
    {
        levelVersion.text = "L-"+ConfigVersion.GetConfigVersion().GameConfigVersion;
        dataVersion.text = "D-" + ConfigVersion.GetConfigVersion().ServerConfigVersion;
        log.isOn = LogUtil.isLogOn;

    }

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        base.OnEnter(context);
        InitUi();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }

    public void onToggleChanged()
    {
        LogUtil.isLogOn = log.isOn;
    }
}
