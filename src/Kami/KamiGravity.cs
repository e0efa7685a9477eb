namespace Kami
{
    /// <summary>
    /// Where the board sits across the screen: centred, or moved to the left edge.
    /// </summary>
    public enum KamiGravity
    {
        Center,
        Left
    }
}
