/*
 * Plays coin and sprite reward animations on a freshly instantiated prefab. A static helper loads
 * the prefab from Resources, points its canvas at the UI camera when it has one, and calls an
 * instance method. showAnim bursts the children of one of three coin panels out of a start point
 * and then hands off to flyAnim. flyAnim sends the coins to endPoint one after another and reports
 * each arrival through a callback tagged First, Normal or Last. A looping collect sound runs from
 * the first arrival until a fade after the last. Every animation ends by destroying the instance's
 * GameObject, so each instance plays only once.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;



public class FlyPanelController : MonoBehaviour
{
 

    /// <summary>
    /// Each child of these panels is one coin, and its laid-out position inside the panel sets
    /// where it lands in the burst; getFlyLevelByNumber picks the panel by amount.
    /// </summary>
    public GameObject panelLevel1;
    public GameObject panelLevel2;
    public GameObject panelLevel3;
    /// <summary>
    /// Target of the flight in showAnimWithGold; the other entry points take their end point as an
    /// argument.
    /// </summary>
    public GameObject goldEndPos;      
    public GameObject goldTabPanel;
     

    public Text goldText;
    /// <summary>
    /// The single image moved by showOneSprite and showOneSpriteJumpAndFadeOut.
    /// </summary>
    public Image oneSprite;

    [SerializeField] GoldInfoUI goldInfoUI;

    /// <summary>
    /// Handle to the looping collect sound, set when the first coin arrives; stopLoopAudio stops it
    /// after the volume fade or when the object is destroyed.
    /// </summary>
    private AudioSource audioSource;

    public enum CoinType
    {
        First, Normal, Last
    }

   public enum FlyLevel
    {
        Level_1, Level_2, Level_3
    }

   /// <summary>
   /// The jump-and-fade animation runs 0.5 + 2.0 + 0.5 = 3.0 seconds in total; JUMP_DURATION is
   /// also used for the burst and for showOneSprite.
   /// </summary>
   public static float JUMP_DURATION = 0.5f;
   public static float STAY_DURATION = 2.0f;    
    public static float FADEOUT_DURATION = 0.5f;

   /// <summary>
   /// In flyAnim, coin i starts at i * FLY_DELAY and takes FLY_DURATION to land, so with 10 coins
   /// the last one lands at 0.18 + 0.6 = 0.78 s.
   /// </summary>
   public static float FLY_DELAY = 0.02f;
   public static float FLY_DURATION = 0.6f;

    public delegate void FlyPanelCallback();
    /// <summary>
    /// animTime is the gap between the first and last arrivals, (coins - 1) * FLY_DELAY.
    /// </summary>
    public delegate void FlyPanelCoinCallback(CoinType coinType, float animTime);

    static int count = 0;

   /// <summary>
   /// Stored by showAnim so that flyAnim, which runs from its OnComplete, knows where to send the
   /// coins.
   /// </summary>
   private Vector3 endPoint;

   void Start()
   {          
   }
 

   void Update()
   {
   }

    /// <summary>
    /// Stops the collect loop if the object is destroyed before the fade in flyAnim has finished.
    /// </summary>
    private void OnDestroy()
    {       
        stopLoopAudio();
    }

    private void stopLoopAudio()
    {
        if (audioSource != null)
        {
            AudioManager.Stop(audioSource);           
        }
    }

    /// <summary>
    /// First stage of the coin animation: each coin jumps from startPoint to its own laid-out spot,
    /// shifted by secondPoint - startPoint. The jumps start 0.02 s apart, and after a 0.1 s pause
    /// flyAnim runs with the same level and callback.
    /// </summary>
    public void showAnim(Vector3 startPoint, Vector3 secondPoint,Vector3 endPoint, FlyLevel  level,FlyPanelCoinCallback coinCallback=null)
    {
        this.endPoint = endPoint;
        Sequence sequence = DOTween.Sequence();
        int i = 0;
        // This local hides the static FLY_DELAY, so the burst stagger stays 0.02 s even if the
        // static field is changed.
        float FLY_DELAY = 0.02f;

        var levelPanel = getLevelPanel(level);

        // The panel is moved before the children are read, so each childEndPoint already holds the
        // coin's layout position around startPoint.
        levelPanel.transform.position = startPoint;
        LogUtil.Log("world position" + startPoint);
        List<Vector3> points = new List<Vector3>();
        // If secondPoint equals startPoint, moveDir is zero and the coins land back on their
        // laid-out spots.
        Vector3 moveDir = secondPoint - startPoint;
        foreach (RectTransform child in levelPanel.GetComponent<RectTransform>().transform)
        {            
            Vector3 childEndPoint = child.position;
            child.gameObject.SetActive(true);
            // Every coin starts stacked on startPoint with z forced to 0, whatever its layout z
            // was.
            child.position = new Vector3(startPoint.x, startPoint.y, 0);
            // Jump height 1 with 2 bounces over JUMP_DURATION; coin i starts at i * 0.02 s.
            sequence.Insert(i * FLY_DELAY, child.DOJump(childEndPoint + moveDir, 1f, 2, FlyPanelController.JUMP_DURATION));
            i++;
        }

        // OnStart plays the drop sound once as the whole sequence begins, not once per coin.
        sequence.AppendInterval(0.1f)
            .OnStart(() => {
                AudioManager.PlayOneShot(eAudioId.coin_drop);
            })
            .OnComplete(() => {                
                flyAnim(level, coinCallback);
            });
        
    }

    /// <summary>
    /// 带有数字
    /// </summary>
    /// <param name="startPoint"></param>
    /// <param name="oriGold">增加数字到达目标位置后的总和</param>
    /// <param name="number"></param>
    /// <param name="coinCallback"></param>
    public void showAnimWithGold(Vector3 startPoint, int oriGold,int number, FlyPanelCoinCallback coinCallback=null)
    {
        // The gold tab shows the old total at once; on every arrival the callback below counts
        // goldText up toward oriGold + number.
        goldTabPanel.SetActive(true);
        goldText.text = string.Empty + oriGold;
        // startPoint is passed as secondPoint, so the coins settle around the start before flying
        // to goldEndPos.
        showAnim(startPoint, startPoint, goldEndPos.transform.position, getFlyLevelByNumber(number), (CoinType coinType, float animTime) =>
        {
            // Called on every coin arrival, each time with the same range oriGold to oriGold +
            // number.
            var tweener=goldText.DoIntValueTween(oriGold, oriGold + number);
            if (coinType == CoinType.First)
            {
                // Only the first arrival starts the counter's reach animation, and it receives
                // animTime so it can cover the stream of later coins.
                goldInfoUI.showCoinReachAnim(animTime);
            }
            if (coinCallback != null)
            {
                coinCallback(coinType, animTime);
            }
        });
    }
  
    /// <summary>
    /// Jumps the sprite in place (start and target are both point) and then holds 0.2 s, about 0.7
    /// s in all. firstFlyReach fires when the sequence starts and lastFlyReach fires at the end,
    /// just before the object is destroyed.
    /// </summary>
    public void showOneSprite(Sprite sprite, Vector3 point,FlyPanelCallback firstFlyReach=null,FlyPanelCallback lastFlyReach=null)
    {
        Sequence sequence = DOTween.Sequence();
        oneSprite.transform.position = point;
      
        sequence.Append(
            oneSprite.transform.
            DOJump(point, 1f, 2, FlyPanelController.JUMP_DURATION))
            .AppendInterval(0.2f)
            .OnStart(() =>
            {
              
                // The sprite is assigned and resized inside OnStart, so the image shows only once
                // the sequence actually begins.
                oneSprite.enabled = true;
                oneSprite.sprite = sprite;
                oneSprite.SetNativeSize();
                if (firstFlyReach != null)
                {
                    firstFlyReach();
                }
            }).OnComplete(()=> {
                if (lastFlyReach != null)
                {
                    lastFlyReach();
                }
                Destroy(gameObject);
            });
    }

    /// <summary>
    /// Jumps the sprite once in place, holds STAY_DURATION, then fades it out while moving it up or
    /// down to endPoint.y. Only the Y of endPoint is used.
    /// </summary>
    public void showOneSpriteJumpAndFadeOut(Sprite sprite, Vector3 point, Vector3 endPoint, FlyPanelCallback onStart = null, FlyPanelCallback onFinish = null)
    {
        Sequence sequence = DOTween.Sequence();
        oneSprite.transform.position = point;

        sequence.Append(
            oneSprite.transform.
            DOJump(point, 1f, 1, FlyPanelController.JUMP_DURATION))
            .AppendInterval(STAY_DURATION)
            .Append(oneSprite.DOFade(0, FADEOUT_DURATION))
            .Insert(JUMP_DURATION +STAY_DURATION,oneSprite.transform.DOMoveY(endPoint.y,FADEOUT_DURATION))
            .OnStart(() =>
            {

                oneSprite.enabled = true;
                oneSprite.sprite = sprite;
                oneSprite.SetNativeSize();
                if (onStart != null)
                {
                    onStart();
                }
            }).OnComplete(() => {
                if (onFinish != null)
                {
                    onFinish();
                }
                Destroy(gameObject);
            });
    }

    /// <summary>
    /// Second stage: each coin moves straight to endPoint, starting i * FLY_DELAY apart, and is
    /// hidden as it lands. Once all moves finish, the collect loop fades out over 0.2 s and is
    /// stopped, and then the object is destroyed.
    /// </summary>
    void flyAnim(FlyLevel level, FlyPanelCoinCallback coinCallback = null)
   {

        // z is zeroed to match the z = 0 that showAnim gave the coins.
        Vector3 finalPoint = new Vector3(endPoint.x, endPoint.y, 0);

        Sequence sequence = DOTween.Sequence();
        int i = 0;        

        var levelPanel = getLevelPanel(level);
        int count = levelPanel.transform.childCount;        

        // Example: a panel with 10 coins gives animTime = 9 * 0.02 = 0.18 s.
        float animTime= (count - 1) * FLY_DELAY;

        foreach (Transform child in levelPanel.transform)
        {

            Tweener tweener = null;
       
    
            // The tag depends on child order: index 0 is First and index count-1 is Last. A panel
            // with a single child only ever reports First.
            if (i == 0)
            {
                tweener = child.DOMove(finalPoint, FLY_DURATION).OnComplete(() =>
                {
                    try
                    {
                        child.gameObject.SetActive(false);                        

                        if (coinCallback != null)
                        {
                            coinCallback(CoinType.First,animTime);
                        }
                        // The collect loop starts at the first arrival and plays under all the
                        // later ones.
                        audioSource = AudioManager.PlayLoop(eAudioId.coin_collect);
                    }
                    catch (Exception e)
                    {
                        // Callback errors are logged here so that one failing listener cannot
                        // break the sequence chain.
                        LogUtil.LogError("FlyPanelAnim: " + e ?? "error");
                    }
                });
            }
            else if(i==count-1)//最后一个
            {
                tweener = child.DOMove(finalPoint, FLY_DURATION).OnComplete(() =>
                {
                    try
                    {
                        child.gameObject.SetActive(false);

                        if (coinCallback != null)
                        {
                            coinCallback(CoinType.Last, animTime);
                        }
                    }
                    catch (Exception e)
                    {
                        LogUtil.LogError("FlyPanelAnim: " + e ?? "error");
                    }
                });
            }
            else
            {
                tweener = child.DOMove(finalPoint, FLY_DURATION).OnComplete(() =>
                {
                    try
                    {
                        child.gameObject.SetActive(false);
                        if (coinCallback != null)
                        {
                            coinCallback(CoinType.Normal, animTime);
                        }

                    }
                    catch (Exception e)
                    {
                        LogUtil.LogError("FlyPanelAnim: " + e ?? "error");
                    }
                });
            }

            // Placing each tween by absolute time lets the flights overlap, 0.02 s apart, instead
            // of running one after another.
            sequence.Insert( i * FLY_DELAY, tweener.SetEase(Ease.OutFlash));

            i++;
        }

        // Appended after every inserted move, so the fade starts only after the last coin has
        // landed.
        sequence.Append(DOTween.To(x => audioSource.volume = x, 1, 0, 0.2f).OnComplete(() =>
        {
            try
            {
               stopLoopAudio();
            }
            catch (Exception e)
            {
                LogUtil.LogError("FlyPanelAnim: " + e ?? "error");
            }
        }))
             .OnComplete(() =>
             {
                 Destroy(gameObject);
             });

    }
   

   /// <summary>
   /// 展示粒子
   /// </summary>
   /// <param name="startPoint"></param>
   /// <param name="endPoint"></param>
   /// <param name="number"></param>
   public static void showFlyAnim(Vector3 startPoint, Vector3 secondPoint,Vector3 endPoint, int number,FlyPanelCoinCallback coinCallback = null)
   {
       // The prefab is placed at the origin of its own canvas and aimed at the UI camera, so the
       // world positions passed in are taken relative to that camera.
       GameObject prefab = Resources.Load("Prefabs/FlyPanel") as GameObject;
       GameObject prefabIns = GameObject.Instantiate(prefab);
        prefabIns.GetComponent<Canvas>().worldCamera = UIManager.Instance.GetUICamera();
        prefabIns.transform.position
           = new Vector3(0,0, 0);
       prefabIns.GetComponent<FlyPanelController>().showAnim(startPoint, secondPoint, endPoint, getFlyLevelByNumber(number), coinCallback);
   }

    /// <summary>
    /// 飞行动画展示在指定panel上
    /// </summary>
    /// <param name="parentPanel"></param>
    /// <param name="startPoint">起始的点</param>
    /// <param name="secondPoint">第二个点</param>
    /// <param name="endPoint">终点</param>
    /// <param name="number"></param>
    /// <param name="coinCallback"></param>
    public static void showFlyAnimInTargetPanel(Transform parentPanel, Vector3 startPoint, Vector3 secondPoint, Vector3 endPoint, int number, FlyPanelCoinCallback coinCallback = null)
    {
        GameObject prefab = Resources.Load("Prefabs/FlyLevelsPanel") as GameObject;
        GameObject prefabIns = GameObject.Instantiate(prefab);
        // Assigning parent keeps the world transform, so position and scale are reset after
        // parenting to fit the target panel. This prefab gets no camera assignment.
        prefabIns.transform.parent=parentPanel;
        prefabIns.transform.position
           = Vector3.zero;
        prefabIns.transform.localScale = Vector3.one;
        prefabIns.GetComponent<FlyPanelController>().showAnim(startPoint, secondPoint, endPoint, getFlyLevelByNumber(number), coinCallback);
    }

    public static void showOneSpriteJumpAndFadeOutAnim(Sprite sprite, Vector3 point, Vector3 endPoint,FlyPanelCallback onStart = null,FlyPanelCallback onFinish = null)
    {
        GameObject prefab = Resources.Load("Prefabs/FlyPanel") as GameObject;
        GameObject prefabIns = GameObject.Instantiate(prefab);
        prefabIns.GetComponent<Canvas>().worldCamera = UIManager.Instance.GetUICamera();
        prefabIns.transform.position
           = new Vector3(0, 0, 0);
        prefabIns.GetComponent<FlyPanelController>().showOneSpriteJumpAndFadeOut(sprite, point, endPoint,onStart,onFinish);
    }

    /// <summary>
    /// Entry point for the gold-counting variant; number also picks the coin panel through
    /// getFlyLevelByNumber.
    /// </summary>
    public static void showFlyAnimWithGold(Vector3 startPoint,int oriGold ,int number, FlyPanelCoinCallback  coinCallback=null)
    {
        GameObject prefab = Resources.Load("Prefabs/FlyPanel") as GameObject;
        GameObject prefabIns = GameObject.Instantiate(prefab);
        prefabIns.GetComponent<Canvas>().worldCamera = UIManager.Instance.GetUICamera();
        prefabIns.transform.position
           = new Vector3(0, 0, 0);
        prefabIns.GetComponent<FlyPanelController>().showAnimWithGold(startPoint, oriGold,number, coinCallback);
    }
    
    /// <summary>
    /// Any level other than Level_1 or Level_2 falls through to panelLevel3.
    /// </summary>
    public GameObject getLevelPanel(FlyLevel level)
    {
        GameObject levelPanel = null;
        if (level == FlyLevel.Level_1)
        {
            levelPanel = panelLevel1;
        }
        else if (level == FlyLevel.Level_2)
        {
            levelPanel = panelLevel2;
        }
        else
        {
            levelPanel = panelLevel3;
        }

        return levelPanel;
    }

    /// <summary>
    /// Counts the direct children by enumeration, which gives the same number as
    /// transform.childCount.
    /// </summary>
    private int getFlyObjectCount(FlyLevel level)
    {
        var panel = getLevelPanel(level);

        int count = 0;
        foreach (Transform child in panel.transform)
        {
            count++;
        }

        return count;
    }

    /// <summary>
    /// Same count as getFlyObjectCount: the number of direct children of the level's panel.
    /// </summary>
    private int get(FlyLevel level)
    {
        GameObject levelPanel = getLevelPanel(level);

        int count = 0;
        foreach (Transform child in levelPanel.transform)
        {            
            count++;
        }

        return count;
    }

    /// <summary>
    /// Amounts of 100 or less, including zero and negative numbers, use Level_1. Amounts from 101
    /// to 1000 use Level_2, and anything above uses Level_3. For example, 250 gives Level_2.
    /// </summary>
    public static FlyLevel getFlyLevelByNumber(int number)
    {
        if (number <= 100)
        {
            return FlyLevel.Level_1;
        }
       else
        if (number > 100 && number <= 1000)
        {
            return FlyLevel.Level_2;
        }
        else
        {
            return FlyLevel.Level_3;
        }
    }
}
