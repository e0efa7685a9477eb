using UnityEngine;

namespace Start
{
    /// <summary>The scene table's OneStroke scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void OneStroke()
        {
        }
    }
}
