using System.Collections.Generic;
using DG.Tweening;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen's continue card: the game played last with the section and level it goes on
/// with (HomeView.OnLastPlayContinueClick plays them). It shows only when that game is in the home
/// list and has a level to go on with; it grows in after the list's items and shrinks away before
/// they leave, or when closed.
/// </summary>
public class LastPlayOnHome : MonoBehaviour
{
    const float ANIM_TIME = 0.2f;

    public Image imgIcon;
    public Text txtGameName;
    public Text txtLevel;

    private bool hasLastPlay;

    public void InitLastPlay(List<ResponseGameInfo> gameInfos)
    {
        GameType type = GameData.GetLastPlayGame();
        ResponseGameInfo gameInfo = gameInfos.Find(s => s.EGameType == type);
        int level = GameData.GetLastPlayLevel(type);
        ResponseSection section = gameInfo == null ? null : gameInfo.GetSection(GameData.GetLastPlaySection(type));
        hasLastPlay = section != null && level >= 0;
        // Hidden until PlayEnterAnim.
        gameObject.SetActive(false);
        if (hasLastPlay)
        {
            imgIcon.sprite = GlobalGameController.Instance.GetGameIcon(type);
            txtGameName.text = gameInfo.GetName();
            txtLevel.text = string.Format("{0} - {1}", section.Name, level + 1);
        }
    }

    public void PlayEnterAnim()
    {
        if (!hasLastPlay)
        {
            return;
        }
        gameObject.SetActive(true);
        transform.localScale = Vector3.zero;
        transform.DOScale(1, ANIM_TIME);
    }

    public void PlayExitAnim()
    {
        transform.DOScale(0, ANIM_TIME).OnComplete(() => gameObject.SetActive(false));
    }
}
