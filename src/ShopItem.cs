/*
 * Shop product tile. BindProduct fills the title, optional description, localized price and title
 * colour from an IAP item and keeps that item. A buy click passes the item's id to IAPManager, and
 * HasProduct compares ids against it, so the item must be bound first. EnableTagImage shows or
 * hides a corner tag with a localized label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : BaseShopAnimItem {
    public Image image;
    public Text title;
    public Text desc;
    public Text price;
    public Image imageTag;
    public Text txtTag;

    public Color titleColor;
    public Color titleHighlightColor;

    private IAPConfig.IAPItem iAPItem;
    
    public void OnBuyClick() {
        // Clicks before BindProduct has run do nothing.
        if (iAPItem != null) {
            IAPManager.instance.PurchaseButtonClick(iAPItem.id, IAPPage.Shop, iAPFrom);
        }
    }

    public void SetImageSprite(Sprite sprite) {
        this.image.sprite = sprite;
    }

    public void BindProduct(IAPConfig.IAPItem item) {
        iAPItem = item;
        title.text = item.GetTitle();
        // The description row is hidden when the item has no desc text.
        if (string.IsNullOrEmpty(item.desc)) {
            desc.gameObject.SetActive(false);
        } else {
            desc.gameObject.SetActive(true);
            desc.text = item.GetDesc();
        }
        price.text = IAPConfig.GetLocalizedPrice(item.id);
        // Highlighted products use the highlight title colour and others use the normal colour, so
        // rebinding always overwrites the previous colour.
        if (IAPConfig.ShouldHighlight(item.id)) {
            title.color = titleHighlightColor;
        } else {
            title.color = titleColor;
        }
    }

    public void EnableTagImage(Sprite sprite) {
        if (sprite != null) {
            imageTag.enabled = true;
            imageTag.sprite = sprite;

            // Only the hot and best sprites set a label key; any other sprite leaves the label's
            // current key in place.
            if (sprite.name == "shop_item_hot") {
                txtTag.transform.GetOrAddComponent<MultiText>().SetKey("str_Hot");
            } else if (sprite.name == "shop_item_best") {
                txtTag.transform.GetOrAddComponent<MultiText>().SetKey("str_Best");
            }
            txtTag.gameObject.SetActive(true);
        } else {
            // A null sprite hides both the tag image and its label.
            imageTag.enabled = false;
            txtTag.gameObject.SetActive(false);
        }
    }

    public bool HasProduct(string productId) {
        return string.Equals(productId, iAPItem.id);
    }

    public Vector3 GetProductImagePosition() {
        return this.image.transform.position;
    }
}
