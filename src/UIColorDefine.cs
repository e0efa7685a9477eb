using UnityEngine;

/// <summary>
/// Shared UI colors.
/// </summary>
public static class UIColorDefine
{
    /// <summary>
    /// Background of a game item with no color of its own.
    /// </summary>
    public static readonly Color Color1 = new Color(0.6f, 0.6f, 0.6f, 1f);
}
