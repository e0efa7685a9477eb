using UnityEngine;
using UnrollBall;

namespace Start
{
    /// <summary>The scene table's UnrollBall scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void UnrollBall()
        {
            // The game: the board, the controller that loads the current level and runs the guide (its
            // hand), and the sprite lists. cellSize stays 0 so the first level sizes the board.
            Host.Scenes["UnrollBallGame"] = () =>
            {
                UnrollBallGame game = UnrollBallBoard<UnrollBallGame>("UnrollBallGame");
                game.ballPrefab = Resources.Load<GameObject>("UnrollBall/Ball");
                game.circlePointOffset = 0.3f;
                new GameObject("UnrollBallGameController").AddComponent<UnrollBallGameController>().handPrefab =
                    Resources.Load<GameObject>("UnrollBall/GuideHand");
            };
            // The level tool: a 4x4 board with the counts its dropdowns show first (blanks 2, path 4,
            // decoys 0); the saved levels are kept by a helper beside the controller, whose buttons
            // generate, find the path, fill, shuffle, save and preview.
            Host.Scenes["UnrollBallLevelGenerator"] = () =>
            {
                LevelGenerator generator = UnrollBallBoard<LevelGenerator>("LevelGenerator");
                generator.cellSize = 4;
                generator.emptyCellCount = 2;
                generator.pathPointCount = 4;
                LevelGeneratorController controller = new GameObject("LevelGeneratorController", typeof(LevelDataHelper)).AddComponent<LevelGeneratorController>();
                Buttons(controller, controller.GenerateLevel, controller.FindPath, controller.FillEmptyCell, controller.ShufflePointsOnPath,
                    controller.SaveLevel, controller.PreviewLevel);
            };
            // The tool's preview of the saved levels, with its buttons (previous, next, hint, reset,
            // check, delete, the order panel's open, reorder and close, back).
            Host.Scenes["UnrollBallLevelPreview"] = () =>
            {
                UnrollBallGame game = UnrollBallBoard<UnrollBallGame>("UnrollBallGame");
                game.ballPrefab = Resources.Load<GameObject>("UnrollBall/Ball");
                game.circlePointOffset = 0.3f;
                GamePreview preview = new GameObject("GamePreview", typeof(LevelDataHelper)).AddComponent<GamePreview>();
                Buttons(preview, preview.PrevLevel, preview.NextLevel, preview.LevelHints, preview.ResetLevel, preview.CheckLevelConnection,
                    preview.DeleteCurrentLevel, preview.AdjustLevelOrder, preview.ReorderLevel, preview.CloseLevelPanel, preview.Back);
            };
            // A tile: its line, lock, hint and hole pictures, shown by the code when needed.
            Host.Prefabs["UnrollBall/Item"] = go =>
            {
                go.AddComponent<SpriteRenderer>();
                SquareItem item = go.AddComponent<SquareItem>();
                item.lineObj = UnrollBallChild(go, "line", true);
                item.lockObj = UnrollBallChild(go, "lock", false);
                item.hintObj = UnrollBallChild(go, "hint", false);
                item.holeObj = UnrollBallChild(go, "hole", false);
            };
            Host.Prefabs["UnrollBall/Ball"] = go => go.AddComponent<SpriteRenderer>();
            Host.Prefabs["UnrollBall/GuideHand"] = go =>
            {
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<GuideHand>();
            };
        }

        /// <summary>The camera, a board of the given type with its square background and tile prefabs, and
        /// the tile line sprites in ItemType order (the hint sprites load under the same names).</summary>
        static T UnrollBallBoard<T>(string name) where T : UnrollBallBaseGame
        {
            Camera();
            T board = new GameObject(name).AddComponent<T>();
            board.squareBg = UnrollBallChild(board.gameObject, "squareBg", true);
            board.itemPrefab = Resources.Load<GameObject>("UnrollBall/Item");
            board.itemHelprPrefab = Resources.Load<GameObject>("UnrollBall/ItemHelper");
            board.squarePercentOfScreen = 0.9f;
            board.squarePadding = 0.1f;
            board.itemMargin = 0.05f;

            GameObject sprites = new GameObject("ItemSprites");
            string[] names = System.Enum.GetNames(typeof(ItemType));
            Sprite[] itemSprites = new Sprite[names.Length];
            for (int i = 0; i < names.Length; i++) itemSprites[i] = Resources.Load<Sprite>("UnrollBall/" + names[i]);
            sprites.AddComponent<ItemSpriteHelper>().itemSprites = itemSprites;
            sprites.AddComponent<ItemHintSprites>();
            return board;
        }

        static GameObject UnrollBallChild(GameObject parent, string name, bool active)
        {
            GameObject child = new GameObject(name, typeof(SpriteRenderer));
            child.transform.SetParent(parent.transform, false);
            child.SetActive(active);
            return child;
        }
    }
}
