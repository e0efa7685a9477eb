/// <summary>
/// Per-cell data: the reward string a SlotCell shows as text and icon.
/// </summary>
public class SlotScrollData
{
    public string RewardStr;
}
