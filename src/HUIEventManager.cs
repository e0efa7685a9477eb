using System.Collections.Generic;
using Pelvavik;

/// <summary>
/// Delivers UI events to the listeners of each event id. Events come from a pool; each dispatch
/// takes one that is not in use, so a listener may dispatch again while it runs.
/// </summary>
public class HUIEventManager : Singleton<HUIEventManager>
{
    public delegate void OnUIEventHandler(HUIEvent e);

    private Dictionary<enUIEventID, OnUIEventHandler> mHandlers = new Dictionary<enUIEventID, OnUIEventHandler>();
    private List<HUIEvent> mEventPool = new List<HUIEvent>();

    public void AddUIEventListener(enUIEventID eventID, OnUIEventHandler handler)
    {
        OnUIEventHandler handlers;
        mHandlers.TryGetValue(eventID, out handlers);
        mHandlers[eventID] = handlers + handler;
    }

    public void RemoveUIEventListener(enUIEventID eventID, OnUIEventHandler handler)
    {
        OnUIEventHandler handlers;
        if (mHandlers.TryGetValue(eventID, out handlers))
        {
            mHandlers[eventID] = handlers - handler;
        }
    }

    public void DispatchUIEvent(enUIEventID eventID)
    {
        DispatchUIEvent(eventID, new stUIEventParams());
    }

    /// <summary>
    /// Calls the listeners registered when the dispatch starts, in the order they were added.
    /// </summary>
    public void DispatchUIEvent(enUIEventID eventID, stUIEventParams eventParams)
    {
        OnUIEventHandler handlers;
        if (!mHandlers.TryGetValue(eventID, out handlers) || handlers == null)
        {
            return;
        }
        HUIEvent uiEvent = GetEvent();
        uiEvent.m_eventID = eventID;
        uiEvent.m_eventParams = eventParams;
        handlers(uiEvent);
        uiEvent.Clear();
    }

    private HUIEvent GetEvent()
    {
        HUIEvent uiEvent = mEventPool.Find(e => !e.m_inUse);
        if (uiEvent == null)
        {
            uiEvent = new HUIEvent();
            mEventPool.Add(uiEvent);
        }
        uiEvent.m_inUse = true;
        return uiEvent;
    }
}
