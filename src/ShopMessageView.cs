/*
 * Popup showing a single shop message. ShowMessage pushes a context holding the text, and OnEnter
 * copies it into the label. Close and OK both just pop the view.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class ShopMessageView : BaseView
{
    public Text message;

    public ShopMessageView()
    {
    }

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        SetActive(true);

        // The cast throws InvalidCastException if any other context type reaches this view.
        ShopMessageContext msgContext = (ShopMessageContext)context;
        this.message.text = msgContext.message;
    }

    // ---------------------------------------------------------------

    public void OnClose()
    {
        UIPopSelf(UIType.ShopMessageView);
    }

    public void OnOK()
    {
        UIPopSelf(UIType.ShopMessageView);
    }

    // ---------------------------------------------------------------

    public static void ShowMessage(string message)
    {
        Pelvavik.Singleton<ContextManager>.Instance.Push(new ShopMessageContext(message));
    }
}
