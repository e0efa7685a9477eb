/*
 * Shop screen that builds its item list when entered and staggers the items' enter and exit
 * animations. OnEnter reads the IAPFrom value from a ShopContext and registers purchase, coin and
 * close listeners, which OnExit removes again. Back, close-shop events and successful purchases
 * all go through OnBack. OnBack runs the exit animations, pops the view once they finish, and may
 * queue a video-ad promo. isAnimRunning keeps OnBack from running again while an animation is
 * still going.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class ShopView : AnimateView {

  /// <summary>
  /// Stagger between consecutive items' enter or exit animations.
  /// </summary>
  const float ITEM_DELAY = 0.08f;
  /// <summary>
  /// Wait after OnEnter before items start animating in.
  /// </summary>
  const float ENTER_ANIM_DELAY = 0.2f;

  [SerializeField]
  Text txtCoin;

  public RectTransform shopContent;

  public GameObject shopItemPrefab;

  public Sprite[] shopSprites;

  public Sprite shopNoAdSprite;

  public GameObject btnRestore;
  public GameObject coinObj;
  public GameObject btnBack;

  public Sprite spriteHot;
  public Sprite spriteBest;
  public Sprite spriteFree;
  public Sprite spriteSale;
  public GameObject shopPoroItemPrefab;
  public GameObject shopVideoItemPrefab;

  /// <summary>
  /// Remove-ads purchase state cached by InitShopItem, compared in HasShopChanged.
  /// </summary>
  private bool hasBoughtNoAd = false;

  private ShopPoroItem shopPoroItem;
  private ShopPoroItem newPlayerPoroItem;
  private ShopVideoADItem shopVideoADItem;

  /// <summary>
  /// Regular config items in creation order; index i matches itemList[i] in RefreshShopItem.
  /// </summary>
  private List<GameObject> shopItemList = new List<GameObject>();
  /// <summary>
  /// Set by OnEnter and OnBack, cleared when an enter or exit animation ends; while set, OnBack
  /// returns at once.
  /// </summary>
  private bool isAnimRunning = false;
  private IAPFrom iAPFrom;

  //玩家在商店页面是否有执行动作
  public static bool hasUserAction = false;

  public override void OnEnter(BaseContext context) {
    base.OnEnter(context);
    // The context must be a ShopContext.
    iAPFrom = (context as ShopContext).iAPFrom;
    InitUI();
    //初始化X和返回按钮大小为零
    btnBack.transform.localScale = Vector3.zero;
    // Both buttons are scaled back to 1 by StartItemEnterAnim after ENTER_ANIM_DELAY.
    btnRestore.transform.localScale = Vector3.zero;
    //0.2秒后 每个商品依次动画
    Invoke("StartItemEnterAnim", ENTER_ANIM_DELAY);
    isAnimRunning = true;

    IAPManager.instance.RegisterPurchaseEvent(OnPurchaseSuccess,
      OnPurchaseFailed);

    HUIEventManager.Instance.AddUIEventListener(enUIEventID.Data_PlayerCoin_Changed, OnCoinChanged);

    HUIEventManager.Instance.AddUIEventListener(enUIEventID.UI_Close_Shop, OnCloseShop);

    hasUserAction = false;
  }


  protected override void OnEnterAnimateEnd(BaseContext context) {
    base.OnEnterAnimateEnd(context);
    isAnimRunning = false;
  }

  protected override void OnExitAnimateEnd(BaseContext context) {
    isAnimRunning = false;
    Destroy(gameObject);
  }

  public override void OnExit(BaseContext context) {
    base.OnExit(context);
    // Paired with the registrations in OnEnter, so that handlers do not outlive the view.
    IAPManager.instance.UnRegisterPurchaseEvent(OnPurchaseSuccess,
      OnPurchaseFailed);

    HUIEventManager.Instance.RemoveUIEventListener(enUIEventID.Data_PlayerCoin_Changed, OnCoinChanged);

    HUIEventManager.Instance.RemoveUIEventListener(enUIEventID.UI_Close_Shop, OnCloseShop);
  }

  //返回按钮
  public void OnBack() {
    if (isAnimRunning) {
      return;
    }

    isAnimRunning = true;
    //将按钮隐藏
    btnBack.transform.DOScale(0, 0.5f);
    btnRestore.transform.DOScale(0, 0.5f);
    //item动画
    float animTime = StartItemExitAnim();
    //在item动画结束后才退出商店页
    Invoke("TitleExitAnim", animTime);

    int count = GameData.GetVideoADCountForToday();
    // The promo shows only if the player took no action in the shop, still has video ads left
    // today, and holds fewer coins than the server's initial coin amount.
    if (!hasUserAction && count > 0 && GameData.GetPlayerData().Coin < ServerConfig.Instance.ServerData.global.initialCoin) {
      Timer.Register(animTime + 0.8f, () => {
        ContextManager.Instance.Push(new VideoADPromoViewContext());
      });
    }
  }

  // 商店关闭
  private void OnCloseShop(HUIEvent hUIEvent) {
    OnBack();
  }

  public void OnRestoreClick() {
    // Clears the guard so that OnBack can run again.
    isAnimRunning = false;
  }


  private void TitleExitAnim() {
    ContextManager.Instance.Pop(UIType.ShopView, true);
  }

  private void InitUI() {
    Utils.GetOrAddComponent<MultiText>(txtCoin.gameObject).SetFormatText("str_Younowhave{0", string.Format("<color=#EC7E14FF>{0}</color>", GameData.GetPlayerData().Coin.ToString()));
    InitShopItem();
  }

  private void OnCoinChanged(HUIEvent hUIEvent) {
    MultiText multiText = Utils.GetOrAddComponent<MultiText>(txtCoin.gameObject);
    // Tweens the displayed number between the event's two int parameters and rewrites the
    // formatted text on each step.
    txtCoin.DoIntValueTween(hUIEvent.m_eventParams.int_param1, hUIEvent.m_eventParams.int_param2, (value) => {
      multiText.SetFormatText("str_Younowhave{0", string.Format("<color=#EC7E14FF>{0}</color>", value));
    });
  }

  private bool HasShopChanged() {
    // True when the remove-ads state differs from the value cached at the last InitShopItem.
    if (hasBoughtNoAd != GameData.HasBoughtNoAd()) {
      return true;
    }
    return false;
  }

  //商店商品初始化
  private void InitShopItem() {
    // The promo and video items are instantiated first, so they come before the regular items in
    // shopContent's sibling order.
    InitShopPoroItem();
    InitVideoADItem();
    hasBoughtNoAd = GameData.HasBoughtNoAd();

    List<IAPConfig.IAPItem> itemList = IAPConfig.GetShopIAPItems();

    AddShopItem(itemList.Count);
    RefreshShopItem(itemList);
  }

  private void InitShopPoroItem() {
    TimeSpan timeSpan;
    // Created only while the promotion is running and only once. The remaining time from
    // IsDuringShopPoro seeds the countdown.
    if (IAPManager.IsDuringShopPoro(out timeSpan) && shopPoroItem == null) {
      GameObject item = Instantiate(shopPoroItemPrefab, shopContent);
      item.SetActive(true);
      shopPoroItem = item.GetComponent<ShopPoroItem>();
      shopPoroItem.setIapId("240_coins_0_99_discount");
      shopPoroItem.StartCountDown(timeSpan);
      shopPoroItem.SetFrom(iAPFrom);
    }
  }
  //没有确定
  private void InitNewPlayerPoroItem() {
    TimeSpan timeSpan;
    // Same pattern as InitShopPoroItem, for the new-player promotion.
    if (IAPManager.IsDuringNewPlayerPoro(out timeSpan) && newPlayerPoroItem == null) {
      GameObject item = Instantiate(shopPoroItemPrefab, shopContent);
      item.SetActive(true);
      newPlayerPoroItem = item.GetComponent<ShopPoroItem>();
      newPlayerPoroItem.setIapId("240_coins_0_99_discount");
      newPlayerPoroItem.StartCountDown(timeSpan);
      newPlayerPoroItem.SetFrom(iAPFrom);
    }
  }

  private void InitVideoADItem() {
    if (shopVideoADItem == null) {
      // The title shows the server-configured video reward followed by the localized coins word.
      int rewardCoin = ServerConfig.Instance.ServerData.adsettings.videoReward;
      GameObject item = Instantiate(shopVideoItemPrefab, shopContent);
      item.SetActive(true);
      shopVideoADItem = item.GetComponent<ShopVideoADItem>();
      shopVideoADItem.SetTitle(string.Format("{0} {1}", rewardCoin, MultiUtils.GetString("str_coins")));
    }
  }


  private void AddShopItem(int count) {
    // Creates one object per config item, so shopItemList and itemList stay the same length in
    // RefreshShopItem.
    for (int i = 0; i < count; i++) {
      GameObject item = Instantiate(shopItemPrefab, shopContent);
      item.SetActive(true);
      shopItemList.Add(item);
    }
  }

  private void RemoveShopItem(int count) {
    for (int i = 0; i < count; i++) {
      // Removes only list entries; a count larger than the list throws
      // ArgumentOutOfRangeException.
      shopItemList.RemoveAt(shopItemList.Count - 1);
    }
  }

  private void RefreshShopItem(List<IAPConfig.IAPItem> itemList) {
    int shopSpritesIndex = 0;
    // Loops over shopItemList but indexes itemList, so itemList must be at least as long as the
    // object list.
    for (int i = 0; i < shopItemList.Count; i++) {
      IAPConfig.IAPItem item = itemList[i];
      GameObject itemObj = shopItemList[i];
      ShopItem shopItem = itemObj.GetComponent<ShopItem>();

      if (IAPConfig.IsRemoveAd(item.id)) {
        shopItem.SetImageSprite(shopNoAdSprite);
      } else {
        // Remove-ads items don't advance the index. With three sprites and items [pack, removeAd,
        // pack, pack, pack], the sprites are 0, noAd, 1, 2, 0.
        Sprite sprite = shopSprites[shopSpritesIndex % shopSprites.Length];
        shopItem.SetImageSprite(sprite);
        shopSpritesIndex ++;
      }
      // Hot takes priority over Best; passing null clears any tag left from earlier.
      if (IAPConfig.HasTagHot(item.id)) {
        shopItem.EnableTagImage(spriteHot);
      } else if (IAPConfig.HasTagBest(item.id)) {
        shopItem.EnableTagImage(spriteBest);
      } else {
        shopItem.EnableTagImage(null);
      }

      shopItem.BindProduct(item);
      shopItem.SetFrom(iAPFrom);
    }
  }

  //ITEM动画开始
  private void StartItemEnterAnim() {
    // Example with the shop promo, the video item and three regular items: the promo starts at 0 s
    // and the video at 0.16 s, because the video adds its delay before starting. The regular items
    // start at 0.16 s, 0.24 s and 0.32 s.
    float itemAnimTime = 0;
    if (newPlayerPoroItem != null) {
      newPlayerPoroItem.StartEnterAnim(0);
      itemAnimTime += ITEM_DELAY;
    }
    if (shopPoroItem != null) {
      shopPoroItem.StartEnterAnim(itemAnimTime);
      itemAnimTime += ITEM_DELAY;
    }
    if (shopVideoADItem != null) {
      itemAnimTime += ITEM_DELAY;
      shopVideoADItem.StartEnterAnim(itemAnimTime);
    }

    for (int i = 0; i < shopItemList.Count; i++) {
      GameObject itemObj = shopItemList[i];
      ShopItem shopItem = itemObj.GetComponent<ShopItem>();
      shopItem.StartEnterAnim(i * ITEM_DELAY + itemAnimTime);
    }

    btnBack.transform.DOScale(1, 0.5f);
    btnRestore.transform.DOScale(1, 0.5f);
  }

  //ITEM退出动画
  private float StartItemExitAnim() {
    int animIndex = 0;
    // Animates in reverse, so the last regular item leaves first.
    for (int i = shopItemList.Count - 1; i >= 0; i--) {
      GameObject itemObj = shopItemList[i];
      ShopItem shopItem = itemObj.GetComponent<ShopItem>();
      shopItem.StartExitAnim(animIndex * ITEM_DELAY);
      animIndex++;
    }
    if (shopVideoADItem != null) {
      shopVideoADItem.StartExitAnim(animIndex * ITEM_DELAY);
      animIndex++;
    }
    if (shopPoroItem != null) {
      shopPoroItem.StartExitAnim(animIndex * ITEM_DELAY);
      // The promo items take two slots, which lengthens the wait before the pop.
      animIndex += 2;
    }
    if (newPlayerPoroItem != null) {
      newPlayerPoroItem.StartExitAnim(animIndex * ITEM_DELAY);
      animIndex += 2;
    }
    // Example with three items, the video item and the shop promo: the slots add up to 6, so the
    // method returns 0.48 s, which OnBack uses as the pop delay.
    return animIndex * ITEM_DELAY;
  }

  private void OnPurchaseSuccess(UnityEngine.Purchasing.Product product) {
    OnBack();
  }

  private void OnPurchaseFailed(UnityEngine.Purchasing.PurchaseFailureReason failureReason) {
    // Only logs the failure; the shop stays open.
    LogUtil.Log("OnPurchaseFailed:" + failureReason);
  }

  private UnityEngine.Vector3 GetProductImagePosition(string productId) {
    // Returns the image position of the first item holding the product, or Vector3.zero if none
    // matches.
    for (int i = 0; i < shopItemList.Count; i++) {
      ShopItem shopItem = shopItemList[i].GetComponent<ShopItem>();
      if (shopItem.HasProduct(productId)) {
        return shopItem.GetProductImagePosition();
      }
    }
    return Vector3.zero;
  }
}
