namespace Plumber
{
    /// <summary>
    /// Outcome of loading a level.
    /// </summary>
    public enum ELevelStatu
    {
        LoadLevelFailure,
        Success
    }
}
