using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rules of a Blendoku level type (clone, unorder, chaos, trap), shown the first time a level
/// of that type is played: one picture per type, indexed by the type number.
/// </summary>
public class BlendokuGuideView : AnimateView
{
    [SerializeField]
    Image imgGuide;

    public Sprite[] guideSprites;

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        base.OnEnter(context);
        imgGuide.sprite = guideSprites[BlendokuController.Instance.getGameType()];
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }

    public void OnBtnCloseClicked()
    {
        this.UIPopSelf(UIType.BlendokuGuideView);
    }
}
