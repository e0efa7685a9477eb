/*
 * Popup that shows the player's current level number; the view is activated before the base enter
 * runs and is hidden only when its exit animation ends.
 */
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelView : AnimateView
{
    [SerializeField]
    Text playerLevel;

    private void InitUi()
    {
        this.playerLevel.text = GameData.GetPlayerData().Level.ToString();
    }

    public override void OnEnter(BaseContext context)
    {
        SetActive(true);
        base.OnEnter(context);

        this.InitUi();
    }

    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
    }

    protected override void OnExitAnimateEnd(BaseContext context)
    {
        SetActive(false);
    }
}
