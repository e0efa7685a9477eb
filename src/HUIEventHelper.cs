/*
 * Static shortcuts over the HUIEventManager singleton. Paired Add and Remove methods bind handlers
 * to fixed UI event ids, and the dispatch methods raise events, some with a parameter or a delay.
 */
using Pelvavik;

public class HUIEventHelper
{
    /// <summary>
    /// To remove a handler, the caller must pass the same handler instance that was added.
    /// </summary>
    public static void AddUIEventListener(enUIEventID eventID, HUIEventManager.OnUIEventHandler onUIEventHandler)
    {
        Singleton<HUIEventManager>.Instance.AddUIEventListener(eventID, onUIEventHandler);
    }

    public static void RemoveUIEventListener(enUIEventID eventID, HUIEventManager.OnUIEventHandler onUIEventHandler)
    {
        Singleton<HUIEventManager>.Instance.RemoveUIEventListener(eventID, onUIEventHandler);
    }

    public static void AddHintListener(HUIEventManager.OnUIEventHandler onUIEventHandler)
    {
        AddUIEventListener(enUIEventID.UI_Game_Hint, onUIEventHandler);
    }

    public static void RemoveHintListener(HUIEventManager.OnUIEventHandler onUIEventHandler)
    {
        RemoveUIEventListener(enUIEventID.UI_Game_Hint, onUIEventHandler);
    }

    public static void AddResetListener(HUIEventManager.OnUIEventHandler onUIEventHandler)
    {
        AddUIEventListener(enUIEventID.UI_Game_Reset, onUIEventHandler);
    }

    public static void RemoveResetListener(HUIEventManager.OnUIEventHandler onUIEventHandler)
    {
        RemoveUIEventListener(enUIEventID.UI_Game_Reset, onUIEventHandler);
    }

    public static void AddSkipGuideListener(HUIEventManager.OnUIEventHandler onUIEventHandler)
    {
        AddUIEventListener(enUIEventID.UI_Skip_NewbieGuide, onUIEventHandler);
    }

    public static void RemoveSkipGuideListener(HUIEventManager.OnUIEventHandler onUIEventHandler)
    {
        RemoveUIEventListener(enUIEventID.UI_Skip_NewbieGuide, onUIEventHandler);
    }

    public static void DisableGameViewButtons()
    {
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Disable_GameViewButtons);
    }

    public static void SetGameHintButtonEnable(bool isEnable)
    {
        // The flag is carried in bool_param1 of the event parameters, so listeners of
        // UI_Set_GameHitButtonInteractable read it from there.
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Set_GameHitButtonInteractable, new stUIEventParams() { bool_param1 = isEnable });
    }

    /// <summary>
    /// Dispatch is scheduled through Timer.Register after delay seconds, 0.1 by default, so the
    /// event fires after the caller returns rather than during the call.
    /// </summary>
    public static void ShowGameUndoButton(float delay = 0.1f)
    {
        Timer.Register(delay,() => {
            Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Enable_GameViewUndoButton);
        });
    }

    public static void AddUndoListener(HUIEventManager.OnUIEventHandler onUIEventHandler)
    {
        AddUIEventListener(enUIEventID.UI_Game_Undo, onUIEventHandler);
    }

    public static void RemoveUndoListener(HUIEventManager.OnUIEventHandler onUIEventHandler)
    {
        RemoveUIEventListener(enUIEventID.UI_Game_Undo, onUIEventHandler);
    }

    /// <summary>
    /// Raises any event id with no parameters.
    /// </summary>
    public static void DispatchUIEvent(enUIEventID enUIEventID)
    {
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID);
    }
}
