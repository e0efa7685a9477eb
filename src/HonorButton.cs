/*
 * Shows the player's honor icon on a button, switches its Animator between the new-feature, change
 * and idle states, and opens the honor screen when tapped. Each time the button is enabled, init
 * resets its transforms and picks the new-feature or idle state from a saved click flag. On the
 * home screen init also records the current honor as the last one. In game view init leaves the
 * last honor alone, so showHonorChangedAnimIfNeed can compare the two and play the change
 * animation. animOnHonorChange then records the new honor, and animOnHonorChangeFinish restores
 * the transforms.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Pelvavik;

public class HonorButton : MonoBehaviour
{
    /// <summary>
    /// Indexed directly by honor index from HonorManager, so it needs one sprite per honor tier.
    /// </summary>
    public Sprite[] honorIcons;
    public Image knifeLight;
    public Image lightBg;
    public Image honor;

    public GameObject honorBtn;
    public GameObject honorChangeParticle;

    private Sequence newFeatureSequence;

    public Animator honorChangedAnimator;

    /// <summary>
    /// Chooses which honor init displays. True shows the last recorded honor, so a rise can be
    /// animated later; false shows the current honor and records it.
    /// </summary>
    public bool isGameView = false;

    void Awake()
    {
       
    }

    void OnDestroy()
    {
      
    }

    void Start()
       {
        
    }

    void Update()
    {

    }

    void OnEnable()
    {
        init();
    }

    /// <summary>
    /// Puts scale, rotation and the highlight images back to rest and hides the particle, so the
    /// next enable starts from a clean pose.
    /// </summary>
    void OnDisable()
    {
        resetUI(true);
    }

    /// <summary>
    /// resetParticle is false only from animOnHonorChangeFinish, which leaves the particle object
    /// active; init and OnDisable pass true.
    /// </summary>
    void resetUI(bool resetParticle)
    {
        lightBg.enabled = false;
        lightBg.transform.localScale = Vector3.one;
        honorBtn.transform.localScale = Vector3.one;
        honorBtn.transform.rotation = Quaternion.identity;
        knifeLight.enabled = false;

        if (resetParticle == true)
        {
            honorChangeParticle.SetActive(false);
        }
    }

    void init()
    {
        resetUI(true);
        // The new-feature animation is replayed on every enable until onHonorClicked saves this
        // flag.
        if (HPrefs.GetValue<bool>("KEY_HONOR_CLICKED", false) == false)
        {
            showNewFeatureAnim();
        } else {
            killNewFeatureAnim();
        }

        if (isGameView)
        {
            // lastHonor is not updated here, so the icon stays on the old tier until
            // animOnHonorChange swaps it.
            int lastHonor = HonorManager.getLastHonor();
            honor.sprite = honorIcons[lastHonor];
        } else {
            int currentHonor = HonorManager.getCurrentHonor();
            honor.sprite = honorIcons[currentHonor];
            // Recording the current honor means a later showHonorChangedAnimIfNeed finds no
            // difference. Example: last 2 and current 3 on the home screen shows icon 3 and stores
            // 3.
            HonorManager.setLastHonor(currentHonor);
        }
    }

    public void showHonorChangedAnimIfNeed()
    {

        int lastHonor = HonorManager.getLastHonor();
        int currentHonor = HonorManager.getCurrentHonor();

        // The old icon is shown first; animOnHonorChange swaps in the new one later.
        honor.sprite = honorIcons[lastHonor];

        if (lastHonor != currentHonor)
        {
            honorChangeParticle.SetActive(true);
            // The particle starts at once, but the honorChange animator state begins only when the
            // Timer registered with 1 fires; any exception from Play is swallowed.
            Timer.Register(1, () => {
                try {
                    honorChangedAnimator.Play("honorChange");
                } catch(Exception e)
                {

                }
            }, null, false,false);
        }
    }

    public void animOnHonorChange()
    {
        try
        {
            int currentHonor = HonorManager.getCurrentHonor();
            // Storing current as last marks the change as seen, so the next
            // showHonorChangedAnimIfNeed shows nothing unless the honor moves again.
            HonorManager.setLastHonor(currentHonor);
            honor.sprite = honorIcons[currentHonor];
            AudioManager.PlayOneShot(eAudioId.honor_up);
        } catch(Exception e)
        {
        }      
    }

    public void animOnHonorChangeFinish()
    {
        try
        {
            // Passes false, so the particle stays active while the transforms and highlight images
            // are reset.
            resetUI(false);
        } catch(Exception e) {
        }
    }

    private void showNewFeatureAnim()
    {
        honorChangedAnimator.Play("newFeature");
    }

    public void updateUI(HUIEvent huiEvent)
    {
        init();
    }

    public void onHonorClicked()
    {
        // The analytics source is gamepage or homepage, chosen by isGameView. The saved flag stops
        // the new-feature animation on later enables, and HonorContext opens the HonorView screen.
        PbAnalytics.LogAppEvent(enFirebase.honor_click, "from", isGameView ? "gamepage" : "homepage");
        HPrefs.SetValue<bool>("KEY_HONOR_CLICKED", true);
        killNewFeatureAnim();
        Singleton<ContextManager>.Instance.Push(new HonorContext());
    }

    private void killNewFeatureAnim()        
    {
        honorChangedAnimator.Play("New State");
    }


}
