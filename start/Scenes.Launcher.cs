using UnityEngine;

namespace Start
{
    /// <summary>The scene table's Launcher scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Launcher()
        {
        }
    }
}
