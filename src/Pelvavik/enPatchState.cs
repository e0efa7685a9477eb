namespace Pelvavik
{
    /// <summary>
    /// How the start-up update ended.
    /// </summary>
    public enum enPatchState
    {
        Success,
        Failed,
        DOWNLOADSUCCESS,
    }
}
