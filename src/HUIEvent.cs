/// <summary>
/// Holds a UI event ID and parameters. Clear resets the ID to None and m_inUse to false, and leaves
/// m_eventParams unchanged.
/// </summary>
public class HUIEvent
{
    public enUIEventID m_eventID;
    public stUIEventParams m_eventParams;
    public bool m_inUse;

    public void Clear()
    {
        m_eventID = enUIEventID.None;
        m_inUse = false;
    }
}
