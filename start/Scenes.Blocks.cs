using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>The scene table's Blocks scenes (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void Blocks()
        {
            // The board: a camera-space canvas (1080x1920 units seen by the 10-unit-high camera, so one
            // unit is one screen pixel). The loader's object holds the four managers and is the space
            // the code mixes local positions in: the background cells, the board and tray panels
            // (pivot bottom-left at their lower-left corner), the guide cells, the pieces (drawn
            // last) and the guide's finger marker. The board sits over the tray.
            Host.Scenes["BlocksLevelLoader"] = () =>
            {
                Camera();
                GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
                canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
                canvas.transform.localScale = Vector3.one * (10f / 1920);
                canvas.GetComponent<Canvas>().worldCamera = UnityEngine.Camera.main;

                GameObject root = BlocksChild("BlocksLevelLoader", canvas);
                BlocksLevelLoader loader = root.AddComponent<BlocksLevelLoader>();
                BlocksAreaUtils area = root.AddComponent<BlocksAreaUtils>();
                BlocksGuideManager guide = root.AddComponent<BlocksGuideManager>();
                BlocksBackgroundManager background = root.AddComponent<BlocksBackgroundManager>();

                background.bgCellParent = BlocksChild("BgCells", root);
                background.cellPrefab = Resources.Load<GameObject>("Blocks/BlocksBgCell");
                area.gameAreaPanel = BlocksChild("GameArea", root, new Vector2(990, 990), new Vector2(-495, -340));
                area.selectAreaPanel = BlocksChild("SelectArea", root, new Vector2(990, 560), new Vector2(-495, -920));
                guide.GuidePiecePanel = BlocksChild("GuidePieces", root);
                loader.piecePanel = BlocksChild("Pieces", root);
                guide.fingerIns = BlocksChild("FingerIns", root);
                guide.cellPrefab = Resources.Load<GameObject>("Blocks/BlocksCell");
                guide.guideHand = new GameObject("GuideHand", typeof(SpriteRenderer)).AddComponent<GuideHand>();

                loader.backgroundManager = background;
                loader.piecePrefab = Resources.Load<GameObject>("Blocks/BlocksPiece");
                loader.edgePrefab = Resources.Load<GameObject>("Blocks/BlocksEdge");
            };
            // A piece: its cells and shadow cells are made from the cell prefab; the tray frame
            // (pivot bottom-left, placed and sized by the code) is what the finger holds.
            Host.Prefabs["Blocks/BlocksPiece"] = go =>
            {
                BlocksPieceController piece = go.AddComponent<BlocksPieceController>();
                piece.cellPrefab = Resources.Load<GameObject>("Blocks/BlocksCell");
                piece.shadowPiece = BlocksChild("Shadow", go);
                piece.dragArea = BlocksChild("DragArea", go);
                piece.dragArea.GetComponent<RectTransform>().pivot = Vector2.zero;
                piece.dragArea.AddComponent<Image>();
            };
            // Piece and guide cells are placed at their centres, background cells at their corners.
            Host.Prefabs["Blocks/BlocksCell"] = go => BlocksCell(go, new Vector2(0.5f, 0.5f));
            Host.Prefabs["Blocks/BlocksBgCell"] = go => BlocksCell(go, Vector2.zero);
            // Outline points are in the loader's space (local, not world).
            Host.Prefabs["Blocks/BlocksEdge"] = go => go.AddComponent<LineRenderer>();

            // Level design tool: the generated or loaded levels in a list (a row per level with its
            // preview grid, tick and edit button) and the edit panel, hidden until a row is edited
            // (cells to paint, brushes, size). Their buttons are bound to the selector's and the
            // panel's public methods; what is typed in their fields shows in their Text fields.
            Host.Scenes["BlocksLevelSelector"] = () =>
            {
                Camera();
                GameObject root = new GameObject("BlocksLevelSelector", typeof(RectTransform));
                BlocksLevelSelector selector = root.AddComponent<BlocksLevelSelector>();
                GameObject list = BlocksChild("PanelSelector", root, new Vector2(1080, 1500), Vector2.zero);
                selector.panelSelector = list;
                selector.ScrollList = list.AddComponent<LoopVerticalScrollRect>();
                selector.ScrollList.prefabSource.prefabName = "Blocks/BlocksLevelSelectorItem";
                GameObject content = BlocksChild("Content", list);
                content.AddComponent<GridLayoutGroup>().cellSize = new Vector2(1080, 300);
                selector.ScrollList.content = content.GetComponent<RectTransform>();
                selector.ScrollList.viewport = list.GetComponent<RectTransform>();

                selector.panelModify = BlocksChild("PanelModify", root);
                BlocksLevelModify modify = selector.panelModify.AddComponent<BlocksLevelModify>();
                modify.colorPrefab = Resources.Load<GameObject>("Blocks/BlocksLevelModifyColorItem");
                modify.cellPrefab = Resources.Load<GameObject>("Blocks/BlocksLevelModifyCellStatusItem");
                selector.panelModify.SetActive(false);
                Buttons(selector, selector.clear, selector.generateNewData, selector.selectFront50, selector.selectFront100,
                    selector.loadData, selector.showOnlySelected, selector.save, selector.exchange, selector.insert);
                Typed(selector, "chapterCount", "pieceCount", "shapeIndex", "oriIndexText", "newIndexText");
                Buttons(modify, modify.setCellCount, modify.clear, modify.save, modify.back);
                Typed(modify, "cellCountView", "colorCountView");
            };
            Host.Prefabs["Blocks/BlocksLevelSelectorItem"] = go =>
            {
                BlocksLevelSelectorItem item = go.AddComponent<BlocksLevelSelectorItem>();
                item.imagePrefb = Resources.Load<GameObject>("Blocks/BlocksLevelSelectorCell");
                Bind(item, item.onChecked, "toggle");
                Bind(item, item.modifyItem);
            };
            Host.Prefabs["Blocks/BlocksLevelModifyCellStatusItem"] = go =>
            {
                BlocksLevelModifyCellStatusItem cell = go.AddComponent<BlocksLevelModifyCellStatusItem>();
                Bind(cell, cell.onClicked);
            };
            Host.Prefabs["Blocks/BlocksLevelModifyColorItem"] = go =>
            {
                BlocksLevelModifyColorItem brush = go.AddComponent<BlocksLevelModifyColorItem>();
                Bind(brush, brush.onChecked, "toggle");
            };
        }

        static void BlocksCell(GameObject go, Vector2 pivot)
        {
            go.GetComponent<RectTransform>().pivot = pivot;
            BlocksCellController cell = go.AddComponent<BlocksCellController>();
            cell.image = go.AddComponent<Image>();
            cell.lightImage = BlocksChild("Light", go).AddComponent<Image>();
            cell.lightImage.enabled = false;
            cell.hintedImage = BlocksChild("Hinted", go).AddComponent<Image>();
            cell.hintedImage.enabled = false;
        }

        /// <summary>A UI child at the parent's centre (the default 100x100 size).</summary>
        static GameObject BlocksChild(string name, GameObject parent)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>A UI panel with its pivot at its lower-left corner, placed there.</summary>
        static GameObject BlocksChild(string name, GameObject parent, Vector2 size, Vector2 corner)
        {
            GameObject go = BlocksChild(name, parent);
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.sizeDelta = size;
            rect.pivot = Vector2.zero;
            rect.localPosition = corner;
            return go;
        }
    }
}
