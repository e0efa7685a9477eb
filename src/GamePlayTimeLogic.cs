/*
 * Keeps play-time counters through a timer registered in Start, adding 1 to each counter per tick,
 * and offers the rate-us dialog once the session counter reaches 900 in the game scene.
 * Application pause stops and resumes the timer, and each focus change updates the player's last
 * online time. DoRateUs sets IsRateus, which stops the session counter from growing.
 */
using UnityEngine;
using Pelvavik;
using System;

public class GamePlayTimeLogic : BaseMonoSingleton<GamePlayTimeLogic>, IDiaplayDialog
{
    Timer gameTimeTimer;
    Timer singleGameTimeTimer;

    /// <summary>
    /// Static and never saved, so it counts ticks for this process only and is shared by all
    /// instances.
    /// </summary>
    static int singleTime = 0;
    public static int SingleTime { get { return singleTime; } private set { singleTime = value; } }


    private void Start()
    {
        gameTimeTimer = Timer.Register(1, () =>
        {
            SingleTime++;
            // Writes the stored play time as the current GameData.GamePlayTime plus one.
            HPrefs.SetValue<int>("PUZZLEBOX_GAMEDATA_PLAYTIME", GameData.GamePlayTime + 1);
            if (!GameData.IsRateus)
            {
                GameData.SingleGamePlayTime = GameData.SingleGamePlayTime + 1;
            }
            // When a day or more has passed since TodayOnlineMoment, the daily counter restarts at
            // 0 and the moment moves to now, so the increment below makes it 1.
            double days = DateTime.Now.GetToTatalDays(GameData.TodayOnlineMoment);
            if (days >= 1)
            {
                GameData.TodayOnlineTime = 0;
                GameData.TodayOnlineMoment = DateTime.Now;
            }
            GameData.TodayOnlineTime = GameData.TodayOnlineTime + 1;
        }, null, true);
    }

    public void ResetSingleGamePlayTime()
    {
        GameData.SingleGamePlayTime = 0;
    }

    void PauseSingleGamePlayTime()
    {
        if (singleGameTimeTimer != null) singleGameTimeTimer.Pause();
    }

    void OnApplicationPause(bool pause)
    {
        if (gameTimeTimer != null) { if (pause) gameTimeTimer.Pause(); else gameTimeTimer.Resume(); }
        if (singleGameTimeTimer != null) { if (pause) singleGameTimeTimer.Pause(); else singleGameTimeTimer.Resume(); }
    }

    void OnApplicationFocus(bool focus)
    {
        GameData.GetPlayerActiveData().UpdateLastOnlineTime();
    }

    void CancelSingleGamePlayTimer()
    {
        if (singleGameTimeTimer != null)
        {
            singleGameTimeTimer.Cancel();
        }
    }

    public void DoRateUs()
    {
        CancelSingleGamePlayTimer();
        // With IsRateus set, the tick no longer raises SingleGamePlayTime from the 0 set here, so
        // NeedShow's 900 threshold is not reached again.
        GameData.IsRateus = true;
        GameData.SingleGamePlayTime = 0;
        Application.OpenURL(LocalGlobalSetting.RATEUS_URL);
    }

    public bool Show()
    {
        if (NeedShow())
        {
            ContextManager.Instance.Push(new HavingFunContext());
            return true;
        }
        return false;
    }

    public bool NeedShow()
    {
        return GameData.SingleGamePlayTime >= 900 && PelvavikSceneManager.IsGame();
    }
}
