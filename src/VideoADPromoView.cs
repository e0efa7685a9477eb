/*
 * Promotion popup that offers coins for watching a reward video. Its ad callbacks are subscribed
 * in OnAwake and removed in OnDestroy, so they last as long as the object, and the end of the exit
 * animation destroys it. A completed video arms a flag, and the close that follows grants the
 * reward when its source matches, then closes the popup.
 */
using System.Collections.Generic;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class VideoADPromoView : AnimateView
{
    public Text textCoin;

    bool shouldAddCoinByAD = false;
    VideoClickFrom videoFrom = VideoClickFrom.promotion_shopclose;

    protected override void OnAwake()
    {
        base.OnAwake();
        AdsManager.Instance.onRewardVideoComplete += OnRewardVideoComplete;
        AdsManager.Instance.onRewardVideoClose += OnRewardVideoClose;
    }

    void OnDestroy()
    {
        AdsManager.Instance.onRewardVideoComplete -= OnRewardVideoComplete;
        AdsManager.Instance.onRewardVideoClose -= OnRewardVideoClose;
    }

    void Start()
    {
        var videoCoinCount = MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoReward;
        // Wraps the reward amount in a rich-text colour tag before it is formatted into the
        // localised message.
        var colorCoin = string.Format("<color=#FFD437FF>{0}</color>", videoCoinCount);
        var watchVideoString = MultiUtils.GetString("str_Watchavideot1");
        textCoin.gameObject.GetOrAddComponent<MultiText>().SetFixedText("str_Watchavideot1", string.Format(watchVideoString, colorCoin));
    }

    public void Close()
    {
        Singleton<ContextManager>.Instance.Pop(UIType.VideoADPromoView, true);
    }

    public void WatchVideoAd()
    {
        if (AdsManager.Instance.isRewardVideoReady())
        {
            AdsManager.Instance.showRewardVideo(videoFrom.ToString());
            PbAnalytics.LogAppEvent(enFirebase.video_click, new Dictionary<string, object>
            {
                { "From", videoFrom },
                { "State", "ready" },
            });
        }
        else
        {
            Toast.showToast(MultiUtils.GetString("str_Videoisloadi"));
            PbAnalytics.LogAppEvent(enFirebase.video_click, new Dictionary<string, object>
            {
                { "From", videoFrom.ToString() },
                { "State", "not_ready" },
            });
        }
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Sets the flag for any source; the source is checked only when the video closes.
    /// </summary>
    void OnRewardVideoComplete(string from)
    {
        shouldAddCoinByAD = true;
    }

    /// <summary>
    /// Every close event while this object exists ends in Close(), whatever its source. With a
    /// videoReward of 50, a matching completed video updates the daily task and the video count,
    /// then adds 50 coins with an expRatio of 0.1.
    /// </summary>
    void OnRewardVideoClose(string from)
    {
        if (shouldAddCoinByAD)
        {
            shouldAddCoinByAD = false;
            if (string.Equals(from, videoFrom.ToString()))
            {
                TaskDataDailyVideo.update();
                GameData.DecreaseVideoADCount();

                float expRatio = 0.1f;
                int coinReward = MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoReward;
                GameData.GetPlayerData().AddCoin(coinReward, enCoinChangeType.video, true, expRatio);
            }
        }

        Close();
    }
}
