using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The once-a-day offer of the discounted coin pack, bought through IAPManager like the shop's
/// packs.
/// </summary>
public class DiscountView : AnimateView
{
    [SerializeField]
    Text price;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        base.OnEnter(context);
        price.text = IAPConfig.GetLocalizedPrice(IAPConfig.ID_480_COIN_DISCOUNT);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }

    public void OnBtnBuyClicked()
    {
        IAPManager.instance.PurchaseButtonClick(IAPConfig.ID_480_COIN_DISCOUNT, IAPPage.Promotion, IAPFrom.gamepage);
    }

    public void OnBtnCloseClicked()
    {
        this.UIPopSelf(UIType.DiscountView);
    }
}
