/*
 * Announcement popup for a newly unlocked game. OnEnter caches the context, shows the game's name
 * and icon, plays the unlock sound and broadcasts UI_Refresh_UnLockGame with the game name. Play
 * routes to the game the same way the unlock popup does. Close pops this view and then shows the
 * next queued dialog if an unlocked game is still waiting.
 */
using Pelvavik;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnLockNewGameView : AnimateView
{
    UnLockNewGameContext unLockNewGameContext;
    [SerializeField]
    Text txtGameName;
    [SerializeField]
    StatuImage StatuImage;

    public override void OnEnter(BaseContext context)
    {
        unLockNewGameContext = (UnLockNewGameContext)context;
        SetActive(true);
        base.OnEnter(context);
        InitUI();
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Refresh_UnLockGame, new stUIEventParams() { str_gameType = unLockNewGameContext.GameName });
    }
    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
    }
    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }
    public void InitUI()
    {
        GameType GameType = unLockNewGameContext.GameName.ToGameType();
        ResponseGameInfo gameInfo = GameConfig.GetGameInfo(GameType);
        // When no game info exists, the name and icon keep their scene values, but the unlock
        // sound still plays.
        if (gameInfo != null)
        {
            txtGameName.text = GameConfig.GetLocalDisplayName(GameType);
            StatuImage.SetSprite(LocalGlobalSetting.UIGameInfo.TryGet(GameType).IcoName);
        }
        AudioManager.PlayOneShot(eAudioId.unlock);
    }
    public void OnBtnPlayGameClicked()
    {
        PbAnalytics.LogAppEvent(enFirebase.POPUP_unlock, new Dictionary<string, object>{
            {"click","play"},
        });
        nextToAction();
    }
    /// <summary>
    /// Reads LevelManager.gameType, which the context constructor set. A trial record is added only
    /// when the game is not permanently unlocked, and routing then depends on the scene and on the
    /// count of completed levels.
    /// </summary>
    void nextToAction()
    {
        var gameType = LevelManager.gameType.ToString();
        if (!GameData.GetGameUnLockData().IsUnlock(gameType))
        {
            GameData.GetTempGameUnlockData().DoUnlockGame(gameType, enUnlockGameType.trial, true);
        }

        if (PelvavikSceneManager.IsGame())
        {
            UIPopSelf();
            return;
        }

        if (GameData.GetAllCompletedLevelsCount(LevelManager.gameType) > 0)
        {
            Singleton<ContextManager>.Instance.PopAll();
            Timer.Register(0.45f, () =>
            {
                Singleton<ContextManager>.Instance.Push(new SectionSelectContext());
            });
        }
        else
        {
            LevelManager.playNewbieLevel(LevelManager.gameType);
        }
    }


    public void OnBtnCloseClicked()
    {
        PbAnalytics.LogAppEvent(enFirebase.POPUP_unlock, "click", "close");
        UIPopSelf(UIType.UnLockNewGameView);
        // Checked after popping, so a waiting dialog is shown once this popup is gone.
        if (UIQueueTempData.HasWaitShowUnlockGame())
        {
            MonoSingleton<DialogLogic>.Instance.DisplayDialog();
        }
    }
}
