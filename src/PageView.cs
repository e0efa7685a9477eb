using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pages over a horizontal ScrollRect whose content holds one child per page. pageTo jumps to a
/// page at once; smoothPageTo slides there and then raises OnPageChanged with the page.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class PageView : MonoBehaviour
{
    const float SMOOTH_TIME = 0.3f;

    public event Action<int> OnPageChanged;

    public void pageTo(int index)
    {
        GetComponent<ScrollRect>().horizontalNormalizedPosition = GetPagePosition(index);
    }

    public void smoothPageTo(int index)
    {
        ScrollRect scrollRect = GetComponent<ScrollRect>();
        DOTween.To(() => scrollRect.horizontalNormalizedPosition, x => scrollRect.horizontalNormalizedPosition = x, GetPagePosition(index), SMOOTH_TIME)
            .OnComplete(() =>
            {
                if (OnPageChanged != null)
                {
                    OnPageChanged(index);
                }
            });
    }

    /// <summary>
    /// The normalized position of a page: with 4 pages, page 1 is at 1/3.
    /// </summary>
    float GetPagePosition(int index)
    {
        int pageCount = GetComponent<ScrollRect>().content.childCount;
        return pageCount > 1 ? index / (float)(pageCount - 1) : 0f;
    }
}
