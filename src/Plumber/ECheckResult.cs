namespace Plumber
{
    /// <summary>
    /// Outcome of a level check: solved, or the first thing found wrong.
    /// </summary>
    public enum ECheckResult
    {
        Success,
        /// <summary>The pipes hold no source or no destination.</summary>
        DataError,
        /// <summary>An opening of a pipe meets no opening of the next cell's pipes.</summary>
        Leak,
        /// <summary>A pipe gets no water from any source.</summary>
        Unconnected,
        /// <summary>A destination gets water of another colour than its own.</summary>
        WrongColor
    }
}
