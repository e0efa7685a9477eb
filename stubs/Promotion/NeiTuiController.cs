// Stand-in for the cross-promotion SDK's in-view ad (shown on the level settlement view): showAds
// and dismissAds only log.
using UnityEngine;

public class NeiTuiController
{
    public static readonly NeiTuiController instance = new NeiTuiController();

    public void showAds()
    {
        Debug.Log("[Promotion] show in-view ad");
    }

    public void dismissAds()
    {
        Debug.Log("[Promotion] dismiss in-view ad");
    }
}
