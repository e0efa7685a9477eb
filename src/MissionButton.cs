/*
 * Drives the missions button. While a mission reward is waiting, it shows a coin and loops a
 * rotating, pulsing light and a bounce-and-wobble of the button. Until the button has ever been
 * tapped, it also loops a light sweep across it. init picks both states; it runs on Start and
 * whenever the new-reward UI event fires (registered in Awake, removed in OnDestroy). Tapping logs
 * analytics, saves the tapped flag, stops the sweep and opens the mission screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MissionButton : MonoBehaviour
{
    public Image knifeLight;
    public Image lightBg;
    public Image coin;

    public GameObject missionBtn;
    /// <summary>
    /// Looping sequences for the reward light, the button bounce and the new-feature sweep. Each is
    /// kept so it can be checked before restarting or killed later.
    /// </summary>
    Sequence lightSequence;

    Sequence btnSequence;

    Sequence newFeatureSequence;
    void Awake()
    {
        HUIEventManager.Instance.AddUIEventListener(enUIEventID.TASK_NEW_REWARD, updateUI);
    }

    void OnDestroy()
    {
        HUIEventManager.Instance.RemoveUIEventListener(enUIEventID.TASK_NEW_REWARD, updateUI);
        if (lightSequence != null) lightSequence.Kill();
        if (btnSequence != null) btnSequence.Kill();
        if (newFeatureSequence != null) newFeatureSequence.Kill();
    }

    void Start()
    {
        init();
    }

    void Update()
    {

    }
    void init()
    {
        // Re-checked on every reward event, so an event raised after the last reward is claimed
        // stops the reward animation.
        if (TaskManager.GetInstance().hasNewReward())
        {
            showNewRewardAnim();
        }
        else
        {
            killBtnAnim();
        }

        if (HPrefs.GetValue<bool>("KEY_MISSION_CLICKED", false) == false)
        {
            showNewFeatureAnim();
        } else
        {
            killNewFeatureAnim();
        }
    }

    void showNewRewardAnim()
    {
        // Returns while the light loop is running, so repeated events don't start a second set of
        // sequences.
        if (lightSequence != null && lightSequence.IsPlaying())
        {
            return;;
        }
        float baseTime = 0.04f;
        coin.gameObject.SetActive(true);
        lightSequence = DOTween.Sequence();
        // Timeline with baseTime 0.04: the light turns 90 degrees linearly over 6.4s. At 1.2s the
        // scale tween's start sets scale 1 and it shrinks to 0.8 over 1.6s; at 3.2s it grows back
        // to 1 over 1.6s.
        lightSequence.Append(lightBg.transform.DOBlendableRotateBy(new Vector3(0,0,90), baseTime * 160,RotateMode.Fast).SetEase(Ease.Linear));
        lightSequence.Insert(baseTime *30, lightBg.transform.DOScale(new Vector3(0.8f,0.8f,0.8f), baseTime * 40).OnStart(()=>{
            lightBg.transform.localScale = Vector3.one;
        }));
        lightSequence.Insert(baseTime * 80, lightBg.transform.DOScale(new Vector3(1f, 1f, 1f), baseTime * 40).SetEase(Ease.Linear));
        // -1 loops forever, restarting from the beginning; killBtnAnim is what stops it.
        lightSequence.SetLoops(-1,LoopType.Restart);
        lightSequence.OnStart(()=>
        {
            lightBg.enabled = true;
        });
        lightSequence.OnComplete(()=>{
            lightBg.enabled = false;
        });
        btnSequence = DOTween.Sequence();
        // Bounce: scale goes to 0.8, 1.2 and 1 at 0.08s each, ending at 0.24s. The rotation to 15
        // degrees is inserted at 0.32s and ends at 0.40s, so the later appends start there: -10
        // until 0.56s, 5 until 0.72s, 0 at 0.80s. A 1s pause follows, making each loop 1.8s.
        btnSequence.Append(missionBtn.transform.DOScale(new Vector3(0.8f,0.8f,0.8f), baseTime*2));
        btnSequence.Append(missionBtn.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), baseTime * 2));
        btnSequence.Append(missionBtn.transform.DOScale(new Vector3(1f, 1f, 1f), baseTime * 2));
        btnSequence.Insert(baseTime *8, missionBtn.transform.DORotate(new Vector3(0, 0, 15), baseTime * 2, RotateMode.Fast));
        btnSequence.Append(missionBtn.transform.DORotate(new Vector3(0, 0, -10), baseTime * 4, RotateMode.Fast));
        btnSequence.Append(missionBtn.transform.DORotate(new Vector3(0, 0, 5), baseTime * 4, RotateMode.Fast));
        btnSequence.Append(missionBtn.transform.DORotate(new Vector3(0, 0, 0), baseTime * 2, RotateMode.Fast));
        btnSequence.AppendInterval(baseTime * 25);
        btnSequence.SetLoops(-1, LoopType.Restart);
        btnSequence.OnStart(() =>
        {
        });
        btnSequence.OnComplete(() =>
        {
        });
    }
    void showNewFeatureAnim()
    {
        if (newFeatureSequence != null && newFeatureSequence.IsPlaying())
        {
            return;
        }
        float baseTime = 0.04f;
        newFeatureSequence = DOTween.Sequence();
        // The tween's start places the sweep at x -99, then it moves to 120 over 0.2s, followed by
        // a 1s wait in each loop.
        newFeatureSequence.Append(knifeLight.transform.DOLocalMoveX(120, baseTime * 5).OnStart(()=>{
            knifeLight.transform.localPosition = new Vector3(-99,0,0);
        }));
        newFeatureSequence.AppendInterval(baseTime * 25);
        newFeatureSequence.SetLoops(-1, LoopType.Restart);
        newFeatureSequence.OnStart(()=> {
            knifeLight.enabled = true;
        });
        newFeatureSequence.OnComplete(()=> {
            knifeLight.enabled = false;
        });
    }

    public void updateUI(HUIEvent huiEvent)
    {
        init();
    }

    public void onMissionClicked()
    {
        var eventParams = new System.Collections.Generic.Dictionary<string, object>();
        // Records where the tap came from and whether a reward was waiting at the moment of the
        // tap.
        eventParams.Add("from",PelvavikSceneManager.IsHome() ? "home" : "gameplay");
        eventParams.Add("state", TaskManager.GetInstance().hasNewReward() ? "hascollect" :"nocollect");
        
        PbAnalytics.LogAppEvent(enFirebase.mission_click,eventParams);
        HPrefs.SetValue<bool>("KEY_MISSION_CLICKED",true);
        // Only the new-feature sweep stops here; the reward animation keeps running until init
        // finds no reward.
        killNewFeatureAnim();
        Pelvavik.Singleton<Pelvavik.ContextManager>.Instance.Push(new MissionContext());
    }

    void killBtnAnim()
    {
        // When both loops exist they are killed. The reset below always runs, because killing a
        // tween leaves the transforms wherever it stopped.
        if (lightSequence != null && btnSequence !=null)
        {
            lightSequence.Kill();
            btnSequence.Kill();
        }
        coin.gameObject.SetActive(false);
        lightBg.enabled = false;
        lightBg.transform.localScale = Vector3.one;
        missionBtn.transform.localScale = Vector3.one;
        missionBtn.transform.rotation = Quaternion.identity;
    }

    void killNewFeatureAnim()
    {
        // The sweep image is hidden directly because a killed sequence does not run its
        // OnComplete.
        if (newFeatureSequence != null)
        {
            newFeatureSequence.Kill();
        }
        knifeLight.enabled = false;
    }
   

}
