/*
 * Binds this context to UIType.VideoADPromoView with no extra data.
 */
using Pelvavik;

public class VideoADPromoViewContext : BaseContext
{
    public VideoADPromoViewContext() : base(UIType.VideoADPromoView)
    {
    }
}
