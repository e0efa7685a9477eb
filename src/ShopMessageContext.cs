/*
 * Carries the text that ShopMessageView puts in its label on entering.
 */
using Pelvavik;
using UnityEngine;

public class ShopMessageContext : BaseContext
{
    public string message;

	public ShopMessageContext (string message) : base(UIType.ShopMessageView)
    {
        this.message = message;
    }
}
