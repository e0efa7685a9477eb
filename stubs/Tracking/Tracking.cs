// Stand-in for the install-tracking (attribution) SDK: init only logs.
using UnityEngine;

public class Tracking
{
    public static readonly Tracking Instance = new Tracking();

    public void init(string appKey, string channel)
    {
        Debug.Log("[Tracking] init " + appKey + " " + channel);
    }
}
