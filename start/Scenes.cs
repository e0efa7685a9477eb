using UnityEngine;

namespace Start
{
    /// <summary>
    /// The scene table: for each scene name the code loads, the root objects, their components and only
    /// the serialized values the code cannot run without. A scene not listed loads empty.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>The Blowfish key and iv of the bundled level data (GameLauncher's serialized fields).</summary>
        public const string LevelKey = "PuzzleHubLevelKey", LevelIv = "HubIV-01";

        public static void Register()
        {
            Launcher();
            Blocks();
            Tangram();
            Blendoku();
            OneStroke();
            NumberLink();
            UnrollBall();
            Plumber();
            Kami();
            Views();
            GameViews();
            ShopViews();
            // Sudoku generator tool: its buttons call genEnd, genStart and save; the cell template shows
            // its digit in child 0.
            Host.Scenes["SudokuGen"] = () =>
            {
                SudokuGen gen = new GameObject("SudokuGen").AddComponent<SudokuGen>();
                gen.cell = new GameObject("cell");
                new GameObject("Text", typeof(UnityEngine.UI.Text)).transform.SetParent(gen.cell.transform);
            };
        }
    }
}
