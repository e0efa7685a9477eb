namespace Plumber
{
    /// <summary>
    /// A side of a grid cell, in clockwise order, so one turn of a pipe moves each opening to the
    /// next value.
    /// </summary>
    public enum EDirection
    {
        North,
        East,
        South,
        West
    }
}
