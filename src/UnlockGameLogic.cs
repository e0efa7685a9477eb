/*
 * Pushes the unlock-new-game dialog over the home context when UIQueueTempData has a game waiting
 * to unlock; setting the static PauseShow holds it back.
 */
using UnityEngine;
using Pelvavik;

public class UnlockGameLogic : BaseMonoSingleton<UnlockGameLogic>, IDiaplayDialog
{
    public static bool PauseShow;

    public bool NeedShow()
    {
        if (PauseShow) return false;
        return PelvavikSceneManager.IsHome() && ContextManager.Instance.IsTargetContext(new HomeContext()) && UIQueueTempData.HasWaitShowUnlockGame();
    }

    public bool Show()
    {
        if (NeedShow())
        {
            // The game comes from GetWaitUnlockGame, which NeedShow has just confirmed is waiting.
            ContextManager.Instance.Push(new UnLockNewGameContext(UIQueueTempData.GetWaitUnlockGame()));
            return true;
        }
        return false;
    }
}
