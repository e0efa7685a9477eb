/*
 * Builds the honor screen: a horizontally scrolled strip of tier items padded with blank and
 * end-bar slots, and a list of per-game progress entries. It also shows the share of players the
 * user has passed, with a rise or fall arrow. HonorContext opens it; OnEnter runs init once, and
 * OnExit cancels the scroll-back work and destroys the object. After the user releases the strip,
 * a timer scrolls it back to the current tier unless a new press cancels it first.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class HonorContext : BaseContext
{
    public HonorContext()
      : base(Pelvavik.UIType.HonorView)
	{
   }

}

public class HonorView : BaseView
{
    /// <summary>
    /// Slot width in content units. moveToIndex assumes every slot has this width with speceing
    /// between slots, so the prefab's size must match these values.
    /// </summary>
    private static float itemWidth = 240f;
    private static float speceing = 0f;
    public Sprite[] honorIcons;
    public Sprite[] honorGrayIcons;

    public Sprite[] honorFlags;
    public Sprite[] honorFlagsGray;

    
   public Image riseUpIcon;
   public Text honorDes;
   public GameObject gamesProgressInfoContent;
   public GameObject honorItemsContent;
   public GameObject gameProgressInfoPrefb;
   public GameObject honorItemPrefb;
   public HonorScrollerView honorScrollerView;

   public Sprite riseUp;
   public Sprite riseDown;
   
   public GameObject content;
   public GameObject viewPort;
   /// <summary>
   /// Example with 10 levels: 14 slots, where 0 and 13 are blank, 1 and 12 are the end bars, and
   /// slots 2 to 11 show tiers 0 to 9.
   /// </summary>
   private int EMPUT_HONOR_COUNT = 4; //数组开始插入 两个空的， 结尾插入两个空的

   /// <summary>
   /// The pending scroll-back delay and the running scroll tween; cancelScrollBackAnim stops both
   /// on a press and on exit.
   /// </summary>
   private Timer scrollBackTimer;
   private Tweener scrollBackweener;
   public override void OnEnter(BaseContext context)
   {
       base.OnEnter(context);
       init();
   }

   public override void OnExit(BaseContext context)
   {
       base.OnExit(context);
       cancelScrollBackAnim();
       Destroy(gameObject);
   }

   public void init()
   {
       // The current tier is both the highlighted item and the one the strip is centered on.
       int lastWatchedHonorIndex = HonorManager.getCurrentHonor();
       setHonorDes();

       List<int> honorLevels = HonorManager.getHonorLevels();
       for (int i = 0; i < honorLevels.Count + EMPUT_HONOR_COUNT; i++)
       {
           GameObject honorItem = GameObject.Instantiate(honorItemPrefb);
           honorItem.transform.SetParent(honorItemsContent.transform);
           honorItem.transform.localScale = Vector3.one;
           Vector3 position = honorItem.transform.localPosition;
           honorItem.transform.localPosition = new Vector3(position.x, position.y, 0);
           HonorItem item = honorItem.GetComponent<HonorItem>();

           if (i == 0 || i == honorLevels.Count + EMPUT_HONOR_COUNT - 1)
           {
               item.setEmput();
           } else if (i == 1)
           {   
               item.setEndBar(true);
           } else if (i == honorLevels.Count + 2)
           {
               item.setEndBar(false);
           } else
           {
               // Slot i maps to tier i-2 because of the blank slot and the end-bar slot before it.
               item.setHonorItem(this, i-2, lastWatchedHonorIndex);
           }
       }

       //添加 gameprogress
       List<ResponseGameInfo> games = GameConfig.GetGames();
       for (int i = 0; i < games.Count; i++)
       {
          GameObject gameInfo = GameObject.Instantiate(gameProgressInfoPrefb);
          gameInfo.transform.SetParent(gamesProgressInfoContent.transform);
          gameInfo.transform.localScale = Vector3.one;
          Vector3 position = gameInfo.transform.localPosition;
          gameInfo.transform.localPosition = new Vector3(position.x, position.y, 0);
          GameProgressInfo info = gameInfo.GetComponent<GameProgressInfo>();
          // Each progress entry only receives its game type here.
          info.gameType = games[i].GameType.ToGameType();
        }
       
       //设置历史honorlevel
       HonorManager.getUserExceed((success) => {
           if (success == true)
           {
             setHonorDes();
           }
       });

       // Jumps without animation, so the screen opens centered on the current tier.
       moveToIndex(lastWatchedHonorIndex, false, null);

       // Each init call adds another pair of handlers; OnEnter calls init once per instance, and
       // OnExit destroys the view.
       honorScrollerView.pointerUpAction += onHonorProgressPointUp;
       honorScrollerView.pointerDownAction += onHonorProgressPointDown;
   }

   /// <summary>
   /// Shows the passed percentage and picks riseDown only when it fell below the saved value, so an
   /// equal value shows riseUp. It then saves the shown value for the next comparison.
   /// </summary>
   private void setHonorDes()
   {
       float passers = HonorManager.getPassedPlayers();
       float last = HonorManager.getLastPassedPlayers();
       honorDes.transform.GetOrAddComponent<MultiText>().SetFormatText("str_Exceeded90of", "<color=\"#FFEA00FF\"><size=42>"+passers+"%</size></color>");
       riseUpIcon.sprite = passers < last ? riseDown : riseUp;
       HonorManager.setLastPassedPlayers(passers);
   }

   //前后各加两个空格，设置第index个honorLevel
   private void moveToIndex(int honorIndex, bool hasAnim, System.Action onFinish)
   {
        try
        {
            // Skips the two leading padding slots to reach the tier's slot index.
            honorIndex = honorIndex + 2;
            List<int> honorLevels = HonorManager.getHonorLevels();

            float viewPortWidth;
            Rect viewPortRect = (viewPort.transform as RectTransform).rect;
            viewPortWidth = viewPortRect.width;

            // Left offset of the content that centers the slot. Example: tier 3 is slot 5, and
            // with a 720-wide viewport 5*240 + 120 - 360 = 960.
            float newNormalizedPosition = honorIndex * itemWidth + speceing * honorIndex + itemWidth /2 - viewPortWidth / 2;
            int totalItemCount = honorLevels.Count + 4;
            float totalWidth = totalItemCount * itemWidth + speceing * (totalItemCount - 1);
            LogUtil.Log("newNormalizedPosition" + newNormalizedPosition);
            LogUtil.Log("totalWidth" + totalWidth);
            LogUtil.Log("viewPortWidth" + viewPortWidth);
            LogUtil.Log("totalWidth - viewPortWidth: " + (totalWidth - viewPortWidth));
            // Clamped to the range 0 to totalWidth - viewPortWidth. With 10 levels, totalWidth is
            // 14*240 = 3360 and the maximum is 3360 - 720 = 2640, so 960 stays. If the strip is
            // narrower than the viewport, the zero clamp runs last and gives 0.
            if (newNormalizedPosition > (totalWidth - viewPortWidth))
            {
                newNormalizedPosition = totalWidth - viewPortWidth;
            }
            if (newNormalizedPosition < 0)
            {
                newNormalizedPosition = 0;
            }
            //反向
            newNormalizedPosition = -newNormalizedPosition;
            float positionY  = content.transform.localPosition.y;
          
            LogUtil.LogError("lastWatchedHonor: " + honorIndex +" positionY: " + positionY + " newNormalizedPosition: " + newNormalizedPosition);
            if (hasAnim == true)
            {
                  // Tweens only x over 1 with InOutQuart, keeping the y read before the tween
                  // starts. The tween is stored so a press can kill it mid-scroll.
                  scrollBackweener = DOTween.To(() => { return content.transform.localPosition.x; }, x => content.transform.localPosition = new Vector2(x, positionY), newNormalizedPosition, 1).SetEase(Ease.InOutQuart).OnComplete(() => {
                    if (onFinish != null)
                    {
                        onFinish();
                    }
                  });
            } else
            {
                LogUtil.Log("1:" + content.transform.localPosition);
                content.transform.localPosition = new Vector2(newNormalizedPosition, positionY);
                LogUtil.Log("2:" + content.transform.localPosition);
                if (onFinish != null)
                {
                    onFinish();
                }
            }
        } catch (Exception e)
        {
        }
   }
   

   private void onHonorProgressPointUp()
   {
        cancelScrollBackAnim();
        // After the Timer of 5 fires, the strip glides back to the current tier; a press before
        // then cancels it.
        scrollBackTimer = Timer.Register(5, () =>
        {
            moveToIndex(HonorManager.getCurrentHonor(), true, null);
        });
   }

   private void onHonorProgressPointDown()
   {
        cancelScrollBackAnim();
   }

   private void cancelScrollBackAnim()
   {
        if (scrollBackTimer != null)
        {
            scrollBackTimer.Cancel();
        }
        if (scrollBackweener != null)
        {
            scrollBackweener.Kill();
        }
    }

    public Sprite getHonorFlag(int honorIndex,bool got)
    {
        // Three consecutive tiers share a flag: tiers 0-2 use flag 0 and tiers 3-5 use flag 1. The
        // flag arrays therefore need ceiling(tiers/3) entries.
        return !got ? honorFlagsGray[honorIndex / 3] : honorFlags[honorIndex / 3];

    }

    public Sprite getHonorIcon(int honorIndex,bool got)
    {
        return !got ? honorGrayIcons[honorIndex] : honorIcons[honorIndex];
    }
}
