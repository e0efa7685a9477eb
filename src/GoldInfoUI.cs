/*
 * Pulses the gold icon in the coin header while coins fly in.
 */
using UnityEngine;
using DG.Tweening;
using Pelvavik;
using UnityEngine.UI;

public class GoldInfoUI : MonoBehaviour
{
    public Image goldImage;
	void Start()
    {
		
	}
	void Update()
    {
		
	}

    /// <summary>
    /// 播放金币达到预定目的的animTime秒的动画
    /// </summary>
    /// <param name="animTime"></param>
    public void showCoinReachAnim(float animTime)
    {
        float secondsPerAnim = 0.1f;
        float animRatio = animTime / secondsPerAnim;
        int popuAnimTimes = Mathf.RoundToInt(animRatio);
        // Loop count is animTime / 0.1 rounded up: 0.53 s gives 5.3, rounded to 5, then raised to
        // 6; 0.5 s stays 5. Each loop scales to 1.4 and back over 0.1 s.
        if(animRatio > popuAnimTimes && !Mathf.Approximately(animRatio, popuAnimTimes))
        {
            popuAnimTimes++;
        }
        Sequence sequence = DOTween.Sequence();
        sequence.Append(goldImage.transform.DOScale(1.4f, secondsPerAnim / 2f));
        sequence.Append(goldImage.transform.DOScale(1f, secondsPerAnim / 2f));
        sequence.SetLoops(popuAnimTimes);
    }
}
