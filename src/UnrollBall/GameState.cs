namespace UnrollBall
{
    /// <summary>
    /// Input is taken only while Started; Animing while a tile slides, Ended once the track is
    /// connected.
    /// </summary>
    public enum GameState
    {
        Started,
        Animing,
        Ended
    }
}
