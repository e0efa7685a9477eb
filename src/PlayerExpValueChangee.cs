/// <summary>
/// One experience gain for the settlement screen to replay: experience before and after (after may
/// pass the next level's amount), the level before, and the coins before any level-up payment.
/// </summary>
public class PlayerExpValueChangee
{
    public long BeforeValue;
    public long AfterValue;
    public int CurrentLevel;
    public int OldCoin;
}
