/// <summary>
/// State of the slot-machine icon on Home: not yet checked, reward ready, or waiting.
/// </summary>
public enum SlotIconState
{
    INIT,
    Ready,
    NotReady,
}
