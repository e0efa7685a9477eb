namespace UnrollBall
{
    /// <summary>
    /// A step to a neighbouring cell; grid y grows downward, so Up is y - 1.
    /// </summary>
    public enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }
}
