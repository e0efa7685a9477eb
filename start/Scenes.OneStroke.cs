using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>The scene table's OneStroke scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void OneStroke()
        {
            // The board: node and line positions are local to the game area's parent, so the area, the
            // line panel and the node panel share one canvas (1920 pixels to the camera's 10 units); the
            // area is the touch surface the finger line checks against.
            Host.Scenes["OneStrokeLevelLoader"] = () =>
            {
                Camera();
                GameObject canvas = OneStrokeCanvas();
                GameObject area = OneStrokePanel("GameArea", canvas, 1000);
                OneStrokeLevelLoader loader = new GameObject("OneStrokeLevelLoader").AddComponent<OneStrokeLevelLoader>();
                loader.nodeLinesPanel = OneStrokePanel("NodeLines", canvas, 0);
                loader.nodesPanel = OneStrokePanel("Nodes", canvas, 0);
                area.AddComponent<OneStrokeTouchManager>().gameAreaTransform = (RectTransform)area.transform;
                new GameObject("OneStrokeAreaUtils").AddComponent<OneStrokeAreaUtils>().gameAreaPanel = area;
                new GameObject("OneStrokeFingerLineController").AddComponent<OneStrokeFingerLineController>();
                new GameObject("OneStrokeGuideManager").AddComponent<OneStrokeGuideManager>();
            };

            // The level tool on the same grid: a press on a node draws the solution (OneStrokeLevelGenerator);
            // the save button writes the level (its result, whether the file was written, is dropped).
            Host.Scenes["OneStrokeLevelGenerator"] = () =>
            {
                Camera();
                GameObject canvas = OneStrokeCanvas();
                GameObject area = OneStrokePanel("GameArea", canvas, 1000);
                OneStrokeLevelGenerator generator = new GameObject("OneStrokeLevelGenerator").AddComponent<OneStrokeLevelGenerator>();
                generator.linesPanel = OneStrokePanel("Lines", canvas, 0);
                generator.nodesPanel = OneStrokePanel("Nodes", canvas, 0);
                new GameObject("OneStrokeAreaUtils").AddComponent<OneStrokeAreaUtils>().gameAreaPanel = area;
                Bind(generator, () => generator.save(), "save");
            };

            // The rules guide pages through one page per rule (more than one line, direction, trigger,
            // wormhole) under its scroll view's content.
            Host.Prefabs["View/OnestrokeUserGuideView"] = go =>
            {
                GameObject scroll = new GameObject("PageView", typeof(RectTransform), typeof(ScrollRect));
                scroll.transform.SetParent(go.transform, false);
                ScrollRect scrollRect = scroll.GetComponent<ScrollRect>();
                scrollRect.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
                scrollRect.content.SetParent(scroll.transform, false);
                for (int i = 0; i < 4; i++)
                    new GameObject("Page" + i, typeof(RectTransform)).transform.SetParent(scrollRect.content, false);
                OnestrokeUserGuideView view = go.AddComponent<OnestrokeUserGuideView>();
                view.pageView = scroll.AddComponent<PageView>();
                Bind(view, view.onCloseClicked);
            };
        }

        static GameObject OneStrokeCanvas()
        {
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            canvas.transform.localScale = Vector3.one * (10f / 1920);
            return canvas;
        }

        static GameObject OneStrokePanel(string name, GameObject canvas, float size)
        {
            GameObject panel = new GameObject(name, typeof(RectTransform));
            panel.transform.SetParent(canvas.transform, false);
            ((RectTransform)panel.transform).sizeDelta = new Vector2(size, size);
            return panel;
        }
    }
}
