using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>The scene table's Tangram scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Tangram()
        {
            // The board, in world units (the camera sees 5.625 x 10): the square board above the
            // tray. The loader, the layout helper and the guide sit on one object; the guide's
            // target shape and hand are made by the engine, and so are the piece prefab's mesh,
            // PieceController and out-rectangle child as the code looks them up. The loader divides
            // by its texture count, so it holds one.
            Host.Scenes["TangramLevelLoader"] = () =>
            {
                Camera();
                GameObject root = new GameObject("TangramLevelLoader");
                TangramAreaUtils area = root.AddComponent<TangramAreaUtils>();
                area.gameAreaPanel = TangramPanel("GameArea", null, new Vector2(0, 0.8f), new Vector2(5.2f, 5.2f));
                area.selectAreaPanel = TangramPanel("SelectArea", null, new Vector2(0, -3.4f), new Vector2(5.4f, 2.6f));
                TangramLevelLoader loader = root.AddComponent<TangramLevelLoader>();
                loader.piecePrefab = Resources.Load<GameObject>("Tangram/Piece");
                loader.pieceTextures = new Texture[] { new Texture2D(64, 64) };
                root.AddComponent<TangramGuideManager>();
            };

            // Level design tool, on a canvas in screen pixels (the camera sees 1080 x 1920): the
            // level list (generate, load, convert, select, save, exchange, insert; a row per level
            // with its outline preview, tick and edit button) and the editor panel, hidden until a
            // row is edited: a 990-pixel grid of nodes to click pieces into (the line and row line
            // prefabs are made by the engine), and TouchManager's right-click undo and obstacle
            // marking over the square between the outer nodes' middles. Their buttons are bound to the
            // selector's and the editor's public methods, a node's to its OnNodeClicked; what is typed
            // in their fields shows in their Text fields.
            Host.Scenes["TangramLevelSelector"] = () =>
            {
                Camera();
                new GameObject("TangramAreaUtils").AddComponent<TangramAreaUtils>();
                GameObject canvas = TangramPanel("Canvas", null, Vector2.zero, new Vector2(1080, 1920));
                canvas.AddComponent<Canvas>().worldCamera = UnityEngine.Camera.main;
                canvas.transform.localScale = Vector3.one * (10f / 1920);
                GameObject root = TangramPanel("TangramLevelSelector", canvas, Vector2.zero, new Vector2(1080, 1920));
                TangramLevelSelector selector = root.AddComponent<TangramLevelSelector>();
                selector.levelGenerator = root.AddComponent<TangramLevelGenerator>();

                selector.selectPanel = TangramPanel("SelectPanel", root, Vector2.zero, new Vector2(1080, 1920));
                GameObject list = TangramPanel("ScrollList", selector.selectPanel, new Vector2(0, -100), new Vector2(1080, 1500));
                GameObject content = TangramPanel("Content", list, Vector2.zero, new Vector2(1080, 1500));
                GridLayoutGroup rows = content.AddComponent<GridLayoutGroup>();
                rows.cellSize = new Vector2(1080, 300);
                rows.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                rows.constraintCount = 1;
                selector.ScrollList = list.AddComponent<LoopVerticalScrollRect>();
                selector.ScrollList.content = content.GetComponent<RectTransform>();
                selector.ScrollList.viewport = list.GetComponent<RectTransform>();
                selector.ScrollList.prefabSource.prefabName = "Tangram/TangramLevelSelectorItem";

                selector.modifyPanel = TangramPanel("ModifyPanel", root, Vector2.zero, new Vector2(1080, 1920));
                selector.modifyPanel.SetActive(false);
                TangramLevelGenerator2 editor = selector.modifyPanel.AddComponent<TangramLevelGenerator2>();
                editor.cells = TangramPanel("Cells", selector.modifyPanel, new Vector2(0, 100), new Vector2(990, 990));
                editor.cells.AddComponent<GridLayoutGroup>();
                selector.modifyPanel.AddComponent<TouchManager>().cellAreaPanel = TangramPanel("CellArea", selector.modifyPanel, new Vector2(0, 100), new Vector2(900, 900));
                editor.nodePrefab = Resources.Load<GameObject>("Tangram/TangramGeneratorNode");
                Buttons(selector, selector.clear, selector.generateNewData, selector.selectFront50, selector.selectFront100,
                    selector.loadData, selector.convertLevelData, selector.showOnlySelected, selector.save, selector.exchange, selector.insert);
                Typed(selector, "chapterCount", "pieceCount", "oriIndexText", "newIndexText");
                Buttons(editor, editor.setCellCount, editor.clear, editor.save, editor.back);
                Typed(editor, "cellCountView");
            };
            // A row takes the list's ScrollCellIndex message.
            Host.Prefabs["Tangram/TangramLevelSelectorItem"] = go =>
            {
                TangramLevelSelectorItem item = go.AddComponent<TangramLevelSelectorItem>();
                Bind(item, item.onChecked, "toggle");
                Bind(item, item.modifyButtonClicked);
            };
            Host.Prefabs["Tangram/TangramGeneratorNode"] = go =>
            {
                TangramGeneratorNodeController node = go.AddComponent<TangramGeneratorNodeController>();
                Bind(node, node.OnNodeClicked);
            };
        }

        /// <summary>A panel of the given size centred at position in its parent (none: in the world).</summary>
        static GameObject TangramPanel(string name, GameObject parent, Vector2 position, Vector2 size)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.GetComponent<RectTransform>().sizeDelta = size;
            go.transform.localPosition = position;
            return go;
        }
    }
}
