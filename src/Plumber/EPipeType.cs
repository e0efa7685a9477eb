namespace Plumber
{
    /// <summary>
    /// Role of a pipe: an ordinary pipe the player turns, a source (First) or a destination (Last).
    /// </summary>
    public enum EPipeType
    {
        Normal,
        First,
        Last
    }
}
