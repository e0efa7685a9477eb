/*
 * Shop loading overlay controlled through the static Show and Hide, which push and pop its
 * context; entering and leaving only toggle its activity, with no animation.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class ShopLoadingView : BaseView
{

    public ShopLoadingView()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
    }

    public override void OnExit(BaseContext context)
    {
        SetActive(false);
    }

    // ---------------------------------------------------------------

    public static void Show()
    {
        Pelvavik.Singleton<ContextManager>.Instance.Push(new ShopLoadingContext());
    }

    public static void Hide()
    {
        Pelvavik.Singleton<ContextManager>.Instance.Pop(UIType.ShopLoadingView, true);
    }
}
