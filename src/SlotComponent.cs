using System;
using System.Collections;
using System.Collections.Generic;
using FancyScrollView;
using UnityEngine;

/// <summary>
/// One reel of the slot popup, over a SlotScrollView. InitUI fills the reel with the reward
/// list. AutoScroll sets the reel spinning towards idx; once BeginOver is called (by the reel
/// itself after SPIN_TIME when autoOver is set, else by the caller) it leaves the spin loop, runs
/// out on idx over OVER_TIME and then calls back with idx. The reel's own looping sound plays
/// from AutoScroll until SetUseAudio(false).
/// </summary>
public class SlotComponent : MonoBehaviour
{
    const float SPIN_TIME = 1.5f;
    const float OVER_TIME = 0.5f;

    [SerializeField]
    SlotScrollView scrollView;
    /// <summary>
    /// The controller that scrollView moves; BeginOver scrolls it to the won index.
    /// </summary>
    [SerializeField]
    ScrollPositionController scrollPositionController;
    [SerializeField]
    AudioSource audioSource;

    int targetIndex;
    Action<int> onEnd;

    public void InitUI(List<TimeRewardItem> rewards)
    {
        List<SlotScrollData> data = new List<SlotScrollData>();
        foreach (TimeRewardItem item in rewards)
        {
            data.Add(new SlotScrollData { RewardStr = item.rewardStr });
        }
        scrollView.UpdateData(data);
    }

    public void AutoScroll(int idx, Action<int> onEnd, bool autoOver)
    {
        targetIndex = idx;
        this.onEnd = onEnd;
        SetUseAudio(true);
        scrollView.BeginSpin(true);
        if (autoOver)
        {
            StartCoroutine(DelayOver());
        }
    }

    IEnumerator DelayOver()
    {
        yield return new WaitForSeconds(SPIN_TIME);
        BeginOver();
    }

    public void BeginOver()
    {
        StartCoroutine(Over());
    }

    IEnumerator Over()
    {
        scrollView.BeginSpin(false);
        scrollPositionController.ScrollTo(targetIndex, OVER_TIME);
        yield return new WaitForSeconds(OVER_TIME);
        onEnd(targetIndex);
    }

    public void SetUseAudio(bool useAudio)
    {
        if (useAudio && !AudioManager.IsMuted)
        {
            audioSource.Play();
        }
        else
        {
            audioSource.Stop();
        }
    }
}
