using UnityEngine;

namespace Start
{
    /// <summary>The scene table's Plumber scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Plumber()
        {
        }
    }
}
