/*
 * Drives in-app purchases through Unity IAP. Start registers every configured product and
 * initializes purchasing with this object as the store listener, and OnInitialized keeps the
 * controller and Apple extensions. PurchaseButtonClick stores the page and source, then starts the
 * purchase; the store answers through ProcessPurchase, which validates the receipt on the device
 * and passes the product to OnPurchaseSuccess, or through OnPurchaseFailed. The static
 * hasUserAction flag is set when a purchase is started here and cleared on each outcome, and it
 * decides whether coins are granted and success callbacks run. Static helpers compute the coin
 * delay per page and the sale window from server settings.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Math = System.Math;

public class IAPManager : MonoBehaviour, IStoreListener
{
    private IStoreController m_Controller; // 引用Unity IAP系统.
    private IAppleExtensions m_AppleExtensions;
    CrossPlatformValidator validator;
    public static IAPManager instance;
    public static bool hasUserAction = false;
    bool hasRestoreClicked;
    System.Action<Product> purchaseSuccesAction;
    System.Action<PurchaseFailureReason> purchaseFailAction;
    IAPPage iAPPage;
    IAPFrom iAPFrom;

    /// <summary>
    /// Initialization counts as done once OnInitialized has stored a controller; the restore,
    /// purchase and product-list methods test the same field directly.
    /// </summary>
    private bool IsInitialized()
    {
        return m_Controller != null;
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

        LogUtil.Log("[TestInfo] IAP OnInitialized:success");

        // Hands every store product, with its localized metadata, to IAPConfig as soon as the
        // store is ready.
        IAPConfig.InitLocalizedPrice(controller.products.all);

        // 检查内购商品项中的商品信息是否正确
        if (Debug.isDebugBuild)
        {
            LogUtil.Log("[TestInfo] Available items:");
            foreach (var item in controller.products.all)
            {
                if (item.availableToPurchase)
                {
                    LogUtil.Log("[TestInfo]" + string.Join(" - ",
                        new[]
                        {
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString,
                        item.definition.id
                        }));
                }
            }
        }
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        LogUtil.Log("[TestInfo] Billing failed to initialize!");
        // Any failure reason not listed here gets only the generic log line above.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                LogUtil.LogError("[TestInfo] Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                LogUtil.Log("[TestInfo] Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                LogUtil.Log("[TestInfo] No products available for purchase!");
                break;
        }
    }
    /* 内购失败 */
    public void OnPurchaseFailed(Product item, PurchaseFailureReason failureReason)
    {
        LogUtil.Log("[TestInfo] Purchase failed: " + item.definition.id);
        LogUtil.Log(failureReason);
        ReportError.Report(string.Format("IAP:OnPurchaseFailed,productID:{0}---{1}", item.definition.id, failureReason));
        // Cleared here so that a later ProcessPurchase does not grant coins unless
        // PurchaseButtonClick sets the flag again.
        hasUserAction = false;
        ShopLoadingView.Hide();
        if (purchaseFailAction != null)
            purchaseFailAction(failureReason);
    }
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        LogUtil.Log("[TestInfo] 购买成功: " + e.purchasedProduct.definition.id);
        LogUtil.Log("[TestInfo] Receipt: " + e.purchasedProduct.receipt);
        ReportError.Report(string.Format("IAP:ProcessPurchase,productID:{0}", e.purchasedProduct.definition.id));
        ShopLoadingView.Hide();
        // 校验并解锁物品
        try
        {
            // 包结构校验
            string appIdentifier = Application.identifier;
            // A new validator is built for each purchase from the tangle data and the running
            // app's identifier; Validate throws when the receipt does not pass, which sends
            // control to the catch below.
            validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), UnityChannelTangle.Data(), appIdentifier);

            IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);
            LogUtil.Log("[TestInfo] 校验成功 Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                LogUtil.Log("[TestInfo] " + productReceipt.productID);
                LogUtil.Log("[TestInfo] " + productReceipt.purchaseDate);
                LogUtil.Log("[TestInfo] " + productReceipt.transactionID);
            }
        }
        catch (Exception exception)
        {
            LogUtil.Log("[TestInfo] 校验不成功:" + "Invalid receipt, not unlocking content. " + exception);
            hasUserAction = false;
            ReportError.Report(string.Format("ProcessPurchase:{0}-{1}-{2}", e.purchasedProduct.definition.id, e.purchasedProduct.receipt, exception.Message));
            // Complete tells the store the transaction is finished, so an invalid receipt is not
            // delivered again and OnPurchaseSuccess never runs for it.
            return PurchaseProcessingResult.Complete;
        }
        // Errors while granting are only reported; Complete is still returned, so the store does
        // not replay the transaction even if granting stopped partway.
        try
        {
            OnPurchaseSuccess(e.purchasedProduct);
        }
        catch (Exception ex)
        {
            ReportError.Report(string.Format("OnPurchaseSuccess:{0}-{1}", e.purchasedProduct.definition.id, ex.Message));
        }

        return PurchaseProcessingResult.Complete;
    }

    void Awake()
    {
        // The static instance is set in Awake and cleared in OnDestroy, so it is null outside this
        // component's lifetime.
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    // Use this for initialization
    void Start()
    {
        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        // Items without an iOS id are registered under their single id; the others map the shared
        // id to Google Play and the iOS id to the Apple App Store.
        foreach (IAPConfig.IAPItem itemInfo in IAPConfig.itemList)
        {
            if (String.IsNullOrEmpty(itemInfo.id_ios)) {
                builder.AddProduct(itemInfo.id, itemInfo.type);
            } else {
                builder.AddProduct(itemInfo.id, itemInfo.type, new IDs {
                    {itemInfo.id, "GooglePlay"},
                    {itemInfo.id_ios, "AppleAppStore"}
                });
            }
        }
        // Initialization finishes later, in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    // 设备恢复此前内购结果(只针对 ios有效)
    public void RestoreButtonClick()
    {
        // Does nothing but log before initialization. Afterwards it asks the Apple extension to
        // restore; OnTransactionsRestored only logs the outcome, and any transactions the store
        // replays arrive in ProcessPurchase with hasUserAction false, so ad removal is applied
        // again but no coins or success callbacks follow.
        LogUtil.LogError("[TestInfo] 开始restore");
        // Restore功能.绝大多数商业版App都应该实现它。
        if (m_Controller == null)
        {
            LogUtil.LogError("[TestInfo] RestorePurchases FAIL.Purchasing is not initialized");
        }
        else
        {
            hasRestoreClicked = true;
            m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
        }
    }

    void OnTransactionsRestored(bool success)
    {
        LogUtil.Log("[TestInfo] Transactions restore:" + success);
    }

    // 购买商品
    public void PurchaseButtonClick(string productID, IAPPage page, IAPFrom iAPFrom)
    {
        // Unknown or unavailable products are only logged and show no loading view; before
        // initialization a localized message is shown instead.
        LogUtil.LogError("[TestInfo] 开始购买:" + productID);
        ReportError.Report(string.Format("IAP:PurchaseButtonClick,productID:{0}", productID));

        ShopView.hasUserAction = true;

        if (m_Controller == null)
        {
            LogUtil.LogError("[TestInfo] Purchasing is not initialized");
            ShopMessageView.ShowMessage(MultiUtils.GetString("str_Purchasingun"));
            return;
        }

        Product product = m_Controller.products.WithID(productID);

        if (product != null)
        {
            if (!product.availableToPurchase)
            {
                LogUtil.LogError("[TestInfo] Product is not available, id: " + productID);
            }
            else
            {
                ShopLoadingView.Show();
                hasUserAction = true;
                // Page and source are kept in fields because the store's purchase callback carries
                // only the product.
                this.iAPPage = page;
                this.iAPFrom = iAPFrom;
                m_Controller.InitiatePurchase(product);
            }
        }
        else
        {
            LogUtil.LogError("[TestInfo] No product has id " + productID);
        }
    }

    /// <summary>
    /// Applies the grant using the page and source stored at purchase time, runs the registered
    /// success callbacks only for a purchase started here, then clears both flags for the next
    /// transaction.
    /// </summary>
    void OnPurchaseSuccess(Product product)
    {
        // !!! Warning 一定要校验package名称与签名(签名可在Player Setting->Publishing Settings->Keystore中获取),以防止软件包被非法重签抢购
        // 正版应用里，针对每个内购商品一定要作反刷处理。推荐的方案是： 玩家 -> 服务器(服务器中做 transaction id判定) ->  IAP相关的服务(服务器拿到内购验证成功回复）-> 玩家
        // 当然，如果是把玩验证，没有理由不能通过本机判定：获得 product.receipt对应的信息 ->  本机判定  -> 授予玩家购买物品

        LogUtil.Log(string.Format("[TestInfo] 校验通过 OnPurchaseSuccess,hasUserAction:{0},product:{1}", hasUserAction, product.definition.id));

        OnPurchaseSuccess(product, iAPPage, iAPFrom);

        if (hasUserAction) {
            if (purchaseSuccesAction != null) {
                purchaseSuccesAction(product);
            }
        }

        hasUserAction = false;
        hasRestoreClicked = false; // Apple审核人员验证恢复功能
    }

    /// <summary>
    /// Maps the product id to a coin count and label, and marks the player as a paying user for
    /// every id, known or not. Ad removal is applied whatever hasUserAction is, while coins need it
    /// set. Example: "660_coins_no_ads_4_99" sets the no-ads state and, when user-initiated, adds
    /// 660 coins. An unmatched id leaves coinCount at 0, so only the paying-user flag changes.
    /// </summary>
    public void OnPurchaseSuccess(Product product, IAPPage iAPPage, IAPFrom iAPFrom)
    {
        string skuString = null;
        int coinCount = 0;
		GameData.IsRechargeUser = true;
		switch (product.definition.id)
		{
		    case "remove_ads_1_99":
		        skuString = "remove_ads";
		        GameData.SetNoAdHasBought();
		        LogUtil.LogError("[TestInfo] 给与 去广告 商品");
		        break;
		    case "240_coins_1_99":
		        coinCount = 240;
		        skuString = "240";
		        break;
		    case "240_coins_0_99_discount":
		        coinCount = 240;
		        skuString = "240sale";
		        break;
		    case "480_coins_1_99_discount":
		        coinCount = 480;
		        skuString = "480promotion";
		        break;
		    case "660_coins_4_99":
		        coinCount = 660;
		        skuString = "660";
		        break;
		    case "660_coins_no_ads_4_99":
		        GameData.SetNoAdHasBought();
		        coinCount = 660;
		        skuString = "660_no_ads";
		        LogUtil.LogError("[TestInfo] 给与 去广告 商品");
		        break;
		    case "1440_coins_no_ads_9_99":
		        GameData.SetNoAdHasBought();
		        coinCount = 1440;
		        skuString = "1440_no_ads";
		        LogUtil.LogError("[TestInfo] 给与 去广告 商品");
		        break;
		    case "1440_coins_9_99":
		        coinCount = 1440;
		        skuString = "1440";
		        break;
		    case "3120_coins_19_99":
		        coinCount = 3120;
		        skuString = "3120";
		        break;
		    case "3120_coins_no_ads_19_99":
		        GameData.SetNoAdHasBought();
		        coinCount = 3120;
		        skuString = "3120_no_ads";
		        LogUtil.LogError("[TestInfo] 给与 去广告 商品");
		        break;
		}

        if (hasUserAction)
        {
            // The delay comes from the page stored at purchase time; from the home page, 660 coins
            // are added with a 1.2 delay.
            float coinDelayTime = GetCoinDelayTime(iAPPage);

            if (coinCount > 0)
            {
                GameData.GetPlayerData().AddCoin(coinCount, enCoinChangeType.shop, true, coinDelayTime);
                LogUtil.LogError("[TestInfo] 给与 " + coinCount + "金币 商品");
            }
        }
    }
    /// <summary>
    /// Home page gives 1.2, promotion page 0.5, and every other page 0.
    /// </summary>
    public static float GetCoinDelayTime(IAPPage source)
    {
        const float HOMEPAGE_COIN_DELAY = 1.2f;
        const float PROMOTION_COIN_DELAY = 0.5f;
        switch (source) {
            case IAPPage.Homepage:
                return HOMEPAGE_COIN_DELAY;
            case IAPPage.Promotion:
                return PROMOTION_COIN_DELAY;
            default:
                return 0f;
        }
    }

    /// <summary>
    /// Before initialization an empty array is returned, so callers can loop over the result
    /// without a null test.
    /// </summary>
    public Product[] AllProducts()
    {
        if (m_Controller != null)
        {
            return m_Controller.products.all;
        }

        return new Product[0];
    }

    public void RegisterPurchaseEvent(System.Action<Product> successAction, System.Action<PurchaseFailureReason> failAction)
    {
        // Handlers combine with +=, so registering the same handler twice runs it twice, and each
        // unregister removes one copy.
        this.purchaseSuccesAction += successAction;
        this.purchaseFailAction += failAction;
    }
    public void UnRegisterPurchaseEvent(System.Action<Product> successAction, System.Action<PurchaseFailureReason> failAction)
    {
        this.purchaseSuccesAction -= successAction;
        this.purchaseFailAction -= failAction;
    }

    /// <summary>
    /// Reads the sale begin and end strings from the server config, parses them with
    /// Convert.ToDateTime under the current culture and compares them with local time over a
    /// half-open range. Example: begin 10:00, end 12:00, now 11:30 gives true and 30 minutes left;
    /// at exactly 12:00 it gives false. Missing settings or an empty string give false and zero.
    /// </summary>
    public static bool IsDuringShopPoro(out System.TimeSpan timeSpan)
    {
        shopSettings showSetting = MonoSingleton<ServerConfig>.Instance.ServerData.shopSettings;
        if (showSetting == null || string.IsNullOrEmpty(showSetting.saleBegin) || string.IsNullOrEmpty(showSetting.saleOver))
        {
            timeSpan = TimeSpan.Zero;
            return false;
        }
        DateTime begin = Convert.ToDateTime(showSetting.saleBegin);
        DateTime over = Convert.ToDateTime(showSetting.saleOver);
        DateTime now = DateTime.Now;
        if (now >= begin && now < over)
        {
            timeSpan = over - now;
            return true;
        }
        else
        {
            timeSpan = TimeSpan.Zero;
            return false;
        }
    }
    /// <summary>
    /// Reads the same saleBegin and saleOver fields and applies the same window test and timespan
    /// as the method above.
    /// </summary>
    public static bool IsDuringNewPlayerPoro(out System.TimeSpan timeSpan)
    {
        shopSettings showSetting = MonoSingleton<ServerConfig>.Instance.ServerData.shopSettings;
        if (showSetting == null || string.IsNullOrEmpty(showSetting.saleBegin) || string.IsNullOrEmpty(showSetting.saleOver))
        {
            timeSpan = TimeSpan.Zero;
            return false;
        }
        DateTime begin = Convert.ToDateTime(showSetting.saleBegin);
        DateTime over = Convert.ToDateTime(showSetting.saleOver);
        DateTime now = DateTime.Now;
        if (now >= begin && now < over)
        {
            timeSpan = over - now;
            return true;
        }
        else
        {
            timeSpan = TimeSpan.Zero;
            return false;
        }
    }

    void OnApplicationFocus(bool focus)
    {
        // The loading view shown in PurchaseButtonClick is also hidden whenever the app regains
        // focus, not only in the purchase callbacks.
        if (focus)
        {
            ShopLoadingView.Hide();
        }
    }
}
