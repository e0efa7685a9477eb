using UnityEngine;

namespace Start
{
    /// <summary>The scene table's Tangram scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Tangram()
        {
        }
    }
}
