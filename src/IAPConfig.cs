/*
 * Builds a static catalog of in-app products once, in the static constructor. shopItemList is the
 * regular store, shopADItemList holds the bundles that include ad removal, and itemList is their
 * union plus two discount offers, used for lookup by id. The predicates classify product ids for
 * display. GetTitle and GetDesc swap the known English phrases for localized strings. Prices come
 * from localizePriceDict, which InitLocalizedPrice fills from store metadata, or else from a
 * dollar string built from the hard-coded price.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class IAPConfig
{
    public const string ID_240_COIN = "240_coins_1_99";
    public const string ID_240_COIN_DISCOUNT = "240_coins_0_99_discount";

    public const string ID_REMOVE_AD = "remove_ads_1_99";
    public const string ID_660_COIN = "660_coins_4_99";
    public const string ID_660_COIN_NO_AD = "660_coins_no_ads_4_99";

    public const string ID_1440_COIN = "1440_coins_9_99";
    public const string ID_1440_COIN_NO_AD = "1440_coins_no_ads_9_99";

    public const string ID_3120_COIN = "3120_coins_19_99";
    public const string ID_3120_COIN_NO_AD = "3120_coins_no_ads_19_99";

    public const string ID_480_COIN_DISCOUNT = "480_coins_1_99_discount";
    public static List<IAPItem> itemList = new List<IAPItem>();
    public static List<IAPItem> shopItemList = new List<IAPItem>();
    public static List<IAPItem> shopADItemList = new List<IAPItem>();

    /// <summary>
    /// Maps an ISO currency code to its symbol. A currency not listed here gets no localized price,
    /// so its items fall back to the dollar price.
    /// </summary>
    public static Dictionary<string, string> currenyDict = new Dictionary<string, string>();
    static Dictionary<string, string> localizePriceDict = new Dictionary<string, string>();
    /// <summary>
    /// Equality and hashing use id alone. The two separate ID_240_COIN instances therefore compare
    /// equal.
    /// </summary>
    public class IAPItem
    {
        public string id;
        public string id_ios;
        public ProductType type;
        public string title;
        public string desc;
        public float price;

        public override bool Equals(object obj)
        {
            if (obj.GetType() != typeof(IAPItem))
            {
                return false;
            }
            return string.Equals(id, ((IAPItem)obj).id);
        }
        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        public string GetTitle()
        {
            if (!string.IsNullOrEmpty(title))
            {
                // "Remove AD" is tested before "Coins". For example, "240 Coins" becomes "240 "
                // followed by the localized coins word.
                if (title.Contains("Remove AD"))
                {
                    return MultiUtils.GetString("str_RemoveAds");
                }
                else if (title.Contains("Coins"))
                {
                    return title.Replace("Coins", MultiUtils.GetString("str_coins"));
                }
            }
            return title;
        }
        public string GetDesc()
        {
            if (!string.IsNullOrEmpty(desc))
            {
                // "100% extra" on the 240-coin discount item matches none of these checks, so it
                // is returned unchanged.
                if (desc.Contains("10% extra"))
                {
                    return MultiUtils.GetString("str_10Extra");
                }
                else if (desc.Contains("20% extra"))
                {
                    return MultiUtils.GetString("str_20Extra");
                }
                else if (desc.Contains("30% extra"))
                {
                    return MultiUtils.GetString("str_30Extra");
                }
                else if (desc.Contains("discount"))
                {
                    var tmpDesc = MultiUtils.GetString("str_discount");
                    // The English desc is kept when no localized discount text exists.
                    if (string.IsNullOrEmpty(tmpDesc))
                    {

                        return desc;
                    }
                    return tmpDesc;

                }
            }
            return desc;
        }
    }
    static IAPConfig()
    {
        currenyDict.Add("PHP", "₱");
        currenyDict.Add("USD", "$");
        currenyDict.Add("GBP", "£");
        currenyDict.Add("CAD", "$");
        currenyDict.Add("AUD", "$");

        IAPItem item;
        // IAP商品数据这里进行初始化
        //remove ad
        item = new IAPItem() { id = ID_REMOVE_AD, type = ProductType.NonConsumable, title = "Remove AD", desc = "", price = 1.99f };
        shopItemList.Add(item);
        item = new IAPItem() { id = ID_240_COIN, type = ProductType.Consumable, title = "240 Coins", desc = "", price = 1.99f };
        shopItemList.Add(item);

        item = new IAPItem() { id = ID_660_COIN, type = ProductType.Consumable, title = "660 Coins", desc = "10% extra", price = 4.99f };
        shopItemList.Add(item);
        item = new IAPItem() { id = ID_1440_COIN, type = ProductType.Consumable, title = "1440 Coins", desc = "20% extra", price = 9.99f };
        shopItemList.Add(item);
        item = new IAPItem() { id = ID_3120_COIN, type = ProductType.Consumable, title = "3120 Coins", desc = "30% extra", price = 19.99f };
        shopItemList.Add(item);


        //one time
        item = new IAPItem() { id = ID_240_COIN, type = ProductType.Consumable, title = "240 Coins", desc = "", price = 1.99f };
        shopADItemList.Add(item);


        item = new IAPItem() { id = ID_660_COIN_NO_AD, type = ProductType.NonConsumable, title = "660 Coins", desc = "10% extra", price = 4.99f };
        shopADItemList.Add(item);
        item = new IAPItem() { id = ID_1440_COIN_NO_AD, type = ProductType.NonConsumable, title = "1440 Coins", desc = "20% extra", price = 9.99f };
        shopADItemList.Add(item);
        item = new IAPItem() { id = ID_3120_COIN_NO_AD, type = ProductType.NonConsumable, title = "3120 Coins", desc = "30% extra", price = 19.99f };
        shopADItemList.Add(item);

        // itemList ends as 5 shop items, then 4 ad-bundle items, then the 2 discount items, 11
        // entries in all.
        itemList.AddRange(shopItemList);
        itemList.AddRange(shopADItemList);

        item = new IAPItem() { id = ID_480_COIN_DISCOUNT, type = ProductType.Consumable, title = "480 Coins", desc = "discount", price = 1.99f };
        itemList.Add(item);
        item = new IAPItem() { id = ID_240_COIN_DISCOUNT, type = ProductType.Consumable, title = "240 Coins", desc = "100% extra", price = 0.99f };
        itemList.Add(item);
    }

    public static List<IAPItem> GetShopIAPItems()
    {
        // The remove-ads entry is removed from the shared static list itself, so it stays gone for
        // the rest of the process. Later calls find nothing to remove.
        bool hasBoughtNoAd = GameData.HasBoughtNoAd();
        // 删除第一个
        if (hasBoughtNoAd)
        {
            int removeIndex = -1;
            for (int i = 0; i < shopItemList.Count; i++)
            {
                var item = shopItemList[i];
                if (string.Equals(item.id, IAPConfig.ID_REMOVE_AD))
                {
                    removeIndex = i;
                    break;
                }
            }
            if (removeIndex != -1)
            {
                shopItemList.RemoveAt(removeIndex);
            }
        }
        return shopItemList;
    }
    public static bool IDWithAd(string id)
    {
        // True for the three no-ads coin bundles and the remove-ads item, the ids whose purchase
        // includes ad removal.
        if (string.Equals(id, ID_660_COIN_NO_AD) || string.Equals(id, ID_1440_COIN_NO_AD) || string.Equals(id, ID_3120_COIN_NO_AD) || string.Equals(id, ID_REMOVE_AD))
        {
            return true;
        }
        return false;
    }
    public static bool IDWithoutAd(string id)
    {
        // True for the four plain coin packs. Both discount ids return false here and in IDWithAd.
        if (string.Equals(id, ID_660_COIN) || string.Equals(id, ID_1440_COIN) || string.Equals(id, ID_3120_COIN) || string.Equals(id, ID_240_COIN))
        {
            return true;
        }
        return false;
    }
    public static bool ShouldHighlight(string id)
    {
        // True for the 660, 1440 and 3120 packs in both versions, but not for 240 coins or remove
        // ads.
        if (string.Equals(id, ID_660_COIN) || string.Equals(id, ID_1440_COIN) || string.Equals(id, ID_3120_COIN) ||
            string.Equals(id, ID_660_COIN_NO_AD) || string.Equals(id, ID_1440_COIN_NO_AD) || string.Equals(id, ID_3120_COIN_NO_AD)
            )
        {
            return true;
        }
        return false;
    }
    public static bool IsRemoveAd(string id)
    {
        return string.Equals(id, ID_REMOVE_AD);
    }
    public static bool HasTagHot(string id)
    {
        return string.Equals(id, IAPConfig.ID_660_COIN);
    }
    public static bool HasTagBest(string id)
    {
        return string.Equals(id, IAPConfig.ID_3120_COIN);
    }

    static IAPItem FindItemById(string id)
    {
        return itemList.Find((IAPConfig.IAPItem item) => { return item.id == id; });
    }
    public static string GetLocalizedPrice(string id)
    {
        // The store-localized string wins. Otherwise 1.99f gives "$1.99", and an unknown id gives
        // "$0.0".
        if (localizePriceDict.TryGetValue(id, out var value))
        {
            return value;
        }
        var item = FindItemById(id);
        if (item != null)
        {
            return "$" + item.price;
        }
        return "$0.0";
    }
    /// <summary>
    /// Fills the localized prices from store products. For example, a GBP product priced 1.99
    /// becomes "£1.99". Dictionary.Add throws on a repeated id, so each product id can be added
    /// only once.
    /// </summary>
    public static void InitLocalizedPrice(Product[] products)
    {
        foreach (var product in products)
        {
            if (currenyDict.TryGetValue(product.metadata.isoCurrencyCode, out var v))
            {
                localizePriceDict.Add(product.definition.id, v + product.metadata.localizedPrice);
            }
        }
    }
}
