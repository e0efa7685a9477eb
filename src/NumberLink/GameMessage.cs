namespace NumberLink
{
    /// <summary>
    /// Status sent through NumberLinkGame.gameMesssageEvent after each change of the lines.
    /// </summary>
    public enum GameMessage
    {
        None,
        LineCrossed,
        LineLimitExceeded,
        NumberNotAllLinked
    }
}
