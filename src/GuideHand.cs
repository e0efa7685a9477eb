/*
 * Drives a tutorial hand sprite with DOTween sequences: a tap, a press-and-drag along a path, or a
 * plain move along a path. Each builder stores its sequence in currentSequence with auto-kill off.
 * When the sequence completes, the hand is hidden and a coroutine waits one second, shows the hand
 * and restarts that same sequence, so the hint loops until StopGuideAnim kills it and stops the
 * coroutine. The Coroutine variants only wait a delay before building the sequence. Hiding and
 * showing change the sprite color, not the object's active state, so its coroutines keep running.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GuideHand : MonoBehaviour {
    public Sprite fingerNormal;
    public Sprite fingerClick;
    
    private Sequence currentSequence;
    private Coroutine currentCoroutine;
    public void ShowNormal()
    {
        GetComponent<SpriteRenderer>().sprite = fingerNormal;
    }

    public void ShowClick()
    {
        GetComponent<SpriteRenderer>().sprite = fingerClick;
    }

    #region Loop Anim

    private IEnumerator LoopAnimCoroutine(float delay = 1.0f)
    {
        yield return new WaitForSeconds(delay);
        ShowHand();
        if (currentSequence != null)
        {
            currentSequence.Restart(true, -1);
        }
    }
    
    /// <summary>
    /// Overwrites currentCoroutine, so StopGuideAnim can stop only the most recently started
    /// coroutine.
    /// </summary>
    private void StartLoopCoroutine()
    {
        currentCoroutine = StartCoroutine(LoopAnimCoroutine());
    }
    #endregion

    #region TapAnim

    /// <summary>
    /// 开启点击动画
    /// </summary>
    /// <param name="position"></param>
    /// <param name="duration"></param>
    public Sequence StartTapAnim(Vector3 position, float duration = 1.5f)
    {
        Sequence sequence = DOTween.Sequence();
        
        sequence.OnStart(() =>
        {
            ShowHand();
            transform.position = position;
            ShowNormal();
        });
        
        // The total duration is split into three equal steps. With the default 1.5 s, the hand
        // rests 0.5 s, switches to the click sprite, holds 0.5 s, returns to the normal sprite,
        // then waits 0.5 s before completing.
        duration /= 3;
        Tween tween = GuideHand.EmptyTweenAnim(duration);
        tween.OnComplete(() =>
        {
             ShowClick();
        });
        sequence.Append(tween);
        
        tween = GuideHand.EmptyTweenAnim(duration);
        tween.OnComplete(() =>
        {
            ShowNormal();
        });
        sequence.Append(tween);
        
        Tween empty = GuideHand.EmptyTweenAnim(duration);
        sequence.Append(empty);

        sequence.OnComplete(() =>
        {
            HideHand();
            StartLoopCoroutine();
        });
        // Auto-kill is off so the completed sequence can still be restarted by the loop coroutine;
        // it is killed only in StopGuideAnim.
        sequence.SetAutoKill(false);
        currentSequence = sequence;
        return sequence;
    }

    /// <summary>
    /// Tweens a throwaway value from 0 to 1 with an empty setter. It only takes up time inside a
    /// sequence and serves as a hook for OnComplete callbacks.
    /// </summary>
    public static Tweener EmptyTweenAnim(float duration)
    {
        var tweener = DOTween.To(() => 0, value => { }, 1, duration);
        return tweener;
    }

    public void StartTapAnimCoroutine(Vector3 position, float duration = 1.5f, float delay = 1.0f)
    {
        currentCoroutine = StartCoroutine(TapAnimCoroutine(position, duration, delay));
    }
    
    private IEnumerator TapAnimCoroutine(Vector3 position, float duration = 1.5f, float delay = 1.0f)
    {
        yield return new WaitForSeconds(delay);
        StartTapAnim(position, duration);
    }

    #endregion

    #region MoveAnim
    /// <summary>
    /// 开始播放动画，路径点，第一个点是起点
    /// </summary>
    public Sequence StartMoveAnim(Vector3[] path, float moveDuration = 0.5f)
    {
        Sequence sequence = DOTween.Sequence();
        
        sequence.OnStart(() =>
        {
            ShowHand();
            // path must hold at least one point; the first point is where the hand is placed
            // before DOPath moves it through the points.
            transform.position = path[0];
            ShowNormal();
        });
        
        // With a moveDuration of 0.5 s, the timeline is: 0.5 s wait, click sprite, 0.5 s hold, 0.5
        // s linear move, 0.5 s then normal sprite, 0.5 s pause. That is 2.5 s per loop plus the
        // one-second gap.
        float emptyTimer = 0.5f;
        
        Tween tweenBlink = EmptyTweenAnim(emptyTimer);
        sequence.Append(tweenBlink);
        tweenBlink.OnComplete(() =>
        {
            ShowClick();
        });
        
        tweenBlink = EmptyTweenAnim(emptyTimer);
        sequence.Append(tweenBlink);
        
        Tween move = transform.DOPath(path, moveDuration).SetEase(Ease.Linear);
        sequence.Append(move);
        
        tweenBlink = EmptyTweenAnim(emptyTimer);
        sequence.Append(tweenBlink);
        tweenBlink.OnComplete(() =>
        {
            ShowNormal();
        });

        Tween empty = EmptyTweenAnim(emptyTimer);
        sequence.Append(empty);
        
        sequence.OnComplete(() =>
        {
            HideHand();
            StartLoopCoroutine();
        });
        sequence.SetAutoKill(false);
        currentSequence = sequence;
        return sequence;
    }
    
    /// <summary>
    /// 开始播放动画，路径点，第一个点是起点
    /// </summary>
    public void StartMoveAnimCoroutine(Vector3[] path, float moveDuration = 0.5f, float delay = 1.0f)
    {
        currentCoroutine = StartCoroutine(MoveAnimCoroutine(path, moveDuration, delay));
    }

    private IEnumerator MoveAnimCoroutine(Vector3[] path, float moveDuration, float delay)
    {
        yield return new WaitForSeconds(delay);
        StartMoveAnim(path, moveDuration);
    }

    public void StartMoveOnlyAnimCoroutine(Vector3[] path, float moveDuration = 0.5f, float delay = 1.0f)
    {
        currentCoroutine = StartCoroutine(MoveOnlyAnimCoroutine(path, moveDuration, delay));
    }
    
    private IEnumerator MoveOnlyAnimCoroutine(Vector3[] path, float moveDuration, float delay)
    {
        yield return new WaitForSeconds(delay);
        StartOnlyMoveAnim(path, moveDuration);
    }
    
    /// <summary>
    /// Like StartMoveAnim but without the click: the sprite stays normal and there is no trailing
    /// pause, so one loop lasts 1 s plus moveDuration.
    /// </summary>
    public Sequence StartOnlyMoveAnim(Vector3[] path, float moveDuration = 0.5f)
    {
        Sequence sequence = DOTween.Sequence();
        
        sequence.OnStart(() =>
        {
            ShowHand();
            transform.position = path[0];
            ShowNormal();
        });
        
        float emptyTimer = 0.5f;
        
        Tween tweenBlink = EmptyTweenAnim(emptyTimer);
        sequence.Append(tweenBlink);
        tweenBlink.OnComplete(() =>
        {
            ShowNormal();
        });
        
        Tween move = transform.DOPath(path, moveDuration).SetEase(Ease.Linear);
        sequence.Append(move);
        
        tweenBlink = EmptyTweenAnim(emptyTimer);
        sequence.Append(tweenBlink);
        tweenBlink.OnComplete(() =>
        {
            ShowNormal();
        });

        sequence.OnComplete(() =>
        {
           
            HideHand();
            StartLoopCoroutine();
        });
        sequence.SetAutoKill(false);
        currentSequence = sequence;
        return sequence;
    }
    #endregion
    
    

    /// <summary>
    /// Kills the sequence and stops only the last stored coroutine; currentSequence still refers to
    /// the killed sequence afterwards.
    /// </summary>
    public void StopGuideAnim()
    {
        if (currentSequence != null)
        {
            currentSequence.Kill();
        }
        HideHand();
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);
    }

    public void HideHand()
    {
        this.gameObject.GetComponent<SpriteRenderer>().color = Color.clear;
    }
    
    public void ShowHand()
    {
        this.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
    }

    /// <summary>
    /// Between loops, while the coroutine waits, the completed sequence is not playing, so this
    /// returns false even though the hint is still looping.
    /// </summary>
    public bool IsAnimRunning()
    {
        return currentSequence != null && currentSequence.IsPlaying();
    }
}
