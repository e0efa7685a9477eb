using UnityEngine;

namespace Start
{
    /// <summary>
    /// The scene table: for each scene name the code loads, the root objects, their components and only
    /// the serialized values the code cannot run without. A scene not listed loads empty.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
        }
    }
}
