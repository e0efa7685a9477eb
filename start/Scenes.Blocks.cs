using UnityEngine;

namespace Start
{
    /// <summary>The scene table's Blocks scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Blocks()
        {
        }
    }
}
