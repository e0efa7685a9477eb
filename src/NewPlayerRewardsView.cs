/*
 * Runs the new-player daily reward dialog, where the player either claims today's reward or
 * watches a rewarded video, then sees a reward animation before the view pops. OnEnter casts the
 * context, builds the day items, hides the gold and single-sprite panels and subscribes to the ad
 * manager's video events, which OnExit removes. Both claim paths parse the string from
 * NewPlayerRewardLogic and shrink the main panel. They then play either a coin fly animation or a
 * single-sprite pop-up, and each ends in a mask fade that pops the view. The shared context's
 * watchVideo flag is set by the completion event and read by the close event to decide whether
 * anything is granted.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class NewPlayerRewardsView : AnimateView
{
    public GameObject panelNewPlayer;

    public GameObject panelGold;
    public GameObject panelOneSprite;
    public StatuImage oneSprite;
    public GameObject goldStartPos;
    public GameObject oneSpriteStartPos;
    public GameObject oneSpriteEndPos;
    public Text oneSpriteDes;
    public Image mask;
    public Image oneSpriteImage;

    public NewPlayerDayItem[] dayItems;
    public Sprite[] rewardSprites;

    /// <summary>
    /// Set in OnEnter; its watchVideo flag is written by OnVideoCompleted and read by
    /// OnVideoCloseed.
    /// </summary>
    private NewPlayerRewardsContext newPlayerRewardsContext;
    /// <summary>
    /// Coin balance taken when the view opens; doCoinAnim hands this value, not its oldCoin
    /// argument, to the fly animation as the starting count.
    /// </summary>
    private int oriGold;

    /// <summary>
    /// Tag passed to showRewardVideo; both ad callbacks compare their from argument with it, so
    /// events for videos opened by other screens are ignored.
    /// </summary>
    private string videoFrom = VideoClickFrom.sevenday_reward.ToString();

    public NewPlayerRewardsView()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);

        this.newPlayerRewardsContext = (NewPlayerRewardsContext) context;
        base.OnEnter(context);
        this.initView();

        // Handlers are added on every enter and removed in OnExit; the two must stay paired or a
        // reopened view would handle each ad event more than once.
        AdsManager.Instance.onRewardVideoComplete += OnVideoCompleted;
        AdsManager.Instance.onRewardVideoClose += OnVideoCloseed;

        // The reward sound starts 0.3 seconds after entering, through Invoke by method name, so
        // renaming playRewardRotateAudio breaks it silently.
        Invoke("playRewardRotateAudio", 0.3f);
    }

    public override void OnExit(BaseContext context)
    {
        AdsManager.Instance.onRewardVideoComplete -= OnVideoCompleted;
        AdsManager.Instance.onRewardVideoClose -= OnVideoCloseed;

        base.OnExit(context);
    }

    void playRewardRotateAudio()
    {
        AudioManager.PlayOneShot(eAudioId.dailyreward_getcoin);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        // Deactivation waits for the exit animation to finish so the animation stays visible.
        SetActive(false);
    }

    private void initView()
    {
        // Reset is needed because doPanelNewExitAnim scales this panel to zero and deactivates it;
        // without it a reopened dialog would stay hidden.
        this.panelNewPlayer.active = true;
        this.panelNewPlayer.transform.localScale = Vector3.one;
        
        for (var i = 0; i < this.dayItems.Length; i++)
        {
            // Each day item gets its zero-based index and the shared reward sprite table.
            this.dayItems[i].init(i, rewardSprites);
        }
        
        this.initGoldPanel();
        this.initOneSpritePanel();
    }

    private void initGoldPanel()
    {
        this.oriGold = GameData.GetPlayerData().Coin;
        this.panelGold.SetActive(false);
    }

    private void initOneSpritePanel()
    {
        this.panelOneSprite.SetActive(false);
    }

    private void doPanelNewExitAnim(GameObject panel, Action onFinish)
    {
        // Shrink time is 7 × 0.04 = 0.28 seconds, the same value the claim paths pass to
        // DoAddRewardByStr.
        var buleAnimTime = 0.04f;


        var seq = DOTween.Sequence();
        seq.Append(panel.transform.DOScale(new Vector3(0f, 0f, 0f), 7 * buleAnimTime));
        seq.OnComplete(() =>
        {
            // Deactivates panelNewPlayer whatever panel was passed, then runs onFinish, which must
            // not be null; callers with nothing to do pass an empty lambda.
            this.panelNewPlayer.SetActive(false);
            onFinish();
        });
    }

    private void doDialogExitAnim()
    {
        // Every reward path ends here: the mask fades to opaque in 0.1 seconds and only then is
        // the view popped.
        this.mask.DOFade(1f, 0.1f).OnComplete(() => this.UIPopSelf(UIType.NewPlayerRewardsView));
    }

    private void doCoinAnim(int oldCoin, int addCoin)
    {
        this.panelGold.SetActive(true);

        FlyPanelController.showFlyAnimWithGold(goldStartPos.transform.position, this.oriGold, addCoin,
            (FlyPanelController.CoinType coinType, float animTime) =>
            {
                // The dialog stays open until the fly controller reports the Last coin, so it
                // closes after the final coin lands.
                if (coinType == FlyPanelController.CoinType.Last)
                {
                    this.doDialogExitAnim();
                }
            });
    }

    /// <summary>
    /// Timeline: 0 to 0.25 s the image jumps in place and the description grows from zero; it holds
    /// until 2.25 s; 2.25 to 2.5 s both fade and move up to the end position.
    /// </summary>
    private void doOneSpriteAnim(Sprite sprite)
    {
        this.panelOneSprite.SetActive(true);

        var moveSpeed = 0.25f;
        var continueTime = 2.0f;
        var fadeOutTime = 0.25f;

        // Positions and colours are saved so OnComplete can restore them, because the panel is
        // reused on the next claim.
        var imageOldPos = this.oneSpriteImage.transform.position;
        var desOldPos = this.oneSpriteDes.transform.position;

        var imageOldColor = this.oneSpriteImage.color;
        var desOldColor = this.oneSpriteDes.color;


        var seq = DOTween.Sequence();
        seq.Append(this.oneSpriteImage.transform.DOJump(imageOldPos, 1f, 1, moveSpeed));
        seq.AppendInterval(continueTime);
        seq.Append(this.oneSpriteImage.DOFade(0f, fadeOutTime));
        seq.Insert(moveSpeed + continueTime,
            this.oneSpriteImage.transform.DOMoveY(this.oneSpriteEndPos.transform.position.y, fadeOutTime));

        seq.Insert(0f, this.oneSpriteDes.transform.DOScale(Vector3.one, moveSpeed));

        // Keeps the description's offset below the image; with the image at y 3 and the
        // description at y 1, it ends 2 units under the end position.
        var desMoveHeight = imageOldPos.y - desOldPos.y;
        seq.Insert(moveSpeed + continueTime,
            this.oneSpriteDes.transform.DOMoveY(this.oneSpriteEndPos.transform.position.y - desMoveHeight,
                fadeOutTime));
        seq.Insert(moveSpeed + continueTime, this.oneSpriteDes.DOFade(0f, fadeOutTime));

        // The sprite is assigned at sequence start and SetNativeSize resizes the image to it; the
        // zero scale lets the DOScale inserted at time 0 grow the description.
        seq.OnStart(() =>
        {
            this.oneSpriteImage.enabled = true;
            this.oneSpriteImage.sprite = sprite;
            this.oneSpriteImage.SetNativeSize();
            this.oneSpriteDes.transform.localScale = Vector3.zero;

            AudioManager.PlayOneShot(eAudioId.get_tool_reward);
        });

        seq.OnComplete(() =>
        {
            this.oneSpriteImage.transform.position = imageOldPos;
            this.oneSpriteDes.transform.position = desOldPos;

            this.oneSpriteImage.color = imageOldColor;
            this.oneSpriteDes.color = desOldColor;

            this.oneSpriteDes.transform.localScale = Vector3.zero;
            this.panelOneSprite.SetActive(false);
            this.doDialogExitAnim();
        });
    }


    /// <summary>
    /// The panel tween and the reward grant start together: doPanelNewExitAnim returns at once and
    /// DoAddRewardByStr runs immediately after it.
    /// </summary>
    public void OnBtnClamClicked()
    {
        #region LogCode
        var fireAction = (int) enFirebase.sevenday_reward_click;
        var dic = new Dictionary<string, object>();
        dic.Add("click", "claim");
        PbAnalytics.LogAppEvent((enFirebase) fireAction, dic);
        #endregion

        var rewardStr = NewPlayerRewardLogic.Instance.GetRewards();
        string type = String.Empty;
        int value = -1;
        if (rewardStr.SplitReward(out type, out value))
        {
            int origLevel = GameData.GetPlayerData().Level;
            // Read before the grant below changes the balance.
            var oldCoin = GameData.GetPlayerData().Coin;

            this.doPanelNewExitAnim(this.panelNewPlayer, (() =>
            {
                if (rewardStr.HasCoin())
                {
                    this.doCoinAnim(oldCoin, value);
                }
                else
                {
                    var sprite = this.oneSprite.GetSprite(rewardStr.GetRewardBigIco(false));
                    this.doOneSpriteAnim(sprite);
                }
            }));

            var anmTime = 0.04f;
            // The result and the per-reward callback are ignored; the final false argument is
            // where this path differs from the video path, which passes true.
            if (GameData.DoAddRewardByStr(rewardStr, enCoinChangeType.daily, enXpChangeType.daily, false,
                7 * anmTime, (r, t, v) => { }, false))
            {
            }

            // Records the claim time right after the grant.
            GameData.SetLastGetNewPlayerRewardsTime(DateTime.Now);
        }
        else
        {
            // When parsing fails, the panel shrink and mask fade start together, so the view pops
            // after 0.1 seconds without showing any reward.
            this.doPanelNewExitAnim(this.panelNewPlayer, () => { });
            this.doDialogExitAnim();
        }
    }

    public void OnBtnCoinClicked()
    {
        Pelvavik.Singleton<ContextManager>.Instance.Push(new ShopContext(IAPFrom.other));
    }

    public void OnBtnWatchVideoClicked()
    {
        // If no video is ready, only a toast is shown and nothing else changes.
        if (!AdsManager.Instance.isRewardVideoReady())
        {
            Toast.showToast(MultiUtils.GetString("str_Videoisloadi"));
            return;
        }

        // The panel shrinks before the mask is hidden and the video shown; OnVideoCloseed turns
        // the mask back on.
        this.doPanelNewExitAnim(this.panelNewPlayer, () =>
        {
            this.mask.gameObject.SetActive(false);
            AdsManager.Instance.showRewardVideo(videoFrom);
        });

        LogUtil.Log("NewPlayerRewardsView: OnBtnWatchVideoClicked ");

        #region LogCode
        var fireAction = (int) enFirebase.sevenday_reward_click;
        var dic = new Dictionary<string, object>();
        dic.Add("click", "double");
        PbAnalytics.LogAppEvent((enFirebase) fireAction, dic);

        var args = new Dictionary<string, object>();
        args.Add("From", VideoClickFrom.sevenday_reward.ToString());
        args.Add("State", "ready");
        PbAnalytics.LogAppEvent(enFirebase.video_click, args);
        #endregion
    }

    /// <summary>
    /// Grants only if OnVideoCompleted set watchVideo before this close event; if the video was
    /// closed early, the view pops with no reward.
    /// </summary>
    void OnVideoCloseed(string from)
    {
        LogUtil.Log("NewPlayerRewardsView: OnVideoCloseed " + from);
        if (this.videoFrom.Equals(from))
        {
            this.mask.gameObject.SetActive(true);
            if (!this.newPlayerRewardsContext.watchVideo)
            {
                this.UIPopSelf(UIType.NewPlayerRewardsView);
            }
            else
            {
                TaskDataDailyVideo.update();

                var rewardStr = NewPlayerRewardLogic.Instance.GetRewards();
                string type = String.Empty;
                int value = -1;
                if (rewardStr.SplitReward(out type, out value))
                {
                    var oldCoin = GameData.GetPlayerData().Coin;

                    this.doPanelNewExitAnim(this.panelNewPlayer, () =>
                    {
                        if (rewardStr.HasCoin())
                        {
                            // The coin animation shows twice the parsed value; the grant call
                            // below passes true where the claim path passes false.
                            this.doCoinAnim(oldCoin, value * 2);
                        }
                        else
                        {
                            var sprite = oneSprite.GetSprite(rewardStr.GetRewardBigIco(false));
                            this.doOneSpriteAnim(sprite);
                        }
                    });

                    var anmTime = 0.04f;
                    if (GameData.DoAddRewardByStr(rewardStr, enCoinChangeType.daily, enXpChangeType.daily, false,
                        7 * anmTime, (r, t, v) => { }, true))
                    {
                    }

                    GameData.SetLastGetNewPlayerRewardsTime(DateTime.Now);
                }
                else
                {
                    this.doPanelNewExitAnim(this.panelNewPlayer, () => { });
                    this.doDialogExitAnim();
                }
            }
        }
    }

    /// <summary>
    /// Only marks the context; the reward itself is granted when the close event arrives.
    /// </summary>
    void OnVideoCompleted(string from)
    {
        LogUtil.Log("NewPlayerRewardsView: OnVideoCompleted " + from);
        if (this.videoFrom.Equals(from))
        {
            newPlayerRewardsContext.watchVideo = true;
        }
    }
}
