/*
 * Shakes the hint button after the player has been idle for the server's hintGuideTime. Any
 * pointer press stops the shake and returns the animator to its still state; each release records
 * the time and restarts the idle wait. The animator calls ShakeAnimEnd after each shake, which
 * replays it once and then waits 8 s before the next pair. The hint-interactable event turns the
 * whole cycle on or off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelvavik;
public class HintAnimController : MonoBehaviour
{
    /// <summary>
    /// 抖动动画和静止动画的BoolId
    /// </summary>
    int ID_HINT_SHAKE = Animator.StringToHash("ShakeReady"),ID_HINT_STILL = Animator.StringToHash("HintStill");
  


    /// <summary>
    /// 动画
    /// </summary>
    public Animator hintAnimator;
    /// <summary>
    /// 上一次请求播放动画的Coroutine
    /// </summary>
    Coroutine coroutine;
    bool hintEnable;
    /// <summary>
    /// 已抖动次数
    /// </summary>
    int hintShakeAnimCount;
    float hintIntervalTime;
    float hintAnimIntervalTime = 15;
    /// <summary>
    /// Time of the last pointer release; GameView compares it with hintGuideTime to label hint use.
    /// </summary>
    public float HintIntervalTime
    {
        get
        {
            return hintIntervalTime;
        }

        private set
        {
            hintIntervalTime = value;
        }
    }


    void Update(){
        if (Input.GetMouseButtonDown(0))
        {
            StopHintAnim();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            HintIntervalTime = Time.realtimeSinceStartup;
            StartHintAnimCoroutine();
        }
    }


    /// <summary>
    /// 开启动画
    /// </summary>
    void OnEnable()
    {
        hintEnable = true;
        StartHintAnimCoroutine();
    }
    void Awake()
    {
        Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Set_GameHitButtonInteractable, OnSetGameHitButtonInteractable);
    }

    private void OnDestroy()
    {
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Set_GameHitButtonInteractable, OnSetGameHitButtonInteractable);
    }
    /// <summary>
    /// 提示动画协程,用于控制长时间未操作后的提示动画
    /// </summary>
    /// <param name="delay"></param>
    /// <returns></returns>
    IEnumerator HintAnimCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        // While disabled, the wait just restarts, so the coroutine keeps polling every
        // hintGuideTime until the hint is enabled again.
        if (!hintEnable)
        {
            StartHintAnimCoroutine();
            yield break;
        }
        PlayHintAnim();
    }
    void StartHintAnimCoroutine(){
        // Starts nothing on an inactive object, where StartCoroutine fails; any earlier wait is
        // stopped so only one is pending.
        if(gameObject.activeInHierarchy){
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
            coroutine = StartCoroutine(HintAnimCoroutine(MonoSingleton<ServerConfig>.GetInstance().ServerData.global.hintGuideTime));
        }

    }

    void PlayHintAnim()
    {
        hintAnimator.Play(ID_HINT_SHAKE);

    }
    void StopHintAnim(){
        // StopAllCoroutines also cancels the pending wait, and the count reset lets the next cycle
        // shake twice again.
        StopAllCoroutines();
        hintAnimator.Play(ID_HINT_STILL);
        hintShakeAnimCount = 0;
    }
    /// <summary>
    /// 设置是否提示按钮能被交互
    /// </summary>
    /// <param name="hUIEvent"></param>
    private void OnSetGameHitButtonInteractable(HUIEvent hUIEvent)
    {
        hintEnable = hUIEvent.m_eventParams.bool_param1;
        if (hintEnable)
        {
            StartHintAnimCoroutine();
        }
        else
        {
            StopHintAnim();
        }
    }
    /// <summary>
    /// 动画事件，提示动画播放结束时调用，重复播放动画或者延迟后重新抖动
    /// </summary>
    public void ShakeAnimEnd()
    {
        LogUtil.Log("ShakeAnimEnd");
        hintShakeAnimCount++;
        // Two shakes end a cycle: count 1 replays, count 2 stops and schedules the next shake
        // after 8 s instead of hintGuideTime.
        if (hintShakeAnimCount >= 2)
        {
            StopHintAnim();
            coroutine = StartCoroutine(HintAnimCoroutine(8));
        }
        else
        {
            PlayHintAnim();
        }
    }
}
