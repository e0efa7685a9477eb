/*
 * Runs the slot popup. On entry it resets the panels and gives the same reward list to s1, s2 and
 * s3. Pressing spin asks the server config for a reward index, and DelayEnd then starts AutoScroll
 * on the three in 0.1 s steps, with each finish callback starting the next. When s3 finishes,
 * OnSpinFinished grants rewards[idx], slides in the title, shrinks panelNewPlayer and plays either
 * the coin fly or the single-sprite animation. Both animations end in the same choice: offer one
 * more spin for a rewarded video, or fade the mask and pop the view. The ad events set
 * slotContext.secondTime on completion; on close they either pop the view or call OnEnter again
 * with that context for the extra spin, after which no further offer is made.
 */
using DG.Tweening;
using Pelvavik;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlotView : AnimateView
{
    [SerializeField]
    SlotComponent s1;
    [SerializeField]
    SlotComponent s2;
    [SerializeField]
    SlotComponent s3;
    [SerializeField]
    GameObject goLight;
    [SerializeField]
    Animator animatorBar;
    /// <summary>
    /// Reward entries from the context; OnSpinFinished indexes this list with the idx chosen in
    /// OnBtnSpinClicked.
    /// </summary>
    private List<TimeRewardItem> rewards;
    [SerializeField]
    ParticleSystem particleSystem;
    [SerializeField]
    Animator animatorTit;
    [SerializeField]
    Text txtRewardTit;
    [SerializeField]
    GameObject goGuide;
    [SerializeField]
    Image mask;
    

    [SerializeField]
    GameObject goldStartPos;
    [SerializeField]
    GameObject goldEndPos;
    [SerializeField]
    Text textGoldBar;

    [SerializeField]
    GameObject panelNewPlayer;

    [SerializeField]
    GameObject panelGold;
    [SerializeField]
    GameObject panelDouble;
    [SerializeField]
    GameObject panelOneSprite;
    
    [SerializeField]
    StatuImage oneSprite;
    [SerializeField]
    GameObject oneSpriteStartPos;
    [SerializeField]
    GameObject oneSpriteEndPos;

    int addCoin;
    SlotContext slotContext;
    
    /// <summary>
    /// Source tag passed to showRewardVideo and compared with the from argument of each ad event,
    /// so events for videos shown by other screens are ignored.
    /// </summary>
    string videoFrom = VideoClickFrom.slotmachine_pop.ToString();

    [SerializeField]
    Transform rewardTitStartPos;
    [SerializeField]
    Transform rewardTitEndPos;
    [SerializeField]
    GameObject rewardTitPanel;
    [SerializeField]
    Text oneSpriteDes;
    [SerializeField]
    Image oneSpriteImage;

    [SerializeField]
    Image knifeLight;

    [SerializeField]
    Animator btnSpinAnimator;
    [SerializeField]
    GoldInfoUI goldInfoUI;

    [SerializeField]
    Text txtDoubleSpin;

    /// <summary>
    /// Coin count captured at entry, before the reward is added; doCoinAnim passes it to the fly
    /// animation as the starting amount.
    /// </summary>
    int oriGold;

    /// <summary>
    /// Looping shine on knifeLight, kept so a later doDoublePanelAnim can kill it before starting a
    /// new one.
    /// </summary>
    Sequence newFeatureSequence;

    /// <summary>
    /// Handle of the running DelayEnd coroutine so Reset can stop it.
    /// </summary>
    Coroutine dCoroutine;

    /// <summary>
    /// Blocks OnBtnSpinClicked while set; DelayEnd sets it and Reset clears it.
    /// </summary>
    bool isSpainning = false;

    /// <summary>
    /// The object is deactivated only after the exit animation has ended.
    /// </summary>
    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }

    public override void OnEnter(BaseContext context)
    {
        // Cleared here because OnEnter also runs again for the extra spin after a watched video.
        isSpainning = false;

        // The mask is hidden while a video plays and is shown again here and in OnVideoCloseed.
        mask.gameObject.SetActive(true);
        slotContext = (SlotContext)context;
        SetActive(true);
        videoFrom = VideoClickFrom.slotmachine_pop.ToString();

        base.OnEnter(context);
        SlotContext conetxt = context as SlotContext;
        rewards = conetxt.rewards;

        InitUI(conetxt);

        // Subscribes only on the first entry. The re-entry from OnVideoCloseed has secondTime set,
        // so the handlers are not added twice, and the first ones stay until OnExit removes them.
        if (!slotContext.secondTime)
        {
            AdsManager.Instance.onRewardVideoComplete += OnVideoCompleted;
            AdsManager.Instance.onRewardVideoClose += OnVideoCloseed;
            // LastGotReward is stamped only on the first entry, not on the extra spin.
            GameData.LastGotReward = DateTime.Now;
        }

        // The guide shows only the first time the popup ever opens; after that the flag persists
        // in HPrefs as 1.
        if (HPrefs.GetValue("is_open_slot", 0) == 0)
        {
            goGuide.SetActive(true);
            HPrefs.SetValue("is_open_slot", 1);
        }
        else
        {
            goGuide.SetActive(false);
        }

        initGoldPanel();
        initDoublePanel();
        initOneSpritePanel();

        AudioManager.PlayOneShot(eAudioId.slotmachine_popup_01);

        // Spin button label: the localized str_Spin in yellow followed by +1.
        txtDoubleSpin.gameObject.GetOrAddComponent<MultiText>()
            .SetFixedText("str_Spin", string.Format("<color=#FFF000FF>{0}</color>{1}", MultiUtils.GetString("str_Spin"), "+1"));
    }

    public override void OnPause(BaseContext context)
    {
    }

    public override void OnResume(BaseContext context)
    {
    }

    public override void OnExit(BaseContext context)
    {
        // Removes the handlers added in OnEnter and stops any DelayEnd coroutine still running.
        AdsManager.Instance.onRewardVideoComplete -= OnVideoCompleted;
        AdsManager.Instance.onRewardVideoClose -= OnVideoCloseed;
        Reset();
        base.OnExit(context);
    }

    void InitUI(SlotContext context)
    {
        // Undoes what the previous spin left: panelNewPlayer shrunk and deactivated, the title panel
        // at its end position and goLight on.
        panelNewPlayer.SetActive(true);
        panelNewPlayer.transform.localScale = Vector3.one;
        rewardTitPanel.transform.position = rewardTitStartPos.position;
        // All three get the same list here and the same idx in DelayEnd.
        s1.InitUI(context.rewards);
        s2.InitUI(context.rewards);
        s3.InitUI(context.rewards);

        goLight.SetActive(false);
    }

    public void OnBtnSpinClicked()
    {
        if (isSpainning)
        {
            return;
        }
        btnSpinAnimator.Play("onSpin");
        goGuide.SetActive(false);
        // Stops a leftover DelayEnd before a new one starts.
        Reset();

        // Restarts the bar animation from its first frame.
        animatorBar.Play("bar", -1, 0);
        int idx = -1;
        // The server config picks the reward index; the same idx goes to all three AutoScroll
        // calls and to OnSpinFinished.
        ServerConfig.GetInstance().ServerData.timedReward.GetLuckReward(out idx);

        dCoroutine = StartCoroutine(DelayEnd(idx,2.0f, OnSpinFinished));
    }

    void Reset()
    {
        isSpainning = false;
        if(dCoroutine != null)
        {
            StopCoroutine(dCoroutine);
            dCoroutine = null;
        }
    }

    IEnumerator DelayEnd(int idx, float delay, Action<int> onSpinCallBack = null)
    {
        // Set here rather than in OnBtnSpinClicked because Reset, which clears it, runs just
        // before this coroutine starts.
        isSpainning = true;
        // s1 starts at once, s2 after 0.1 s and s3 after 0.2 s. Each finish callback plays the
        // ding and calls BeginOver on the next one, so they settle in order.
        s1.AutoScroll(idx, (index) =>
        {
            AudioManager.PlayOneShot(eAudioId.slot_machine_Ding);
            s2.BeginOver();
        }, true);
        yield return new WaitForSeconds(0.1f);
        s1.SetUseAudio(false);
        s2.AutoScroll(idx, (index) =>
        {
            AudioManager.PlayOneShot(eAudioId.slot_machine_Ding);
            s3.BeginOver();
        }, false);
        yield return new WaitForSeconds(0.1f);
        s2.SetUseAudio(false);
        s3.AutoScroll(idx, (index) =>
        {
            AudioManager.PlayOneShot(eAudioId.slot_machine_Ding);
            // onSpinCallBack is invoked without a null check, so a caller must pass one;
            // OnBtnSpinClicked passes OnSpinFinished.
            onSpinCallBack(idx);
            s3.SetUseAudio(false);
            // OnSpinFinished has just turned goLight on, so it stays lit for 2 seconds.
            StartCoroutine(DelayCall(2));

        }, false);
    }

    IEnumerator DelayCall(float time)
    {
        yield return new WaitForSeconds(time);
        goLight.SetActive(false);
    }

    void initGoldPanel()
    {
        oriGold = GameData.GetPlayerData().Coin;
        panelGold.SetActive(false);
    }

    void initDoublePanel()
    {
        oriGold = GameData.GetPlayerData().Coin;
        panelDouble.SetActive(false);
    }

    void initOneSpritePanel()
    {
        panelOneSprite.SetActive(false);
    }

  


    public void OnSpinFinished(int idx)
    {
        // idx must be a valid index into rewards.
        string rewardStr = rewards[idx].rewardStr;
        string tag;
        int num;
        // SplitReward yields the tag and the amount; if it fails, nothing is granted and the popup
        // just closes.
        if (rewardStr.SplitReward(out tag, out num))
        {
            int levelIndex = GameData.GetPlayerData().Level;
            int curCoin = GameData.GetPlayerData().Coin;

            txtRewardTit.text = rewardStr.GetRewardDesc();
            doRewardTitleAnim();
            // After a 2 s delay panelNewPlayer shrinks over 0.16 s. Then coins fly if the reward
            // has coins; otherwise the big icon is shown.
            doPanelNewExitAnim(panelNewPlayer, () =>
            {
                if (rewardStr.HasCoin())
                {
                    addCoin = num;
                    doCoinAnim(curCoin, num);
                }
                else
                {
                    doOneSpriteAnim(oneSprite.GetSprite(rewardStr.GetRewardBigIco()));
                }

            }, 2);

            

            float oneTime = 0.04f;
            // The delay argument is 2 + 7 × 0.04 = 2.28, past the 2.16 at which the panel exit
            // above ends. The reward is granted here whichever animation plays.
            GameData.DoAddRewardByStr(rewardStr, enCoinChangeType.chest, enXpChangeType.chest, true, 2 + 7 * oneTime, (r,t,v)=>
            {
                
            });
        }
        else
        {
            doPanelNewExitAnim(panelNewPlayer, () => { }, 2);
            doDialogExitAnim();
        }

        // goLight and the particles start at once, while the panel exit waits 2 s.
        goLight.SetActive(true);
        if (particleSystem)
        {
            particleSystem.Play();
        }
    }

    void doPanelNewExitAnim(GameObject panel, Action onFinish, float delay = 0)
    {
        var oneTime = 0.04f;
        // Scales to zero over 0.16 s after the delay. The completion deactivates panelNewPlayer
        // whatever panel is passed, then calls onFinish, which must not be null.
        var seq = DOTween.Sequence().AppendInterval(delay).Append(panel.transform.DOScale(new Vector3(0, 0, 0), oneTime * 4)).OnComplete(() =>
        {
            panelNewPlayer.SetActive(false);
            onFinish();
        });
    }

    void doDialogExitAnim()
    {
        // Fades the mask to full opacity over 0.1 s, then pops this view.
        mask.DOFade(1, 0.1f).OnComplete(() =>
        {
            LogUtil.Log("===========end");
            UIPopSelf(UIType.SlotView);
        });
        
    }

    void doRewardTitleAnim()
    {
        // Moves only the y position, over 0.3 s; InitUI puts the panel back at the start position
        // on each entry.
        var seq = DOTween.Sequence().Append(rewardTitPanel.transform.DOMoveY(rewardTitEndPos.position.y, 0.3f));
    }

    void doCoinAnim(int oldCoin, int addCoin)
    {
        panelGold.SetActive(true);
        // The callback receives a coin type: First starts the counter animation in goldInfoUI, and
        // Last decides what follows.
        FlyPanelController.showFlyAnimWithGold(goldStartPos.transform.position,  oriGold, addCoin, (coinType, animTime) => {
            if (coinType == FlyPanelController.CoinType.First)
            {
                goldInfoUI.showCoinReachAnim(animTime);
            }

            if(coinType == FlyPanelController.CoinType.Last)
            {
                // A missing video is logged with reason 1 when the network is reachable and 0 when
                // it is not.
                bool v = AdsManager.Instance.isRewardVideoReady();
                if (!v)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
		            param.Add("From", videoFrom.ToString());
                    param.Add("reason", Application.internetReachability != NetworkReachability.NotReachable ? "1" : "0");
                    PbAnalytics.LogAppEvent(enFirebase.ads_video_failed, param);
                }

                // The extra spin is offered only when a video is ready and this spin was not
                // itself earned by one.
                if (v && !slotContext.secondTime)
                {
                    doDoublePanelAnim();
                }
                else
                {
                    doDialogExitAnim();
                }
            }
        });
    }

    private void doOneSpriteAnim(Sprite sprite)
    {
        panelOneSprite.SetActive(true);
        // Timeline: from 0 to 0.25 s the image jumps in place while the text grows from zero; from
        // 2.25 to 2.5 s both fade out and rise to oneSpriteEndPos.
        var tweenerDuration = 0.25f;
        var delayTime = 2f;
        var animateDuration = 0.25f;

        Vector3 imageOldPos = oneSpriteImage.transform.position;
        // The text keeps its vertical gap from the image while rising: with the image at y 100,
        // the text at 60 and the end at 300, the text moves to 260.
        Vector3 desOldPos = oneSpriteDes.transform.position;
        Color imageOldColor = oneSpriteImage.color;
        Color desOldColor = oneSpriteDes.color;
        var seq = DOTween.Sequence()
            .Append(oneSpriteImage.transform.DOJump(imageOldPos, 1, 1, tweenerDuration))
            .AppendInterval(delayTime)
            .Append(oneSpriteImage.DOFade(0, animateDuration))
            .Insert(tweenerDuration + delayTime, oneSpriteImage.transform.DOMoveY(oneSpriteEndPos.transform.position.y, animateDuration))
            .Insert(0, oneSpriteDes.transform.DOScale(Vector3.one, tweenerDuration))
            .Insert(tweenerDuration + delayTime, oneSpriteDes.transform.DOMoveY(oneSpriteEndPos.transform.position.y - (imageOldPos.y - desOldPos.y), animateDuration))
            .Insert(tweenerDuration + delayTime, oneSpriteDes.DOFade(0, animateDuration))
            .OnStart(() =>
            {
                // The sprite and its native size are set when the sequence starts, and the text
                // starts at zero scale for its grow-in.
                oneSpriteImage.enabled = true;
                oneSpriteImage.sprite = sprite;
                oneSpriteImage.SetNativeSize();
                oneSpriteDes.transform.localScale = Vector3.zero;
                AudioManager.PlayOneShot(eAudioId.get_tool_reward);
            }).OnComplete(()=> {
                // Puts positions, colors and scale back so the next play starts from the same
                // layout.
                oneSpriteImage.transform.position = imageOldPos;
                oneSpriteDes.transform.position = desOldPos;
                oneSpriteImage.color = imageOldColor;
                oneSpriteDes.color = desOldColor;
                oneSpriteDes.transform.localScale = Vector3.zero;
                panelOneSprite.SetActive(false);
                // Same ending as the coin path in doCoinAnim.
                bool v = AdsManager.Instance.isRewardVideoReady();
                if (!v)
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("From", videoFrom.ToString());
                    param.Add("reason", Application.internetReachability != NetworkReachability.NotReachable ? "1" : "0");
                    PbAnalytics.LogAppEvent(enFirebase.ads_video_failed, param);
                }
                if (v && !slotContext.secondTime)
                {
                    doDoublePanelAnim();
                }
                else
                {
                    doDialogExitAnim();
                }

            });
    }

    void doDoublePanelAnim()
    {
        PbAnalytics.LogAppEvent(enFirebase.slotmachinePopup);
        // A loop from an earlier offer is killed and the shine put back at x -330, so loops do not
        // pile up.
        if (newFeatureSequence != null)
        {
            newFeatureSequence.Kill();
            knifeLight.transform.localPosition = new Vector3(-330, 0, 0);
        }
        
        panelDouble.SetActive(true);
        var seq = DOTween.Sequence();
        // Pops from zero to 1.2 over 0.1 s, then settles to 1 over 0.1 s.
        panelDouble.transform.localScale = Vector3.zero;
        seq.Append(panelDouble.transform.DOScale(new Vector3(1.2f,1.2f,1.2f), 0.1f))
            .Append(panelDouble.transform.DOScale(Vector3.one, 0.1f).OnComplete(()=>
                {
                    // Each loop cycle moves the shine from x -330 to 330 in 0.6 s, waits 1.2 s and
                    // restarts, 1.8 s in all, without end.
                    float oneTime = 0.12f;
                    newFeatureSequence = DOTween.Sequence();
                    newFeatureSequence.Append(knifeLight.transform.DOLocalMoveX(330, oneTime * 5).OnStart(() =>
                    {
                        knifeLight.transform.localPosition = new Vector3(-330, 0, 0);
                    }));
                    newFeatureSequence.AppendInterval(oneTime * 10);
                    newFeatureSequence.SetLoops(-1, LoopType.Restart);
                    newFeatureSequence.OnStart(() =>
                    {
                        knifeLight.enabled = true;

                    });
                    newFeatureSequence.OnComplete(() => {
                         knifeLight.enabled = false;
                    });
                    
                }))
            .OnComplete(()=> {
                // The sound plays after both scale steps, at 0.2 s.
                AudioManager.PlayOneShot(eAudioId.video_popup);
            });
    }

    public void OnBtnCoinClicked()
    {
        ContextManager.Instance.Push(new ShopContext(IAPFrom.other));
    }

    public void OnBtnWatchVideoClicked()
    {
        slotContext.watchBtnClicked = true;
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("From", videoFrom);
        param.Add("State", "ready");
        PbAnalytics.LogAppEvent(enFirebase.video_click, param);
        AdsManager.Instance.showRewardVideo(videoFrom);
        // The offer and the mask are hidden while the video plays; OnVideoCloseed shows the mask
        // again.
        panelDouble.SetActive(false);
        mask.gameObject.SetActive(false);
        LogUtil.Log("slotview: OnBtnWatchVideoClicked ");
    }

    public void OnBtnNoClicked()
    {
        // Shrinks panelDouble over 0.16 s while the mask fade and the pop run at the same time.
        doPanelNewExitAnim(panelDouble, () =>
        {
        });
        doDialogExitAnim();
    }

    void OnVideoCloseed(string from)
    {
        LogUtil.Log("slotview: OnVideoCloseed " + from);
        // Events from videos shown for other sources are ignored.
        if (videoFrom.Equals(from))
        {
            mask.gameObject.SetActive(true);
            // secondTime is true here only if OnVideoCompleted ran first; a video closed early
            // closes the popup instead.
            if (!slotContext.secondTime)
            {
                this.UIPopSelf(UIType.SlotView);
            }
            else
            {
                TaskDataDailyVideo.update();
                // Runs the entry steps again for the extra spin; secondTime keeps the offer from
                // appearing after it.
                this.OnEnter(slotContext);
            }
        }
    }

    void OnVideoCompleted(string from)
    {
        LogUtil.Log("slotview: OnVideoCompleted " + from);
        if (videoFrom.Equals(from))
        {
            // Marks the video as watched; OnVideoCloseed uses this to grant the extra spin.
            slotContext.secondTime = true;
        }
    }
}
