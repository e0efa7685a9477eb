/*
 * Carries four flags that say which one-stroke features the current level has; the guide view
 * combines them with stored shown-keys to choose its page.
 */
using Pelvavik;
using UnityEngine;

public class OnestrokeUserGuideContext : BaseContext
{
    public bool hasMoreThanOneLine;
    public bool hasWormHole;
    public bool hasDirectionLine;
    public bool hasTriggerHole;

    public OnestrokeUserGuideContext(bool hasMoreThanOneLine,bool hasWormHole,bool hasDirectionLine,bool hasTriggerHole) : base(UIType.OnestrokeUserGuideView)
    {
        this.hasMoreThanOneLine = hasMoreThanOneLine;
        this.hasWormHole = hasWormHole;
        this.hasDirectionLine = hasDirectionLine;
        this.hasTriggerHole = hasTriggerHole;
    }
}
