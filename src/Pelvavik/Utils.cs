namespace Pelvavik
{
    /// <summary>
    /// Kept as the target of the "using Utils = Pelvavik.Utils;" alias in HomeView; the helpers
    /// themselves are the global Utils, so that files importing Pelvavik find them without
    /// ambiguity.
    /// </summary>
    public static class Utils
    {
    }
}
