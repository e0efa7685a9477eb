namespace NumberLink
{
    /// <summary>
    /// The four neighbours of a cell. Cast to int it indexes NumberValue.values, so the order is the
    /// order of the four counts in the level JSON: Left, Top, Right, Bottom, the order the generator
    /// and the hint walk them in.
    /// </summary>
    public enum Direction
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
