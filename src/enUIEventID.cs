/// <summary>
/// UI event ids: Data_* when player data changed, UI_* for view actions, TASK_* for missions.
/// </summary>
public enum enUIEventID
{
    None,
    Data_HalfOverTime_Changed,
    Data_PlayerCoin_Changed,
    Data_PlayerExp_ChangeLog,
    Data_PlayerExp_Changed,
    Data_PlayerLevel_Changed,
    Data_UnLockNewGame,
    Data_UnLockSection,
    TASK_GAME_TIME_UPDATE,
    TASK_GAME_VIDEO_UPDATE,
    TASK_NEW_REWARD,
    UI_Close_Shop,
    UI_Disable_GameViewButtons,
    UI_Enable_GameViewUndoButton,
    UI_Game_Completed,
    UI_Game_Hint,
    UI_Game_Reset,
    UI_Game_Skip,
    UI_Game_Undo,
    UI_OnLoad_GameScene,
    UI_PAUSE_RED_DOT,
    UI_Refresh_UnLockGame,
    UI_Set_GameHitButtonInteractable,
    UI_Set_UndoButtonInteractable,
    UI_Skip_NewbieGuide,
}
