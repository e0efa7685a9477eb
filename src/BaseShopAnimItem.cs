using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the shop rows. A row starts hidden at zero scale; the shop view calls StartEnterAnim to
/// grow it in and StartExitAnim to shrink it away, each after its own delay so the rows follow
/// one another. SetFrom keeps where the shop was opened from, for the purchase report.
/// </summary>
public class BaseShopAnimItem : MonoBehaviour
{
    const float ANIM_TIME = 0.2f;

    protected IAPFrom iAPFrom;

    protected virtual void Start()
    {
        transform.localScale = Vector3.zero;
    }

    public void SetFrom(IAPFrom iAPFrom)
    {
        this.iAPFrom = iAPFrom;
    }

    public void StartEnterAnim(float delay)
    {
        transform.DOScale(1, ANIM_TIME).SetDelay(delay);
    }

    public void StartExitAnim(float delay)
    {
        transform.DOScale(0, ANIM_TIME).SetDelay(delay);
    }
}
