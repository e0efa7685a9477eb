/*
 * Drives one square of a piece: it sets the main image colour, turns on the light overlay and the
 * hint marker, and can run an endless fade of both images.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BlocksCellController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	// Update is called once per frame
	void Update () {
		
	}

    public Image image;
    public Image lightImage;
    Sequence mySequence;
    public Image hintedImage;


    public void setColor(Color color)
    {
        image.color = color;
    }

    public void enableLight()
    {
        lightImage.enabled = true;
    }

    //渐渐变淡
    public void animFade()
    {
        // Both images fade to transparent over one second together, because the light tween is
        // inserted at time 0, then yoyo back in an endless loop.
        Sequence tweener = mySequence = DOTween.Sequence();
        tweener.Append(image.DOFade(0f, 1));
        tweener.Insert(0f, lightImage.DOFade(0f, 1));
        tweener.SetLoops(-1, LoopType.Yoyo);
    }

    public void stopAnim() {
        if (mySequence != null) {
            mySequence.Kill();
        }
    }

    public void showHintedImage() {
        hintedImage.enabled = true;
    }
}
