using NumberLink;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    /// <summary>The scene table's NumberLink scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void NumberLink()
        {
            // The game: the board and its controller, whose handlers the board's two events call.
            Host.Scenes["NumberLinkGame"] = () =>
            {
                NumberLinkGame game = NumberLinkBoard<NumberLinkGame>("NumberLinkGame");
                NumberLinkGameController controller = new GameObject("NumberLinkGameController").AddComponent<NumberLinkGameController>();
                controller.numberLinkGame = game;
                game.successEvent = new UnityEvent();
                game.successEvent.AddListener(controller.OnGameSuccess);
                game.gameMesssageEvent = new GameMessageEvent();
                game.gameMesssageEvent.AddListener(controller.OnGameMessage);
            };
            // The level tool: the board is made first so that it has started when the controller's
            // dropdowns first call it; the saved levels are kept by a helper beside the controller,
            // whose buttons generate, link, save and preview.
            Host.Scenes["NumberLinkLevelGenerator"] = () =>
            {
                LevelGenerator generator = NumberLinkBoard<LevelGenerator>("LevelGenerator");
                GameObject tool = new GameObject("GeneratorController", typeof(NumberLinkLevelHelper));
                GeneratorController controller = tool.AddComponent<GeneratorController>();
                controller.levelGenerator = generator;
                Buttons(controller, controller.GeneratePoint, controller.LinkNumber, controller.SaveLevel, controller.PreviewLevel);
            };
            // The tool's preview of the saved levels, with its buttons (previous, next, delete, reset,
            // hint, the order panel's open, swap and close, back).
            Host.Scenes["NumberLinkLevelPreview"] = () =>
            {
                NumberLinkGame game = NumberLinkBoard<NumberLinkGame>("NumberLinkGame");
                GameObject tool = new GameObject("PreviewController", typeof(NumberLinkLevelHelper));
                NumberLinkPreviewController preview = tool.AddComponent<NumberLinkPreviewController>();
                preview.linkGame = game;
                game.successEvent = new UnityEvent();
                game.successEvent.AddListener(preview.OnGameSuccess);
                Buttons(preview, preview.PreviewLevel, preview.NextLevel, preview.DeleteCurrentLevel, preview.ResetLevel, preview.ShowLevelHint,
                    preview.LevelOrderSetting, preview.ChangeLevelOrder, preview.CloseSetting, preview.Back);
            };
            Host.Prefabs["NumberLink/Line"] = go =>
            {
                go.AddComponent<LineRenderer>().positionCount = 2;
                go.AddComponent<LineItem>();
            };
        }

        /// <summary>A board on a camera canvas (1920 canvas pixels fill the camera's height): a 1000-pixel
        /// square background that it measures, the prefabs of a number and a line, the touch line and
        /// two line colours that tell hint lines from the player's.</summary>
        static T NumberLinkBoard<T>(string name) where T : BaseGameLevel
        {
            Camera();
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            canvas.transform.localScale = Vector3.one * (10f / 1920f);
            GameObject bg = new GameObject("bg", typeof(RectTransform), typeof(Image));
            bg.transform.SetParent(canvas.transform, false);
            bg.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, 1000);

            T board = new GameObject(name).AddComponent<T>();
            board.bg = bg.GetComponent<Image>();
            board.itemPrefab = Resources.Load<GameObject>("NumberLink/NumberItem");
            board.linePrefab = Resources.Load<GameObject>("NumberLink/Line");
            board.touchLine = new GameObject("touchLine");
            board.touchLine.AddComponent<LineRenderer>().positionCount = 2;
            board.cellSize = 5;
            board.lineNormalColor = Color.white;
            if (board is NumberLinkGame game)
            {
                game.lineHintColor = new Color(1f, 0.8f, 0.2f);
            }
            return board;
        }
    }
}
