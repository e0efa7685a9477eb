/*
 * Rewarded-video button that shows today's remaining views and, while views remain, checks ad
 * readiness once a second. A click shows the ad through AdsManager and logs analytics. The reward
 * needs two events in order: completion sets a flag, and the close that follows grants the reward
 * if its source matches videoFrom. Otherwise the close only lowers the local count.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Blendoku;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;


[System.Serializable]
public class OnVideoCountChangeEvent:UnityEvent
{
    
}

public class VideoADButton : MonoBehaviour
{
    public static float DEFAULT_DELAY_TIME = 0.5f;

    public Sprite spriteOn;
    public Sprite spriteOff;
    public Sprite spriteNoReady;

    public Image imgVideoCount;

    public Text txtVideoCount;

    public Button videoButton;

    public VideoClickFrom videoFrom;

    

    /// <summary>
    /// Local copy of today's remaining views. It is read from GameData on enable and replaced with
    /// GameData's value after a reward is granted.
    /// </summary>
    private int videoADCount = 0;

    /// <summary>
    /// Set only by the completion event and consumed by the next close, so closing an ad without
    /// finishing it grants nothing.
    /// </summary>
    private bool shouldAddCoinByAD = false;

    public Text txtFreeHint;

   

    private StatuImage statuImage;


    /// <summary>
    /// Subscribed for the object's whole lifetime rather than while enabled, so a close that
    /// arrives while the button is hidden still updates it.
    /// </summary>
    void Awake()
    {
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
        videoButton.onClick.AddListener(OnWatchVideoClick);
    }

    void OnEnable()
    {
        // Read again every time the button is shown; the polling coroutine starts only when views
        // remain.
        var c = GameData.GetVideoADCountForToday();
        SetVideoCount(c);
        if (c > 0)
        {            
            StartCoroutine(CheckVideoADStatus());
        }
    }

    void SetVideoCount(int count)
    {
        videoADCount = count;
        // At zero or below, the count badge is hidden and the button shows its exhausted look.
        if (count <= 0)
        {
           HideVideoText();
            SetButtonEnable(false);
        }
        else
        {
            txtVideoCount.text = count.ToString();
        }
    }

    void HideVideoText()
    {
        txtVideoCount.enabled = false;
        imgVideoCount.enabled = false;
    }

    /// <summary>
    /// The sprite comes from videoADCount and ad readiness. On the game page it is spriteOn when
    /// the ad is ready, spriteNoReady when it is not, and spriteOff at zero. In the shop the button
    /// keeps spriteOn while the child "video" icon shows ready or stopped.
    /// </summary>
    void SetButtonEnable(bool enable)
    {
        var image = videoButton.gameObject.GetComponent<Image>();
        if (image == null) return;
        if (videoFrom == VideoClickFrom.gamepage)
        {
            if (videoADCount > 0)
            {
                image.sprite = AdsManager.Instance.isRewardVideoReady() ? spriteOn : spriteNoReady;
                  SetTxtFreeHint(true);
            }
            else
            {
                image.sprite = spriteOff;
                  SetTxtFreeHint(false);
            }
        }

        else if (videoFrom == VideoClickFrom.shop)
        {
            image.sprite = spriteOn;
            if (statuImage == null)
            {
                // The StatuImage on the child named "video" is looked up once and then cached.
                statuImage = transform.Find("video").GetComponent<StatuImage>();

            }

            if (statuImage)
            {
                if (videoADCount > 0)
                {
                    statuImage.SetSprite(AdsManager.Instance.isRewardVideoReady() ? "icon-shopvideo" : "icon-shopvideo-stop");
                }
                else
                {
                    image.sprite = spriteOff;
                }

            }
        }
        // The count badge is visible only when views remain and an ad is ready to play.
        imgVideoCount.gameObject.SetActive(videoADCount>0&&AdsManager.Instance.isRewardVideoReady());
    }

    /// <summary>
    /// Runs once a second until the count reaches zero, then hides the count and ends. Unity stops
    /// it when the object is disabled, and OnEnable starts it again.
    /// </summary>
    IEnumerator CheckVideoADStatus()
    {
        while (true)
        {
            if (videoADCount > 0)
            {
                SetButtonEnable(AdsManager.Instance.isRewardVideoReady());
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                HideVideoText();
                SetButtonEnable(false);
                yield break;
            }
        }
    }

    public void OnWatchVideoClick()
    {

        if (videoADCount <= 0)
        {
           
            // The message is filled in with the server's daily videoTimes setting.
            Toast.showToast(string.Format(MultiUtils.GetString("str_Youcouldwatc"), MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoTimes));
            return;
        }

        if (videoFrom == VideoClickFrom.shop)
        {
            ShopView.hasUserAction = true;
        }

     

        if (AdsManager.Instance.isRewardVideoReady())
        {
            // The button is switched before the ad shows. videoFrom's name is passed as the source
            // that the completion and close events report back.
            SetButtonEnable(false);
            AdsManager.Instance.showRewardVideo(videoFrom.ToString());

            if (VideoClickFrom.shop == videoFrom)
            {
                Dictionary<string, object> eventParams = new Dictionary<string, object>();
                eventParams.Add("From", VideoClickFrom.shop.ToString());
                eventParams.Add("State", "ready");
                PbAnalytics.LogAppEvent(enFirebase.video_click, eventParams);
            }
            else if (VideoClickFrom.gamepage==videoFrom)
            {
                Dictionary<string, object> eventParams = new Dictionary<string, object>();
                eventParams.Add("From", VideoClickFrom.gamepage.ToString());
                eventParams.Add("State", "ready");
                PbAnalytics.LogAppEvent(enFirebase.video_click, eventParams);
            }

        }
        else
        {

        
            Toast.showToast(MultiUtils.GetString("str_Videoisloadi"));

            Dictionary<string, object> failedParams = new Dictionary<string, object>();
            failedParams.Add("From", videoFrom.ToString());
            // The reason is "1" when the network is reachable and "0" otherwise.
            failedParams.Add("reason", (Application.internetReachability != NetworkReachability.NotReachable) ? "1" : "0");
            PbAnalytics.LogAppEvent(enFirebase.ads_video_failed, failedParams);

            if (VideoClickFrom.shop == videoFrom)
            {
                Dictionary<string, object> eventParams = new Dictionary<string, object>();
                eventParams.Add("From", VideoClickFrom.shop.ToString());
                eventParams.Add("State", "not_ready");
                PbAnalytics.LogAppEvent(enFirebase.video_click, eventParams);

            }
            else if (VideoClickFrom.gamepage == videoFrom)
            {
                Dictionary<string, object> eventParams = new Dictionary<string, object>();
                eventParams.Add("From", VideoClickFrom.gamepage.ToString());
                eventParams.Add("State", "not_ready");
                PbAnalytics.LogAppEvent(enFirebase.video_click, eventParams);

            }

        }


    }

    void OnRewardVideoComplete(string from)
    {
        shouldAddCoinByAD = true;
    }

    /// <summary>
    /// When the close comes from this button's own source, the daily video task is updated and the
    /// reward is granted. When it comes from another known source, only the displayed count drops,
    /// matching the decrement that the source's own button makes in GameData. Example: a shop
    /// button showing 3 shows 2 after a game-page ad is completed and closed.
    /// </summary>
    void OnRewardVideoClose(string from)
    {
        if (shouldAddCoinByAD)
        {
            shouldAddCoinByAD = false;
            if (string.Equals(from,videoFrom.ToString()))
            {             
                TaskDataDailyVideo.update();
                AddCoinByVideoAD(from);
            }
            else if(string.Equals(from,VideoClickFrom.gamepage.ToString())||string.Equals(from,VideoClickFrom.shop.ToString())||string.Equals(from,VideoClickFrom.promotion_shopclose.ToString()))
            {
                videoADCount--;
                SetVideoCount(videoADCount);
            }
        }
    }

    /// <summary>
    /// Lowers the stored daily count and shows the new value. The game page then gets a free hint
    /// context instead of coins; every other source adds videoReward coins after a delay, 0.5 s by
    /// default or the shop's IAP delay.
    /// </summary>
    void AddCoinByVideoAD(string from)
    {
        if (string.Equals(from, videoFrom.ToString()))
        {
            var c=GameData.DecreaseVideoADCount();
            SetVideoCount(c);

            float delayTime = DEFAULT_DELAY_TIME;
            if (videoFrom == VideoClickFrom.shop)
            {
                delayTime = IAPManager.GetCoinDelayTime(IAPPage.Shop);
            }




            int coinCount = MonoSingleton<ServerConfig>.Instance.ServerData.adsettings.videoReward;



            if (videoFrom == VideoClickFrom.gamepage)
            {

                Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Push(new FreeHintContext());
         
            }
            else
            {
                GameData.GetPlayerData().AddCoin(coinCount, enCoinChangeType.video, true, delayTime);
            }

            if (videoFrom == VideoClickFrom.shop)
            {
               
                // After a shop reward the shop is closed through a UI event.
                Pelvavik.Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Close_Shop);
            }
        }
    }

    void SetTxtFreeHint(bool enable)
    {
        if (txtFreeHint != null)
        {
            // When txtFreeHint is assigned, it must carry a NicerOutline; its outline colour
            // switches between two fixed hex values.
            txtFreeHint.GetComponent<UnityEngine.UI.Extensions.NicerOutline>().effectColor=ColorUtil.HexToColor(enable?"59afacff":"848484ff");
        }
    }
}
