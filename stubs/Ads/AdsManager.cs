// Stand-in for the ads SDK's manager: a rewarded video is always ready, and showing one completes
// it (onRewardVideoComplete, then onRewardVideoClose, on the next frame); interstitials and banners
// only log.
using System;
using System.Collections;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    private static AdsManager instance;

    public static AdsManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("AdsManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AdsManager>();
            }
            return instance;
        }
    }

    public event Action<string> onRewardVideoComplete;
    public event Action<string> onRewardVideoClose;

    /// <summary>Util.GetCurrentTime() of the last interstitial shown.</summary>
    public long lastInterstitialShowTime;

    public void loadInterstitial()
    {
        Debug.Log("[Ads] load interstitial");
    }

    public void showInterstitial(InterstitialFrom from)
    {
        lastInterstitialShowTime = Util.GetCurrentTime();
        Debug.Log("[Ads] show interstitial: " + from);
    }

    public void loadRewardVideo()
    {
        Debug.Log("[Ads] load reward video");
    }

    public bool isRewardVideoReady()
    {
        return true;
    }

    public void showRewardVideo(string from)
    {
        Debug.Log("[Ads] show reward video: " + from);
        StartCoroutine(PlayRewardVideo(from));
    }

    private IEnumerator PlayRewardVideo(string from)
    {
        yield return null;
        if (onRewardVideoComplete != null)
            onRewardVideoComplete(from);
        if (onRewardVideoClose != null)
            onRewardVideoClose(from);
    }

    public void showBanner()
    {
        Debug.Log("[Ads] show banner");
    }

    public void removeBanner()
    {
        Debug.Log("[Ads] remove banner");
    }
}
