using UnityEngine;

namespace Start
{
    /// <summary>The scene table's Blendoku scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Blendoku()
        {
        }
    }
}
