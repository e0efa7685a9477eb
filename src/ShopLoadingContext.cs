/*
 * Opens the shop loading overlay; it carries no data besides its view type.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class ShopLoadingContext : BaseContext
{

    public ShopLoadingContext() : base(UIType.ShopLoadingView)
    {
    }
}
