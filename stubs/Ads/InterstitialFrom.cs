// Stand-in for the ads SDK: InterstitialFrom, the interstitial placements that showInterstitial takes.
/// <summary>
/// Where an interstitial ad is shown.
/// </summary>
public enum InterstitialFrom
{
    levelFinish,
}
