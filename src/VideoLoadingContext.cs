/*
 * Carries the callback that VideoLoadingView.OnClose runs when the loading overlay is dismissed.
 */
using System;
using Pelvavik;

public class VideoLoadingContext : BaseContext
{
    public Action onVideClosed;
    public VideoLoadingContext(Action onVideClosed) : base(UIType.VideoLoadingView)
    {
        this.onVideClosed += onVideClosed;
    }
}
