using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day of the new-player reward popup: the day's reward icon (the sprite of rewardSprites
/// named by the reward's new-player icon) and text, marked claimed for days already claimed and
/// today for the day that the next claim pays.
/// </summary>
public class NewPlayerDayItem : MonoBehaviour
{
    public Image imgReward;
    public Text txtReward;
    public GameObject goClaimed;
    public GameObject goToday;

    public void init(int dayIndex, Sprite[] rewardSprites)
    {
        string rewardStr = MonoSingleton<ServerConfig>.Instance.GetServerData().newPlayerReward.GetRewards().TryGet(dayIndex);
        if (rewardStr != null)
        {
            string icoName = rewardStr.GetRewardIco(true);
            imgReward.sprite = System.Array.Find(rewardSprites, s => s != null && s.name == icoName);
            txtReward.text = rewardStr.GetRewardDescForNewPlayer();
        }
        int claimedDays = GameData.GetNewPlayerRewardsTimes();
        goClaimed.SetActive(dayIndex < claimedDays);
        goToday.SetActive(dayIndex == claimedDays);
    }
}
