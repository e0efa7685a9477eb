/*
 * Draws a hint arrow between two world points as a body image that stretches and a head image that
 * fills, and loops a grow-then-shrink animation with DOTween. SetPositions must run before
 * StartAnimAndShow, because it stores the full and zero body sizes and the two end positions that
 * AnimIn and AnimOut read. AnimIn grows the body from the start point and then fills the head.
 * When its sequence completes, a coroutine waits ANIM_EMPTY_WAIT and calls AnimOut, which shrinks
 * the body toward the end point and in turn schedules AnimIn, so the loop runs until
 * StopAnimAndCoroutine kills the sequence and the coroutines.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class BaseHintArrow : MonoBehaviour {

    public Image head;
    public Image body;
    public RectTransform panelTransform;
    protected Sequence sequence;

    Vector2 bodySize = new Vector2();
    Vector2 bodySizeZero = new Vector2();
    Vector2 bodyStartPosition;
    Vector2 bodyEndPosition;
    float ANIM_EMPTY_WAIT = 1.0f;
    float ANIM_BODY_DURATION = 0.6f;
    float ANIM_HEAD_DURATION = 0.15f;
    float ANIM_OUT_DELAY_DURATION = 0.02f;
    float ANIM_IN_DELAY_DURATION = 0.04f;

    float scale = 1f;
    void Start() {
        CalculateSize();
    }

    void CalculateSize() {
        // The scale averages the width and height ratios to 1080x1920. For example, 1080x2340
        // gives wp 1 and hp 1.21875, so the scale is about 1.109.
        float wp = Screen.width / 1080f;
        float hp = Screen.height / 1920f;
        scale = Mathf.Lerp(wp, hp, 0.5f);
        panelTransform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// Steps back from endPosition by extra along the direction at degree. For example, degree 0
    /// and extra 10 move the point 10 units toward -x.
    /// </summary>
    Vector2 CalculateBodyPosition(Vector2 endPosition, float degree, float extra) {
        float radians = Mathf.PI / 180 * degree;
        float extraX = extra * Mathf.Cos(radians);
        float extraY = extra * Mathf.Sin(radians);
        Vector2 bodyEndPosition = new Vector2(endPosition.x - extraX, endPosition.y - extraY);
        return bodyEndPosition;
    }
    public void SetPositions(Vector3 startPosition, Vector3 endPosition) {
        float degree = GameUtils.CalculateDegree(startPosition, endPosition);
        head.transform.position = endPosition;
        head.transform.localEulerAngles = new Vector3(0, 0, degree);
        Vector2 startScreenPos = Camera.main.WorldToScreenPoint(startPosition);
        Vector2 stopScreenPos = Camera.main.WorldToScreenPoint(endPosition);

        // The distance is in screen pixels, while the body lives under the panel that was scaled
        // by scale. For example, 540 px at scale 1.2 gives a body width of 450.
        float distance = Vector2.Distance(startScreenPos, stopScreenPos);
        // Note: width is different values for different resolutions. so need compute the scale.
        distance = distance / scale;
        bodySize = new Vector2(distance, body.rectTransform.sizeDelta.y);
        body.rectTransform.sizeDelta = bodySize;
        // A pivot at the right edge and a zero size that keeps the body's height are the states
        // AnimOut starts from.
        body.rectTransform.pivot = new Vector2(1f, 0.5f);
        bodySizeZero = new Vector2(0, body.rectTransform.sizeDelta.y);
        bodyStartPosition = startPosition;
        bodyEndPosition = endPosition;
    }

    void AnimIn() {
        // With the pivot at the left edge and the position at the start point, growing sizeDelta
        // extends the body away from the start.
        body.rectTransform.sizeDelta = bodySizeZero;
        body.rectTransform.pivot = new Vector2(0, 0.5f);
        body.rectTransform.position = bodyStartPosition;

        sequence = DOTween.Sequence();
        sequence.Join(body.rectTransform.DOSizeDelta(bodySize, ANIM_BODY_DURATION).SetEase(Ease.InQuart));

        head.fillOrigin = (int)Image.OriginHorizontal.Left;
        head.fillAmount = 0f;
        // The head fill starts at 0.56 s and ends at 0.71 s, just after the body reaches full
        // length at 0.6 s.
        sequence.Join(head.DOFillAmount(1f, ANIM_HEAD_DURATION).SetEase(Ease.OutQuart).SetDelay(ANIM_BODY_DURATION - ANIM_IN_DELAY_DURATION));
        sequence.OnComplete(() => {
            StartCoroutine(AnimOutCoroutine(ANIM_EMPTY_WAIT));
        });
    }

    IEnumerator AnimOutCoroutine(float delay) {
        yield return new WaitForSeconds(delay);

        AnimOut();
    }

    void AnimOut() {
        body.rectTransform.sizeDelta = bodySize;
        // With the pivot on the right at the end point, shrinking collapses the body toward the
        // head.
        body.rectTransform.pivot = new Vector2(1f, 0.5f);
        body.rectTransform.position = bodyEndPosition;

        sequence = DOTween.Sequence();
        sequence.Join(body.rectTransform.DOSizeDelta(bodySizeZero, ANIM_BODY_DURATION).SetEase(Ease.InQuart));

        head.fillOrigin = (int)Image.OriginHorizontal.Right;
        head.fillAmount = 1;
        sequence.Join(head.DOFillAmount(0f, ANIM_HEAD_DURATION).SetEase(Ease.OutQuart).SetDelay(ANIM_BODY_DURATION - ANIM_OUT_DELAY_DURATION));

        sequence.OnComplete(() => {
            StartCoroutine(AnimInCoroutine(ANIM_EMPTY_WAIT));
        });
    }

    IEnumerator AnimInCoroutine(float delay) {
        yield return new WaitForSeconds(delay);

        AnimIn();
    }

    /// <summary>
    /// called when gameover
    /// </summary>
    public void StopAnimAndHide() {
        StopAnimAndCoroutine();
        HideAll();
    }

    protected void StopAnimAndCoroutine() {
        // StopAllCoroutines also cancels a pending wait, so the loop cannot restart after the
        // sequence has been killed.
        if (sequence != null && sequence.IsPlaying()) {
            sequence.Kill();
        }
        StopAllCoroutines();
    }

    /// <summary>
    /// called when new game
    /// </summary>
    public void StartAnimAndShow() {
        // Stopping first keeps a restart from running two loops at once.
        StopAnimAndHide();
        SetArrowEnable(true);
        AnimIn();
    }

    protected void SetArrowEnable(bool enable) {
        body.enabled = enable;
        head.enabled = enable;
    }

    /// <summary>
    /// This is virtual, so subclasses can hide extra parts along with the two images.
    /// </summary>
    protected virtual void HideAll() {
        SetArrowEnable(false);
    }
}
