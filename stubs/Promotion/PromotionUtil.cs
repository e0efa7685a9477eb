// Stand-in for the cross-promotion SDK's full-screen ad: load marks it loaded, Show logs and uses
// it up.
using UnityEngine;

public class PromotionUtil
{
    public static readonly PromotionUtil instance = new PromotionUtil();

    private bool loaded;

    public void init(string productName, string platform)
    {
        Debug.Log("[Promotion] init " + productName + " platform " + platform);
    }

    public void load()
    {
        loaded = true;
        Debug.Log("[Promotion] load");
    }

    public bool IsLoaded()
    {
        return loaded;
    }

    public void Show()
    {
        Debug.Log("[Promotion] show");
        loaded = false;
    }
}
