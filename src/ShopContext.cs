/*
 * Context for UIType.ShopView that carries the IAPFrom value ShopView reads on enter.
 */
using Pelvavik;
using UnityEngine;

public class ShopContext : BaseContext {
  public IAPFrom iAPFrom;
  public ShopContext(IAPFrom iAPFrom) : base(UIType.ShopView) {
    this.iAPFrom = iAPFrom;
  }
}
