/*
 * Shows a paged tutorial for one-stroke level features and records in HPrefs which pages have been
 * seen. showGuide pushes the view only when getGuideIndex finds a feature that is present in the
 * level and whose shown key is still false. InitUi jumps to that page. setPageIndicator colours
 * the dots, marks the page's feature as shown when the level has it, and plays that page's
 * animator. Closing slides to the next unseen page and pops the view only once getGuideIndex
 * returns -1.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class OnestrokeUserGuideView : AnimateView
{

    public Image[] pageIndexIndicators;
    public PageView pageView;
    /// <summary>
    /// Bool keys in HPrefs, one per page: 0 multi-line, 1 direction, 2 trigger hole, 3 worm hole.
    /// </summary>
    public static string KEY_GUIDE_SHOWN_MORETHANONELINE = "KEY_GUIDE_SHOWN_MORETHANONELINE";
    public static string KEY_GUIDE_SHOWN_WORMHOLE = "KEY_GUIDE_SHOWN_WORMHOLE";
    public static string KEY_GUIDE_SHOWN_DIRECTION = "KEY_GUIDE_SHOWN_DIRECTION";
    public static string KEY_GUIDE_SHOWN_TRIGGERHOLE = "KEY_GUIDE_SHOWN_TRIGGERHOLE";

    /// <summary>
    /// HTML colour strings parsed by parseColorStr on every indicator update.
    /// </summary>
    public static string COLOR_SELECTED = "#F5315BFF";
    public static string COLOR_UNSELECTED = "#C2C8D6FF";

    private OnestrokeUserGuideContext onestrokeUserGuideContext;

    public Animator[] guideAnims;

    public override void OnEnter(BaseContext context)
    {

        onestrokeUserGuideContext = (OnestrokeUserGuideContext) context;

        base.OnEnter(context);

        pageView.OnPageChanged += OnPageChanged;
        
        this.InitUi();
    }


    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        GameObject.Destroy(this.gameObject);
    }

    private void InitUi()
    {

        var pageIndex = getGuideIndex(onestrokeUserGuideContext.hasMoreThanOneLine,
            onestrokeUserGuideContext.hasWormHole,onestrokeUserGuideContext.hasDirectionLine,
            onestrokeUserGuideContext.hasTriggerHole);
        
        
        // Page index plus one is logged, so pages appear as 1 to 4, and 0 when nothing is unseen.
        PbAnalytics.LogAppEvent(enFirebase.guidePopUp,"from","OneStroke_"+(pageIndex+1));
        if (pageIndex >= 0)
        {
            pageView.pageTo(pageIndex);
            setPageIndicator(pageIndex);
        }
        else
        {
            // With no unseen page, the first dot is highlighted and the view stays on its default
            // page.
            setPageIndicator(0);
        }
    }

    protected override void OnEnterAnimateEnd(BaseContext context)
    {
        
        LogUtil.LogError("OnEnterAnimateEnd");
    }

    public void OnPageChanged(int pageIndex)
    {
        LogUtil.LogError("OnPageChanged : "+pageIndex);
        setPageIndicator(pageIndex);
    }

    private void setPageIndicator(int pageIndex)
    {
        // An out-of-range index skips the colouring, yet the shown flags are still checked and
        // startGuideAnimFor applies its own bounds check.
        if (pageIndex >= 0 && pageIndex < pageIndexIndicators.Length)
        {
            for (int i = 0; i < pageIndexIndicators.Length; i++)
            {
                pageIndexIndicators[i].color = parseColorStr(COLOR_UNSELECTED);
            }
            pageIndexIndicators[pageIndex].color = parseColorStr(COLOR_SELECTED);
        }
        
        // A page is marked only if the level has its feature, so viewing a page for an absent
        // feature leaves its key false.
        if (pageIndex == 0 && onestrokeUserGuideContext.hasMoreThanOneLine)
        {
            HPrefs.SetValue<bool>(KEY_GUIDE_SHOWN_MORETHANONELINE,true);
        }
        if (pageIndex == 1 && onestrokeUserGuideContext.hasDirectionLine)
        {
            HPrefs.SetValue<bool>(KEY_GUIDE_SHOWN_DIRECTION,true);
        }
        if (pageIndex == 2 && onestrokeUserGuideContext.hasTriggerHole) {
            HPrefs.SetValue<bool>(KEY_GUIDE_SHOWN_TRIGGERHOLE,true);
        }
        if (pageIndex == 3 && onestrokeUserGuideContext.hasWormHole)
        {
            HPrefs.SetValue<bool>(KEY_GUIDE_SHOWN_WORMHOLE,true);
        }
        
        startGuideAnimFor(pageIndex)  ;
    }

    private void startGuideAnimFor(int pageIndex)
    {
        if (pageIndex >= 0 && pageIndex<guideAnims.Length)
        {
            // All animators are stopped first so only the current page's animation plays.
            for (int i = 0; i < guideAnims.Length; i++)
            {
                guideAnims[i].SetBool("play",false);
            }
            
            guideAnims[pageIndex].SetBool("play",true);
        }
    }

    public void onCloseClicked()
    {


        int index = getGuideIndex(onestrokeUserGuideContext.hasMoreThanOneLine,
            onestrokeUserGuideContext.hasWormHole, onestrokeUserGuideContext.hasDirectionLine,
            onestrokeUserGuideContext.hasTriggerHole);
        LogUtil.LogError("index "+index);
        if (index >= 0)
        {
            // Example: a level with multiple lines and direction lines opens at page 0, which
            // marks its key; close then returns 1 and slides there, and once page 1 is marked a
            // further close gets -1 and pops. The same index comes back until that page is marked
            // through setPageIndicator.
            pageView.smoothPageTo(index); 
        }
        else
        {
            this.UIPopSelf(UIType.OnestrokeUserGuideView);
        }
        
    }

    public static Color parseColorStr(string hexColor)
    {
        var color = new Color();
        ColorUtility.TryParseHtmlString(hexColor, out color);
        return color;
    }

    /// <summary>
    /// Fixed priority multi-line, direction, trigger hole, worm hole; returns the first feature
    /// present and not yet shown, else -1.
    /// </summary>
    private static int getGuideIndex(bool hasMoreThanOneLine, bool hasWormHole, bool hasDirectionLine,
        bool hasTriggerHole)
    {
        LogUtil.LogError("hasMoreThanOneLine: "+hasMoreThanOneLine+" hasWormHole: "+hasWormHole+" hasDirectionLine: "+hasDirectionLine+" hasTriggerHole: "+hasTriggerHole);
        var hasShownMoreThanOneLine = HPrefs.GetValue<bool>(KEY_GUIDE_SHOWN_MORETHANONELINE);
        var hasShownWormHole = HPrefs.GetValue<bool>(KEY_GUIDE_SHOWN_WORMHOLE);
        var hasShownDirection = HPrefs.GetValue<bool>(KEY_GUIDE_SHOWN_DIRECTION);
        var hasShownTriggerHole = HPrefs.GetValue<bool>(KEY_GUIDE_SHOWN_TRIGGERHOLE);

        if (hasMoreThanOneLine && !hasShownMoreThanOneLine)
        {
            return 0;
        }

        if (hasDirectionLine && !hasShownDirection)
        {
            return 1;
        }
        
        if (hasTriggerHole && !hasShownTriggerHole)
        {
            return 2;
        }

        if (hasWormHole && !hasShownWormHole )
        {
            return 3;
        }

        return -1;
    }

    /// <summary>
    /// Entry point for callers: it pushes the guide only when some page is still unseen.
    /// </summary>
    public static void showGuide(bool hasMoreThanOneLine, bool hasWormHole, bool hasDirectionLine,
        bool hasTriggerHole)
    {
        var guideIndex = getGuideIndex(hasMoreThanOneLine,hasWormHole,hasDirectionLine,hasTriggerHole);
        if (guideIndex >= 0)
        {
            Pelvavik.Singleton<ContextManager>.Instance.Push(new OnestrokeUserGuideContext(hasMoreThanOneLine,
                hasWormHole, hasDirectionLine, hasTriggerHole));
        }
    }

}
