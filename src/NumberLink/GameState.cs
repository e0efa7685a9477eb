namespace NumberLink
{
    /// <summary>
    /// Input is taken only while Started; Ended once the level is solved.
    /// </summary>
    public enum GameState
    {
        Started,
        Ended
    }
}
