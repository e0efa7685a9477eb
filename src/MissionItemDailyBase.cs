/*
 * Shared behaviour for daily mission rows: choosing reward sprites, switching between the claim
 * and go buttons, and animating completion and stars. interceptTouchObj is turned on when claim is
 * tapped. It is turned off again when the finish animation ends, or by either button-state method.
 * Derived rows call the protected helpers.
 */
using DG.Tweening;
using Pelvavik;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MissionItemDailyBase : MonoBehaviour
{
    public GoldInfoUI goldInfoUI;
    public Text Des;
    public Image iconReward;
    public Text textReward;
    public Text progress;
    public Image slider;
    public Button claim;
    public Button goNow;
    public GameObject animSecondPos;
    public GameObject animEndpos;
    public Text goldText;
    public GameObject panelAction;
    public GameObject panelFinish;

    public GameObject panelOneSprite;
    public StatuImage oneSprite;

    public GameObject oneSpriteStartPos;
    public GameObject oneSpriteEndPos;
    public Text oneSpriteDes;
    public Image oneSpriteImage;

    public Image[] stars;

    public Text targetDes;

    public GameObject interceptTouchObj;

    public GameObject starAnimPrefab;

    public void onClaimClicked()
    {
        enableInterceptTouch();
    }

    /// <summary>
    /// Picks a sprite by amount: below 100 loads coin1, 100 to 299 coin2, and 300 and above coin4.
    /// Example: 250 coins gives coin2. Resources.Load returns null if the path is not in a
    /// Resources folder.
    /// </summary>
    protected Sprite getCoinSprite(int coins)
    {
        if (coins < 100)
        {
            return Resources.Load<Sprite>("mission/gift-mis-coin1");
        } else if (coins >= 100 && coins < 300)
        {
            return Resources.Load<Sprite>("mission/gift-mis-coin2");
        } else if (coins >= 300 && coins < 500)
        {
            return Resources.Load<Sprite>("mission/gift-mis-coin4");
        } else
        {
            return Resources.Load<Sprite>("mission/gift-mis-coin4");
        }
    }

    protected Sprite getOneSprite(string sprite)
    {
        return Resources.Load<Sprite>("mission/gift-mis-free50");
    }
    public string GetRewardBigIco(string rewardStr)
    {
        return "gift-big-free50";
    }

    public void showFinishAnim()
    {

        // Timeline: the action panel shrinks to 0 over 0.4s. The finish panel is activated at
        // scale 0 and grows to 1.2 over 0.3s, holds 0.1s, then dips to 0.8 and settles at 1 over
        // 0.1s each, 1.0s in all. The end plays the star sound and turns off interceptTouchObj.
        Sequence finishAnimSequence = DOTween.Sequence();
        finishAnimSequence.Append(panelAction.transform.DOScale(Vector3.zero, 0.4f));
        finishAnimSequence.Append(panelFinish.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f).OnStart(() =>
        {
            panelFinish.SetActive(true);
            panelFinish.transform.localScale = Vector3.zero;
        }));
        finishAnimSequence.AppendInterval(0.1f);
        finishAnimSequence.Append(panelFinish.transform.DOScale(new Vector3(0.8f, 0.8f,0.8f), 0.1f));
        finishAnimSequence.Append(panelFinish.transform.DOScale(Vector3.one, 0.1f));
        finishAnimSequence.OnComplete(() =>
        {
            
        AudioManager.PlayOneShot(eAudioId.star);
            disableInterceptTouch();
        });
    }

    /// <summary>
    /// Both state methods also turn off interceptTouchObj, so refreshing a row clears any block
    /// left over from a claim.
    /// </summary>
    protected void showClaimAction()
    {
        panelAction.SetActive(true);
        panelFinish.SetActive(false);
        claim.gameObject.SetActive(true);
        goNow.gameObject.SetActive(false);
        disableInterceptTouch();
    }
	
    protected void showGoToAction()
    {
        panelAction.SetActive(true);
        panelFinish.SetActive(false);
        claim.gameObject.SetActive(false);
        goNow.gameObject.SetActive(true);
        disableInterceptTouch();
	}

    /// <summary>
    /// MissionPropAnimContext receives the sprite and onComplete and runs the animation in the
    /// screen it opens.
    /// </summary>
    protected void doOneSpriteAnim(Sprite sprite, System.Action onComplete)
    {
        Singleton<Pelvavik.ContextManager>.Instance.Push(new MissionPropAnimContext(sprite, onComplete));
    }

    /// <summary>
    /// Shows the first starCount stars and hides the rest. Example with 3 stars and starCount 2:
    /// stars 0 and 1 are on and star 2 is off. A count of 0 hides all, and a count above the array
    /// length shows all.
    /// </summary>
    protected void setStar(int starCount)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            if (i < starCount)
            {
                stars[i].enabled = true;
            } else
            {
                stars[i].enabled = false; ;
            }
        }
    }

    /// <summary>
    /// starIndex must lie within stars. At start the star is enabled at scale 0 and then grows to 1
    /// over 0.6s. On completion the star sound plays and starAnimPrefab is spawned as the star's
    /// child.
    /// </summary>
    protected void showStarAnim(int starIndex)
    {
        Sequence starSequence = DOTween.Sequence();
        starSequence.Append(stars[starIndex].transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.InFlash));
        starSequence.OnStart(() => {
            stars[starIndex].enabled = true;
            stars[starIndex].transform.localScale = Vector3.zero;
        }).SetEase(Ease.InFlash);
        starSequence.OnComplete(() => {
           
        AudioManager.PlayOneShot(eAudioId.star);
            GameObject.Instantiate(starAnimPrefab, stars[starIndex].transform);
        });
    }

    public void enableInterceptTouch()
    {
        interceptTouchObj.SetActive(true);
    }

    public void disableInterceptTouch()
    {
        interceptTouchObj.SetActive(false);
    }
}
