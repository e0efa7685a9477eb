// Stand-in for the ads SDK's clock helper: Util.GetCurrentTime() in Unix seconds, the unit of
// AdsManager.lastInterstitialShowTime.
using System;

public static class Util
{
    public static long GetCurrentTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
