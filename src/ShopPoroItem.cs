/*
 * Drives one promotional shop entry. Start shows the localized price for the id given to setIapId,
 * so setIapId must run first; ShopView calls it right after instantiating. StartCountDown runs a
 * coroutine that updates the remaining time every second, and OnBuyClick sends the id to
 * IAPManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ShopPoroItem : BaseShopAnimItem {

  public Text countdown;
  public Text price;

  private TimeSpan timeSpan;

  TimeSpan oneSecond = TimeSpan.FromSeconds(-1);

  private string iapId;

  [SerializeField]
  Text coinsText;

  protected override void Start() {
    base.Start();
    //信息初始化
    price.text = IAPConfig.GetLocalizedPrice(iapId);
    Utils.GetOrAddComponent<MultiText>(coinsText.transform).SetFixedText("str_coins", string.Format("{0} {1}", 240, MultiUtils.GetString("str_coins")));
  }

  public void OnBuyClick() {
    //点击购买的事件 传iapId和当前从哪儿进来
    IAPManager.instance.PurchaseButtonClick(iapId, IAPPage.Shop, iAPFrom);
  }

  public void setIapId(string iapId) {
    this.iapId = iapId;
  }

  //开启倒计时
  public void StartCountDown(TimeSpan timeSpan) {
    this.timeSpan = timeSpan;
    StartCoroutine(CountDownCorutine());
  }

  IEnumerator CountDownCorutine() {
    while (timeSpan > TimeSpan.Zero) {
      // The time drops before it is shown, so a 00:00:03 span shows 00:00:02 at once and reaches
      // 00:00:00 two seconds later, where the loop stops.
      timeSpan = timeSpan.Add(oneSecond);
      countdown.text = FormatTime(timeSpan);
      yield return new WaitForSeconds(1);
    }
  }

  //倒计时格式化
  private string FormatTime(TimeSpan timeSpan) {
    StringBuilder sb = new StringBuilder();
    // Days fold into the hour field, so 1 day 2 hours 5 minutes 9 seconds prints as 26:05:09.
    sb.AppendFormat("{0:D2}", timeSpan.Days * 24 + timeSpan.Hours);
    sb.Append(":");
    sb.AppendFormat("{0:D2}", timeSpan.Minutes);
    sb.Append(":");
    sb.AppendFormat("{0:D2}", timeSpan.Seconds);
    return sb.ToString();
  }
}
