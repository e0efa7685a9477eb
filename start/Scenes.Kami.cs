using UnityEngine;

namespace Start
{
    /// <summary>The scene table's Kami scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Kami()
        {
        }
    }
}
