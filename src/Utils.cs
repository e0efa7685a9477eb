using System;
using UnityEngine;

/// <summary>
/// Component and string helpers, called as Utils.X(...) or as extension methods.
/// </summary>
public static class Utils
{
    /// <summary>
    /// The object's T, added when it has none.
    /// </summary>
    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        if (component == null)
        {
            component = gameObject.AddComponent<T>();
        }
        return component;
    }

    public static T GetOrAddComponent<T>(this Transform transform) where T : Component
    {
        return GetOrAddComponent<T>(transform.gameObject);
    }

    /// <summary>
    /// The enum value with this name (case-sensitive).
    /// </summary>
    public static T ToEnum<T>(this string value) where T : struct
    {
        return (T)Enum.Parse(typeof(T), value);
    }
}
