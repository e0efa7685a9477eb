/*
 * Builds and runs one level of the block-fitting board from LevelManager's current section and
 * level. On Start, init creates the occupancy grid, lays out the generated pieces in the selection
 * panel in a fixed order, and draws the board outlines with line renderers. gameAreaCellsStatus is
 * the shared state: piece controllers call placeInGameArea to claim cells and resetShadow to
 * preview a drop, and checkSuccess tests whether any free cell is left. Hint and reset arrive as
 * UI events registered in Awake. hint snaps one misplaced piece into place and records it in
 * hintedIndex, and refresh rebuilds the level and then re-applies those recorded hints.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Pelvavik;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BlocksLevelLoader : MonoBehaviour
{

    /// <summary>
    /// Instantiated once per piece in init, which reads a BlocksPieceController from each copy with
    /// GetComponent, so the prefab must carry that component.
    /// </summary>
    public GameObject piecePrefab;
    /// <summary>
    /// Board occupancy grid indexed [row][column]. A cell holds STATUS_NOT_TAKED when free, a piece
    /// index when claimed, or a lower status copied from the level data. It is rebuilt by
    /// initGameAreaCellStatus on every init.
    /// </summary>
    private List<List<int>> gameAreaCellsStatus;
    /// <summary>
    /// Live piece controllers in spawn order. init destroys and empties them before spawning new
    /// ones, and hint, refresh and getPieceController search them.
    /// </summary>
    private List<BlocksPieceController> controllers = new List<BlocksPieceController>();
    /// <summary>
    /// Palette table keyed by piece count. Each key holds one or more candidate lists whose length
    /// equals the key, and initColors fills it.
    /// </summary>
    public Dictionary<int, List<List<Color>>> colors = new Dictionary<int, List<List<Color>>>();
    /// <summary>
    /// Palette of the current level. init picks a new one only when this is empty, so it survives
    /// refresh and is emptied only by checkSuccess when the level is complete.
    /// </summary>
    public List<Color> pieceColors = new List<Color>();
    public BlocksBackgroundManager backgroundManager;
    public BlocksLevelGenerator levelGenerator;
    public GameObject edgePrefab;
    /// <summary>
    /// Outline objects created by init, kept so the next init can destroy them before drawing
    /// again.
    /// </summary>
    private List<GameObject> edgeGameObjects = new List<GameObject>();
    public GameObject piecePanel;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no loader is alive.
    /// </summary>
    public static BlocksLevelLoader instance;
    /// <summary>
    /// Piece indices placed by hint, kept so refresh can put the same pieces back on the board
    /// after it rebuilds.
    /// </summary>
    public List<int> hintedIndex = new List<int>();
    /// <summary>
    /// Texture for the first outline returned by getSelectColliderPos1; edgeInside is used for
    /// every later outline.
    /// </summary>
    public Texture edgeNormal;
    public Texture edgeInside;
    /// <summary>
    /// Fills colors for piece counts 3 through 18. Counts 3 to 8 get several candidate palettes,
    /// from which initPieceColors picks one at random, and 9 and above get exactly one. Palette
    /// lengths must keep matching their keys.
    /// </summary>
    void initColors()
    {
        colors[3] = new List<List<Color>>();
        colors[3].Add(new List<Color>());
        colors[3][0].Add(parseColorStr("#FC4C4CFF"));
        colors[3][0].Add(parseColorStr("#F2C700FF"));
        colors[3][0].Add(parseColorStr("#00D9C7FF"));

        colors[3].Add(new List<Color>());
        colors[3][1].Add(parseColorStr("#F2C700FF"));
        colors[3][1].Add(parseColorStr("#FF9600FF"));
        colors[3][1].Add(parseColorStr("#0EC9FFFF"));

        colors[3].Add(new List<Color>());
        colors[3][2].Add(parseColorStr("#E92D8FFF"));
        colors[3][2].Add(parseColorStr("#8CDA0DFF"));
        colors[3][2].Add(parseColorStr("#F2C700FF"));

        colors[3].Add(new List<Color>());
        colors[3][3].Add(parseColorStr("#F2C700FF"));
        colors[3][3].Add(parseColorStr("#577FFFFF"));
        colors[3][3].Add(parseColorStr("#00D9C7FF"));


        colors[4] = new List<List<Color>>();
        colors[4].Add(new List<Color>());
        colors[4][0].Add(parseColorStr("#FC4C4CFF"));
        colors[4][0].Add(parseColorStr("#F2C700FF"));
        colors[4][0].Add(parseColorStr("#0EC9FFFF"));
        colors[4][0].Add(parseColorStr("#8CDA0DFF"));

        colors[4].Add(new List<Color>());
        colors[4][1].Add(parseColorStr("#FF9600FF"));
        colors[4][1].Add(parseColorStr("#F2C700FF"));
        colors[4][1].Add(parseColorStr("#577FFFFF"));
        colors[4][1].Add(parseColorStr("#8CDA0DFF"));

        colors[4].Add(new List<Color>());
        colors[4][2].Add(parseColorStr("#00D9C7FF"));
        colors[4][2].Add(parseColorStr("#E92D8FFF"));
        colors[4][2].Add(parseColorStr("#F2C700FF"));
        colors[4][2].Add(parseColorStr("#0EC9FFFF"));


        colors[5] = new List<List<Color>>();
        colors[5].Add(new List<Color>());
        colors[5][0].Add(parseColorStr("#FC4C4CFF"));
        colors[5][0].Add(parseColorStr("#F2C700FF"));
        colors[5][0].Add(parseColorStr("#0EC9FFFF"));
        colors[5][0].Add(parseColorStr("#8CDA0DFF"));
        colors[5][0].Add(parseColorStr("#FF9600FF"));

        colors[5].Add(new List<Color>());
        colors[5][1].Add(parseColorStr("#FF9600FF"));
        colors[5][1].Add(parseColorStr("#8CDA0DFF"));
        colors[5][1].Add(parseColorStr("#0EC9FFFF"));
        colors[5][1].Add(parseColorStr("#577FFFFF"));
        colors[5][1].Add(parseColorStr("#E92D8FFF"));

        colors[5].Add(new List<Color>());
        colors[5][2].Add(parseColorStr("#577FFFFF"));
        colors[5][2].Add(parseColorStr("#D649FFFF"));
        colors[5][2].Add(parseColorStr("#F2C700FF"));
        colors[5][2].Add(parseColorStr("#E92D8FFF"));
        colors[5][2].Add(parseColorStr("#00D9C7FF"));


        colors[6] = new List<List<Color>>();
        colors[6].Add(new List<Color>());
        colors[6][0].Add(parseColorStr("#FC4C4CFF"));
        colors[6][0].Add(parseColorStr("#F2C700FF"));
        colors[6][0].Add(parseColorStr("#0EC9FFFF"));
        colors[6][0].Add(parseColorStr("#8CDA0DFF"));
        colors[6][0].Add(parseColorStr("#FF9600FF"));
        colors[6][0].Add(parseColorStr("#577FFFFF"));

        colors[6].Add(new List<Color>());
        colors[6][1].Add(parseColorStr("#D649FFFF"));
        colors[6][1].Add(parseColorStr("#F2C700FF"));
        colors[6][1].Add(parseColorStr("#0EC9FFFF"));
        colors[6][1].Add(parseColorStr("#8CDA0DFF"));
        colors[6][1].Add(parseColorStr("#FF9600FF"));
        colors[6][1].Add(parseColorStr("#00D9C7FF"));

        colors[6].Add(new List<Color>());
        colors[6][2].Add(parseColorStr("#FC4C4CFF"));
        colors[6][2].Add(parseColorStr("#F2C700FF"));
        colors[6][2].Add(parseColorStr("#0EC9FFFF"));
        colors[6][2].Add(parseColorStr("#00D9C7FF"));
        colors[6][2].Add(parseColorStr("#FF9600FF"));
        colors[6][2].Add(parseColorStr("#577FFFFF"));


        colors[7] = new List<List<Color>>();
        colors[7].Add(new List<Color>());
        colors[7][0].Add(parseColorStr("#FC4C4CFF"));
        colors[7][0].Add(parseColorStr("#F2C700FF"));
        colors[7][0].Add(parseColorStr("#0EC9FFFF"));
        colors[7][0].Add(parseColorStr("#8CDA0DFF"));
        colors[7][0].Add(parseColorStr("#FF9600FF"));
        colors[7][0].Add(parseColorStr("#577FFFFF"));
        colors[7][0].Add(parseColorStr("#D649FFFF"));

        colors[7].Add(new List<Color>());
        colors[7][1].Add(parseColorStr("#D649FFFF"));
        colors[7][1].Add(parseColorStr("#F2C700FF"));
        colors[7][1].Add(parseColorStr("#0EC9FFFF"));
        colors[7][1].Add(parseColorStr("#8CDA0DFF"));
        colors[7][1].Add(parseColorStr("#FF9600FF"));
        colors[7][1].Add(parseColorStr("#00D9C7FF"));
        colors[7][1].Add(parseColorStr("#8BACFFFF"));


        colors[8] = new List<List<Color>>();
        colors[8].Add(new List<Color>());
        colors[8][0].Add(parseColorStr("#FC4C4CFF"));
        colors[8][0].Add(parseColorStr("#F2C700FF"));
        colors[8][0].Add(parseColorStr("#0EC9FFFF"));
        colors[8][0].Add(parseColorStr("#8CDA0DFF"));
        colors[8][0].Add(parseColorStr("#FF9600FF"));
        colors[8][0].Add(parseColorStr("#577FFFFF"));
        colors[8][0].Add(parseColorStr("#D649FFFF"));
        colors[8][0].Add(parseColorStr("#E92D8FFF"));

        colors[8].Add(new List<Color>());
        colors[8][1].Add(parseColorStr("#D649FFFF"));
        colors[8][1].Add(parseColorStr("#F2C700FF"));
        colors[8][1].Add(parseColorStr("#0EC9FFFF"));
        colors[8][1].Add(parseColorStr("#8CDA0DFF"));
        colors[8][1].Add(parseColorStr("#FF9600FF"));
        colors[8][1].Add(parseColorStr("#00D9C7FF"));
        colors[8][1].Add(parseColorStr("#8BACFFFF"));
        colors[8][1].Add(parseColorStr("#E92D8FFF"));


        colors[9] = new List<List<Color>>();
        colors[9].Add(new List<Color>());
        colors[9][0].Add(parseColorStr("#FC4C4CFF"));
        colors[9][0].Add(parseColorStr("#F2C700FF"));
        colors[9][0].Add(parseColorStr("#0EC9FFFF"));
        colors[9][0].Add(parseColorStr("#8CDA0DFF"));
        colors[9][0].Add(parseColorStr("#FF9600FF"));
        colors[9][0].Add(parseColorStr("#577FFFFF"));
        colors[9][0].Add(parseColorStr("#D649FFFF"));
        colors[9][0].Add(parseColorStr("#E92D8FFF"));
        colors[9][0].Add(parseColorStr("#00D9C7FF"));


        // Key 10 is also the fallback that initPieceColors uses for a piece count with no entry,
        // so it must stay defined.
        colors[10] = new List<List<Color>>();
        colors[10].Add(new List<Color>());
        colors[10][0].Add(parseColorStr("#FC4C4CFF"));
        colors[10][0].Add(parseColorStr("#F2C700FF"));
        colors[10][0].Add(parseColorStr("#0EC9FFFF"));
        colors[10][0].Add(parseColorStr("#8CDA0DFF"));
        colors[10][0].Add(parseColorStr("#FF9600FF"));
        colors[10][0].Add(parseColorStr("#577FFFFF"));
        colors[10][0].Add(parseColorStr("#D649FFFF"));
        colors[10][0].Add(parseColorStr("#E92D8FFF"));
        colors[10][0].Add(parseColorStr("#00D9C7FF"));
        colors[10][0].Add(parseColorStr("#8BACFFFF"));


        colors[11] = new List<List<Color>>();
        colors[11].Add(new List<Color>());
        colors[11][0].Add(parseColorStr("#FC4C4CFF"));
        colors[11][0].Add(parseColorStr("#F2C700FF"));
        colors[11][0].Add(parseColorStr("#0EC9FFFF"));
        colors[11][0].Add(parseColorStr("#8CDA0DFF"));
        colors[11][0].Add(parseColorStr("#FF9600FF"));
        colors[11][0].Add(parseColorStr("#577FFFFF"));
        colors[11][0].Add(parseColorStr("#D649FFFF"));
        colors[11][0].Add(parseColorStr("#E92D8FFF"));
        colors[11][0].Add(parseColorStr("#00D9C7FF"));
        colors[11][0].Add(parseColorStr("#8BACFFFF"));
        colors[11][0].Add(parseColorStr("#684EF1FF"));


        colors[12] = new List<List<Color>>();
        colors[12].Add(new List<Color>());
        colors[12][0].Add(parseColorStr("#FC4C4CFF"));
        colors[12][0].Add(parseColorStr("#F2C700FF"));
        colors[12][0].Add(parseColorStr("#0EC9FFFF"));
        colors[12][0].Add(parseColorStr("#8CDA0DFF"));
        colors[12][0].Add(parseColorStr("#FF9600FF"));
        colors[12][0].Add(parseColorStr("#577FFFFF"));
        colors[12][0].Add(parseColorStr("#D649FFFF"));
        colors[12][0].Add(parseColorStr("#E92D8FFF"));
        colors[12][0].Add(parseColorStr("#00D9C7FF"));
        colors[12][0].Add(parseColorStr("#8BACFFFF"));
        colors[12][0].Add(parseColorStr("#684EF1FF"));
        colors[12][0].Add(parseColorStr("#FF8BCAFF"));


        colors[13] = new List<List<Color>>();
        colors[13].Add(new List<Color>());
        colors[13][0].Add(parseColorStr("#FC4C4CFF"));
        colors[13][0].Add(parseColorStr("#F2C700FF"));
        colors[13][0].Add(parseColorStr("#0EC9FFFF"));
        colors[13][0].Add(parseColorStr("#8CDA0DFF"));
        colors[13][0].Add(parseColorStr("#FF9600FF"));
        colors[13][0].Add(parseColorStr("#577FFFFF"));
        colors[13][0].Add(parseColorStr("#D649FFFF"));
        colors[13][0].Add(parseColorStr("#E92D8FFF"));
        colors[13][0].Add(parseColorStr("#00D9C7FF"));
        colors[13][0].Add(parseColorStr("#8BACFFFF"));
        colors[13][0].Add(parseColorStr("#684EF1FF"));
        colors[13][0].Add(parseColorStr("#FF8BCAFF"));
        colors[13][0].Add(parseColorStr("#2BE67AFF"));


        colors[14] = new List<List<Color>>();
        colors[14].Add(new List<Color>());
        colors[14][0].Add(parseColorStr("#FC4C4CFF"));
        colors[14][0].Add(parseColorStr("#F2C700FF"));
        colors[14][0].Add(parseColorStr("#0EC9FFFF"));
        colors[14][0].Add(parseColorStr("#8CDA0DFF"));
        colors[14][0].Add(parseColorStr("#FF9600FF"));
        colors[14][0].Add(parseColorStr("#577FFFFF"));
        colors[14][0].Add(parseColorStr("#D649FFFF"));
        colors[14][0].Add(parseColorStr("#E92D8FFF"));
        colors[14][0].Add(parseColorStr("#00D9C7FF"));
        colors[14][0].Add(parseColorStr("#8BACFFFF"));
        colors[14][0].Add(parseColorStr("#684EF1FF"));
        colors[14][0].Add(parseColorStr("#FF8BCAFF"));
        colors[14][0].Add(parseColorStr("#2BE67AFF"));
        colors[14][0].Add(parseColorStr("#D9A786FF"));


        colors[15] = new List<List<Color>>();
        colors[15].Add(new List<Color>());
        colors[15][0].Add(parseColorStr("#FC4C4CFF"));
        colors[15][0].Add(parseColorStr("#F2C700FF"));
        colors[15][0].Add(parseColorStr("#0EC9FFFF"));
        colors[15][0].Add(parseColorStr("#8CDA0DFF"));
        colors[15][0].Add(parseColorStr("#FF9600FF"));
        colors[15][0].Add(parseColorStr("#577FFFFF"));
        colors[15][0].Add(parseColorStr("#D649FFFF"));
        colors[15][0].Add(parseColorStr("#E92D8FFF"));
        colors[15][0].Add(parseColorStr("#00D9C7FF"));
        colors[15][0].Add(parseColorStr("#8BACFFFF"));
        colors[15][0].Add(parseColorStr("#684EF1FF"));
        colors[15][0].Add(parseColorStr("#FF8BCAFF"));
        colors[15][0].Add(parseColorStr("#2BE67AFF"));
        colors[15][0].Add(parseColorStr("#D9A786FF"));
        colors[15][0].Add(parseColorStr("#C16C33FF"));


        colors[16] = new List<List<Color>>();
        colors[16].Add(new List<Color>());
        colors[16][0].Add(parseColorStr("#FC4C4CFF"));
        colors[16][0].Add(parseColorStr("#F2C700FF"));
        colors[16][0].Add(parseColorStr("#0EC9FFFF"));
        colors[16][0].Add(parseColorStr("#8CDA0DFF"));
        colors[16][0].Add(parseColorStr("#FF9600FF"));
        colors[16][0].Add(parseColorStr("#577FFFFF"));
        colors[16][0].Add(parseColorStr("#D649FFFF"));
        colors[16][0].Add(parseColorStr("#E92D8FFF"));
        colors[16][0].Add(parseColorStr("#00D9C7FF"));
        colors[16][0].Add(parseColorStr("#8BACFFFF"));
        colors[16][0].Add(parseColorStr("#684EF1FF"));
        colors[16][0].Add(parseColorStr("#FF8BCAFF"));
        colors[16][0].Add(parseColorStr("#2BE67AFF"));
        colors[16][0].Add(parseColorStr("#D9A786FF"));
        colors[16][0].Add(parseColorStr("#C16C33FF"));
        colors[16][0].Add(parseColorStr("#B04283FF"));


        colors[17] = new List<List<Color>>();
        colors[17].Add(new List<Color>());
        colors[17][0].Add(parseColorStr("#FC4C4CFF"));
        colors[17][0].Add(parseColorStr("#F2C700FF"));
        colors[17][0].Add(parseColorStr("#0EC9FFFF"));
        colors[17][0].Add(parseColorStr("#8CDA0DFF"));
        colors[17][0].Add(parseColorStr("#FF9600FF"));
        colors[17][0].Add(parseColorStr("#577FFFFF"));
        colors[17][0].Add(parseColorStr("#D649FFFF"));
        colors[17][0].Add(parseColorStr("#E92D8FFF"));
        colors[17][0].Add(parseColorStr("#00D9C7FF"));
        colors[17][0].Add(parseColorStr("#8BACFFFF"));
        colors[17][0].Add(parseColorStr("#684EF1FF"));
        colors[17][0].Add(parseColorStr("#FF8BCAFF"));
        colors[17][0].Add(parseColorStr("#2BE67AFF"));
        colors[17][0].Add(parseColorStr("#D9A786FF"));
        colors[17][0].Add(parseColorStr("#C16C33FF"));
        colors[17][0].Add(parseColorStr("#B04283FF"));
        colors[17][0].Add(parseColorStr("#745FA4FF"));


        colors[18] = new List<List<Color>>();
        colors[18].Add(new List<Color>());
        colors[18][0].Add(parseColorStr("#FC4C4CFF"));
        colors[18][0].Add(parseColorStr("#F2C700FF"));
        colors[18][0].Add(parseColorStr("#0EC9FFFF"));
        colors[18][0].Add(parseColorStr("#8CDA0DFF"));
        colors[18][0].Add(parseColorStr("#FF9600FF"));
        colors[18][0].Add(parseColorStr("#577FFFFF"));
        colors[18][0].Add(parseColorStr("#D649FFFF"));
        colors[18][0].Add(parseColorStr("#E92D8FFF"));
        colors[18][0].Add(parseColorStr("#00D9C7FF"));
        colors[18][0].Add(parseColorStr("#8BACFFFF"));
        colors[18][0].Add(parseColorStr("#684EF1FF"));
        colors[18][0].Add(parseColorStr("#FF8BCAFF"));
        colors[18][0].Add(parseColorStr("#2BE67AFF"));
        colors[18][0].Add(parseColorStr("#D9A786FF"));
        colors[18][0].Add(parseColorStr("#C16C33FF"));
        colors[18][0].Add(parseColorStr("#B04283FF"));
        colors[18][0].Add(parseColorStr("#745FA4FF"));
        colors[18][0].Add(parseColorStr("#5FA491FF"));

    }

    /// <summary>
    /// Registers the hint, reset and skip-guide handlers and fills the palette table before Start
    /// runs init, so initPieceColors can already read colors.
    /// </summary>
    void Awake()
    {
        instance = this;
        Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Hint, hint);
        Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Reset, refresh);
        Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Skip_NewbieGuide, skipNewbie);
        initColors();
    }

    /// <summary>
    /// Unregisters exactly the three handlers Awake added, and clears instance so other code no
    /// longer reaches this loader through the static field.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
        Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Hint, hint);
        Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Reset, refresh);
        Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Skip_NewbieGuide, skipNewbie);
    }

    /// <summary>
    /// Unity calls Start only after every Awake in the scene, so init runs once the scene's objects
    /// have done their own setup.
    /// </summary>
    void Start()
    {
        init();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Rebuilds the whole level and is also called by refresh. It drops the old pieces, loads the
    /// level data and occupancy grid, sizes and places the pieces in the selection panel, redraws
    /// the outlines, and restarts the guide with the new controllers. hintedIndex is cleared first,
    /// which is why refresh keeps a copy before calling this.
    /// </summary>
    public void init()
    {
        hintedIndex.Clear();
        //清除旧数据
        int controllerCount = controllers.Count;
        // Always takes element 0 and removes it, so after controllerCount passes the list is
        // empty. Destroy removes each GameObject at the end of the frame.
        for (int i = 0; i < controllerCount; i++)
        {
            BlocksPieceController controllerTmp = controllers[0];
            controllers.RemoveAt(0);
            Destroy(controllerTmp.gameObject);
        }

        //loadData
        BlocksLevelData levelData = BlocksLevelManager.getLevel(LevelManager.currentSection, LevelManager.currentLevel);
        // The grid size comes from the number of rows in the level's cell status.
        BlocksAreaUtils.instance.setCellCount(levelData.getCellsStatus().Count);
        backgroundManager.setLevelData(levelData);
        initGameAreaCellStatus(levelData);
        List<BlocksPieceData> pieces = BlocksLevelGenerator.generatePieceData(levelData);

        // Largest side, in cells, of any piece. All pieces share one scale, set so this largest
        // side fits a slot. For example, pieces of 2x3, 1x4 and 3x3 give 4.
        int maxPieceSize = 0;
        for (int i = 0; i < pieces.Count; i++)
        {
            maxPieceSize = Mathf.Max(maxPieceSize, pieces[i].getColumnCount());
            maxPieceSize = Mathf.Max(maxPieceSize, pieces[i].getRowCount());
        }

        // A palette is chosen only when none is held, so a reset keeps the same colours.
        if (pieceColors == null || pieceColors.Count == 0)
        {
            initPieceColors(pieces.Count);
        }

        //Set Size
        Vector2 selectBounds = BlocksAreaUtils.instance.getGameSelectBounds();
        // Pieces go on one line unless there are more than ONEROW_MAX_COUNT, in which case they go
        // on two lines with the per-line count rounded up. For example, 7 pieces give countOneLine
        // 4, so the first line holds 4 and the second holds 3.
        int lineCount = 1;
        int countOneLine = pieces.Count;
        if (pieces.Count > BlocksAreaUtils.ONEROW_MAX_COUNT)
        {
            lineCount = 2;
            countOneLine = Mathf.CeilToInt((pieces.Count * 1.0f) / lineCount);
        }

        // Slot width is the selection width minus the margins between countOneLine slots, shared
        // equally. For example, width 1000, margin 20 and 4 slots give (1000 - 3 * 20) / 4 = 235.
        float itemMaxWidth = (selectBounds.x - (countOneLine - 1) * BlocksAreaUtils.instance.getGameSelectAreaItemMargin()) / countOneLine;

        // Slot height is the full height on one line. On two lines the line margin is removed
        // first and the rest is halved.
        float itemMaxHeigth = selectBounds.y / lineCount;
        if (lineCount == 2)
        {
            itemMaxHeigth = (selectBounds.y - BlocksAreaUtils.instance.getGameSelectAreaLineMargin()) / lineCount;
        }

        // Scale at which maxPieceSize unscaled cells fill the smaller side of a slot. For example,
        // a 235 by 200 slot, a largest side of 4 cells and a cell width times cell scale of 100
        // give 200 / 4 / 100 = 0.5.
        float scale = Mathf.Min(itemMaxHeigth, itemMaxWidth) / maxPieceSize /
                           (BlocksAreaUtils.CELL_ORI_WIDTH_PIXEL * BlocksAreaUtils.instance.getGameAreaCellScale());

        // startX is the centre of the first slot. startY is the bottom of the top line, which is
        // the area start y plus the full height minus one slot height, since later lines are
        // placed lower.
        float startX = BlocksAreaUtils.instance.getSelectAreaStartPos().x + itemMaxWidth / 2;
        float startY = BlocksAreaUtils.instance.getSelectAreaStartPos().y + BlocksAreaUtils.instance.getGameSelectBounds().y - itemMaxHeigth;
        // Pieces spawn in the order from randomPieces, while the count and maxPieceSize come from
        // pieces. Both lists hold the same elements.
        List<BlocksPieceData> piecesRandom = randomPieces(LevelManager.currentLevel, pieces);
        //Instantiate Piece
        for (int j = 0; j < pieces.Count; j++)
        {
            BlocksPieceData data = piecesRandom[j];
            //设置大小
            float itemWidth = data.getColumnCount() * BlocksAreaUtils.CELL_ORI_WIDTH_PIXEL * BlocksAreaUtils.instance.getGameAreaCellScale() * scale;
            float itemHeight = data.getRowCount() * BlocksAreaUtils.CELL_ORI_WIDTH_PIXEL * BlocksAreaUtils.instance.getGameAreaCellScale() * scale;

            if (j / countOneLine != 0 && pieces.Count % 2 != 0 && j % countOneLine == 0)
            {
                startX += (itemMaxWidth + BlocksAreaUtils.instance.getGameSelectAreaItemMargin()) / 2;
            }

            //设置位置
            float itemX = startX + (j % countOneLine) * itemMaxWidth
                          + (j % countOneLine) * BlocksAreaUtils.instance.getGameSelectAreaItemMargin();
            // x steps by slot width plus margin for each column from startX. y drops one slot
            // height per line, and any later line also drops by the line margin, which is
            // subtracted once because there are at most two lines.
            float itemY = startY - (j / countOneLine) * (itemMaxHeigth);
            if (j / countOneLine != 0)
            {
                itemY = startY - (j / countOneLine) * (itemMaxHeigth) - BlocksAreaUtils.instance.getGameSelectAreaLineMargin();
            }
            // Lifting by half the spare height centres the piece vertically in its slot.
            Vector3 position = new Vector3(itemX, itemY + (itemMaxHeigth - itemHeight) / 2, 0);
            //进行实例化
            GameObject objTmp = Instantiate(piecePrefab);
            // Parenting first puts the position and scale set next in piecePanel's local space.
            objTmp.transform.SetParent(piecePanel.transform);
            objTmp.transform.localPosition = position;
            objTmp.transform.localScale = new Vector3(scale, scale, scale);
            objTmp.name = "Piece" + data.getPieceIndex();
            //设置Piece数据
            BlocksPieceController controller = objTmp.GetComponent<BlocksPieceController>();
            // Passes this loader, the piece's width on the board (its columns times
            // getOneCellWidth) and j, its slot position in spawn order.
            controller.setPieceData(data, this, data.getColumnCount() * BlocksAreaUtils.instance.getOneCellWidth(), j);
            // Offset from the piece position to its slot's left edge and bottom. itemX is the slot
            // centre, and itemY sits half the spare height above the bottom. The offset and the
            // slot size are divided by scale to put them in the piece's unscaled space.
            Vector2 pivot = new Vector3(-itemMaxWidth / 2, -(itemMaxHeigth - itemHeight) / 2) / scale;
            controller.setToSelectArea(objTmp.transform.localPosition, objTmp.transform.localScale,
                                       new Vector2(itemMaxWidth, itemMaxHeigth) / scale, pivot);
            controllers.Add(controller);
        }

        //设置EdgeCollider
        //清除旧数据
        int edgeGameObjectCount = edgeGameObjects.Count;
        // Old outlines are destroyed before new ones are drawn, so a reset does not stack them.
        for (int i = 0; i < edgeGameObjectCount; i++)
        {
            Destroy(edgeGameObjects[i].GetComponent<LineRenderer>().sharedMaterial);
            Destroy(edgeGameObjects[i]);
        }
        edgeGameObjects.Clear();

        // One point list per outline in board-local coordinates. Index 0 gets edgeNormal and the
        // rest get edgeInside.
        List<List<Vector3>> selectColliderPositions = BlocksLevelGenerator.getSelectColliderPos1(levelData.getCellsStatus());
        Vector2 gameAreaStartPos = BlocksAreaUtils.instance.getGameAreaStartPos();
        Vector3 gameAreaStartPos3 = new Vector3(gameAreaStartPos.x, gameAreaStartPos.y, 0);

        for (int i = 0; i < selectColliderPositions.Count; i++)
        {
            List<Vector3> positions = selectColliderPositions[i];
            // Outlines with three points or fewer are not drawn.
            if (positions.Count <= 3)
            {
                continue;
            }
            for (int j = 0; j < positions.Count; j++)
            {
                // Shifts each point from board-local to the loader's space by adding the game area
                // start.
                positions[j] = positions[j] + gameAreaStartPos3;
            }

            GameObject objEdge = Instantiate(edgePrefab, gameObject.transform);
            edgeGameObjects.Add(objEdge);
            LineRenderer edgeLine = objEdge.GetComponent<LineRenderer>();
            if (i == 0)
            {
                edgeLine.material.mainTexture = edgeNormal;
            }
            else
            {
                edgeLine.material.mainTexture = edgeInside;
            }

            // Moves the line's seam to mid-edge. When the list closes by repeating its first
            // point, as in A,B,C,D,A, the midpoint M of A and D is inserted at the front, the
            // repeated A is dropped and M is appended, giving M,A,B,C,D,M.
            Vector3 addPos = Vector3.Lerp(positions[0], positions[positions.Count - 2], 0.5f);
            positions.Insert(0, addPos);
            positions.RemoveAt(positions.Count - 1);
            positions.Add(addPos);

            edgeLine.positionCount = positions.Count;
            edgeLine.SetPositions(positions.ToArray());
        }

        // The guide manager receives the freshly built controllers, so this must follow the spawn
        // loop.
        BlocksGuideManager.instance.init(controllers);
        BlocksGuideManager.instance.playAnim();
    }

    /// <summary>
    /// Reordering that depends only on the parity of level, so a given level always shows the same
    /// order. Even levels swap every even position i in the first half with its mirror Count-1-i;
    /// for example, 5 pieces a,b,c,d,e become e,b,c,d,a. Odd levels swap i with abs(Count-1-2i) mod
    /// Count for each i in the first half, in sequence. With 5 pieces that gives e,b,c,d,a after i
    /// = 0 and then e,c,b,d,a.
    /// </summary>
    private List<BlocksPieceData> randomPieces(int level, List<BlocksPieceData> oriPieces)
    {
        // Works on a copy, so the generated list keeps its order.
        List<BlocksPieceData> piecesRandom = new List<BlocksPieceData>(oriPieces);
        if (level % 2 == 0)
        {
            for (int i = 0; i < piecesRandom.Count / 2; i++)
            {
                if (i % 2 == 0)
                {
                    int i1 = piecesRandom.Count - 1 - i;
                    BlocksPieceData dataTmp = piecesRandom[i];
                    piecesRandom[i] = piecesRandom[i1];
                    piecesRandom[i1] = dataTmp;
                }
            }
        }
        else
        {
            for (int i = 0; i < piecesRandom.Count / 2; i++)
            {
                int i1 = Mathf.Abs(piecesRandom.Count - 1 - 2 * i) % piecesRandom.Count;
                BlocksPieceData dataTmp = piecesRandom[i];
                piecesRandom[i] = piecesRandom[i1];
                piecesRandom[i1] = dataTmp;
            }
        }

        return piecesRandom;
    }

    /// <summary>
    /// Builds the occupancy grid from the level layout. Each cell at or above STATUS_TAKED_START
    /// belongs to a piece in the solution and starts free, and any lower status is copied as it is.
    /// It reads CELL_COUNT rows and columns, so the layout must be at least that large.
    /// </summary>
    private void initGameAreaCellStatus(BlocksLevelData levelData)
    {
        List<List<int>> cellsStatus = levelData.getCellsStatus();
        gameAreaCellsStatus = new List<List<int>>();
        for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
        {
            List<int> rowStatus = new List<int>();
            for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++)
            {
                if (cellsStatus[i][j] >= BlocksLevelGenerator.STATUS_TAKED_START)
                {
                    rowStatus.Add(BlocksLevelGenerator.STATUS_NOT_TAKED);
                }
                else
                {
                    rowStatus.Add(cellsStatus[i][j]);
                }
            }
            gameAreaCellsStatus.Add(rowStatus);
        }
    }

    /// <summary>
    /// Builds a 10 by 10 layout with every cell set to STATUS_TAKED_START except the 2 by 2 block
    /// from [0][0] to [1][1], which is set to STATUS_NO_CELL.
    /// </summary>
    private BlocksLevelData initLevelData()
    {
        BlocksLevelData levelData = new BlocksLevelData();

        List<List<int>> cellsStatus = new List<List<int>>();
        for (int i = 0; i < 10; i++)
        {
            List<int> rowStatus = new List<int>();
            for (int j = 0; j < 10; j++)
            {
                rowStatus.Add(BlocksLevelGenerator.STATUS_TAKED_START);
            }
            cellsStatus.Add(rowStatus);
        }

        cellsStatus[0][0] = BlocksLevelGenerator.STATUS_NO_CELL;
        cellsStatus[0][1] = BlocksLevelGenerator.STATUS_NO_CELL;
        cellsStatus[1][0] = BlocksLevelGenerator.STATUS_NO_CELL;
        cellsStatus[1][1] = BlocksLevelGenerator.STATUS_NO_CELL;

        levelData.setCellsStatus(cellsStatus);
        return levelData;
    }

    /**
     * 尝试把控制器放置到可用区域
     * 苦恼的业务逻辑
     */
    public bool placeInGameArea(BlocksPieceController controller)
    {
        //获取有效index,不需要转换分辨率
        Vector2 cellIndex = BlocksAreaUtils.instance.getPositionCellIndex(controller.transform.localPosition, controller.getPieceWidth());
        // Works out the piece's origin cell from its position: x is the row and y the column. The
        // drop is rejected if the bounding box leaves the board or if any shape cell lands on a
        // cell that is neither free nor this piece's own. Otherwise the piece is registered at the
        // new cells and true is returned.
        int row = (int)cellIndex.x;
        int cloumn = (int)cellIndex.y;

        //检测是否有重复
        BlocksPieceData data = controller.getPieceData();
        // The bounds test uses the full bounding box. For example, with CELL_COUNT 10, a 3-row
        // piece at row 7 fits because 7 + 3 - 1 = 9 is below 10.
        if (cellIndex.x < 0 || (row + data.getRowCount() - 1) >= BlocksAreaUtils.CELL_COUNT ||
            cellIndex.y < 0 || (cloumn + data.getColumnCount() - 1) >= BlocksAreaUtils.CELL_COUNT)
        {
            return false;
        }

        List<List<int>> cellsStatus = data.getCellsStatus();
        for (int i = 0; i < data.getRowCount(); i++)
        {
            for (int j = 0; j < data.getColumnCount(); j++)
            {
                // Only cells equal to the piece index belong to its shape, so empty corners of the
                // bounding box may lie over anything.
                if (cellsStatus[i][j] == data.getPieceIndex())
                {
                    // Cells this piece already holds count as free, so nudging a piece within its
                    // own area succeeds.
                    if (gameAreaCellsStatus[row + i][cloumn + j] != BlocksLevelGenerator.STATUS_NOT_TAKED
                        && gameAreaCellsStatus[row + i][cloumn + j] != data.getPieceIndex())
                    {
                        return false;
                    }
                }
            }
        }
        resetCellStatusForPiece(data, row, cloumn);
        return true;
    }
    /// <summary>
    /// Moves a piece's claim in the grid. It first frees every cell holding the piece's index, then
    /// writes that index into the shape cells starting at rowIndex and cloumnIndex. No bounds or
    /// overlap test happens here, and any other piece's cells under the shape are overwritten, so
    /// callers must pass a checked spot.
    /// </summary>
    public void resetCellStatusForPiece(BlocksPieceData pieceData, int rowIndex, int cloumnIndex)
    {
        List<List<int>> cellsStatus = pieceData.getCellsStatus();
        logCurrentCellsStatus();
        //设置原先的cell
        clearCellStatus(pieceData.getPieceIndex());
        logCurrentCellsStatus();

        //防止出现杂乱数据
        for (int i = 0; i < pieceData.getRowCount(); i++)
        {
            for (int j = 0; j < pieceData.getColumnCount(); j++)
            {
                if (cellsStatus[i][j] == pieceData.getPieceIndex())
                {
                    //设定新数据
                    gameAreaCellsStatus[rowIndex + i][cloumnIndex + j] = pieceData.getPieceIndex();
                }
            }
        }
        logCurrentCellsStatus();
    }

    /// <summary>
    /// Turns on the shadow of each shape cell that would land inside the board on a cell that is
    /// free or already this piece's, and turns off the rest. It works cell by cell, so a piece
    /// hanging over the edge still shows shadows for its on-board cells.
    /// </summary>
    public void resetShadow(BlocksPieceController controller, Vector2 cellIndex)
    {
        List<List<GameObject>> shadowCells = controller.getShadowCells();
        int row = (int)cellIndex.x;
        int cloumn = (int)cellIndex.y;

        //检测是否有重复
        BlocksPieceData data = controller.getPieceData();
        List<List<int>> cellsStatus = data.getCellsStatus();
        for (int i = 0; i < data.getRowCount(); i++)
        {
            for (int j = 0; j < data.getColumnCount(); j++)
            {
                // The per-cell index test must come before the grid is read, since a dragged piece
                // can overhang the board.
                if (cellsStatus[i][j] == data.getPieceIndex()
                    && row + i >= 0 && row + i < BlocksAreaUtils.CELL_COUNT && cloumn + j >= 0 && cloumn + j < BlocksAreaUtils.CELL_COUNT)
                {
                    if (gameAreaCellsStatus[row + i][cloumn + j] == BlocksLevelGenerator.STATUS_NOT_TAKED
                        || gameAreaCellsStatus[row + i][cloumn + j] == data.getPieceIndex())
                    {
                        // Shape cells are switched on without a null test, so every shape cell
                        // needs a shadow object. The null test below only guards hiding.
                        shadowCells[i][j].SetActive(true);
                        continue;
                    }
                }
                if (shadowCells[i][j] != null)
                {
                    shadowCells[i][j].SetActive(false);
                }
            }
        }
    }

    /**
     * 清除cellStatus的数据
     * */
    public void clearCellStatus(int pieceIndex)
    {
        // Frees every cell holding pieceIndex anywhere on the grid; if the piece holds no cells,
        // nothing changes.
        for (int i = 0; i < gameAreaCellsStatus.Count; i++)
        {
            for (int j = 0; j < gameAreaCellsStatus[i].Count; j++)
            {
                if (gameAreaCellsStatus[i][j] == pieceIndex)
                {
                    gameAreaCellsStatus[i][j] = BlocksLevelGenerator.STATUS_NOT_TAKED;
                }
            }
        }
    }

    /// <summary>
    /// The level is complete only when no cell equals STATUS_NOT_TAKED, and copied blocked cells do
    /// not prevent it. The row width is read from row 0, since every row has CELL_COUNT entries. On
    /// success the palette is emptied so the next level picks a new one, the guide is skipped, and
    /// LevelManager.levelComplete is called.
    /// </summary>
    public void checkSuccess()
    {
        logCurrentCellsStatus();
        for (int i = 0; i < gameAreaCellsStatus.Count; i++)
        {
            for (int j = 0; j < gameAreaCellsStatus[0].Count; j++)
            {
                if (gameAreaCellsStatus[i][j] == BlocksLevelGenerator.STATUS_NOT_TAKED)
                {
                    return;
                }
            }
        }
        pieceColors = new List<Color>();
        BlocksGuideManager.instance.skipGuide();
        LevelManager.levelComplete();
    }

    private void logCurrentCellsStatus()
    {
        string logText = string.Empty;
        for (int i = gameAreaCellsStatus.Count - 1; i >= 0; i--)
        {
            List<int> rowData = gameAreaCellsStatus[i];
            string rowDataStr = string.Empty;
            for (int j = 0; j < rowData.Count; j++)
            {
                rowDataStr = rowDataStr + " " + gameAreaCellsStatus[i][j];

            }
            logText = logText + "\n" + rowDataStr;
        }
    }

    public void skipNewbie(HUIEvent huiEvent)
    {
        // Handler for the skip-guide UI event; it only stops the guide.
        BlocksGuideManager.instance.skipGuide();
    }

    /// <summary>
    /// Takes the first controller in spawn order that is not at its correct spot, snaps it there
    /// and records its index. Pieces under its shape go back to the selection area, and it is
    /// registered at its correct row and column. At most one piece is moved per call, and
    /// checkSuccess runs even when every piece was already correct.
    /// </summary>
    public void hint(HUIEvent huiEvent)
    {
        int count = controllers.Count;
        for (int i = 0; i < count; i++)
        {
            if (!controllers[i].checkPositionCorrect())
            {
                //推动该组件到正确位置
                controllers[i].setToCorrectPos();
                hintedIndex.Add(controllers[i].getPieceData().getPieceIndex());
                BlocksPieceData controllerPieceData = controllers[i].getPieceData();

                // Other pieces found under this piece's shape are returned before
                // resetCellStatusForPiece writes the correct cells, because that method overwrites
                // without checking.
                clearPieceArea(controllers[i]);
                resetCellStatusForPiece(controllerPieceData, controllerPieceData.getCorrectRow(), controllerPieceData.getCorrectColumn());
                break;
            }

        }
        checkSuccess();
    }

    public void clearPieceArea(BlocksPieceController controller)
    {
        // Board indices here are not bounds-checked, so the controller's shape must lie fully on
        // the board.
        Vector2 cellIndex = BlocksAreaUtils.instance.getPositionCellIndex(controller.transform.localPosition, controller.getPieceWidth());
        int row = (int)cellIndex.x;
        int cloumn = (int)cellIndex.y;

        BlocksPieceData data = controller.getPieceData();
        List<List<int>> cellsStatus = data.getCellsStatus();
        for (int i = 0; i < data.getRowCount(); i++)
        {
            for (int j = 0; j < data.getColumnCount(); j++)
            {
                // Matches only shape cells that sit over a cell owned by a different piece.
                if (cellsStatus[i][j] >= BlocksLevelGenerator.STATUS_TAKED_START && gameAreaCellsStatus[row + i][cloumn + j] >= BlocksLevelGenerator.STATUS_TAKED_START
                    && gameAreaCellsStatus[row + i][cloumn + j] != data.getPieceIndex())
                {
                    int pieceIndenx = gameAreaCellsStatus[row + i][cloumn + j];
                    // The owner is sent back to the selection area and its whole claim is freed,
                    // not just the overlapping cell.
                    BlocksPieceController controllerTmp = getPieceController(pieceIndenx);
                    controllerTmp.setToSelectArea();
                    clearCellStatus(pieceIndenx);
                }
            }
        }
    }
    /// <summary>
    /// Linear search by piece index; returns null when no controller matches.
    /// </summary>
    public BlocksPieceController getPieceController(int pieceIndex)
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            if (controllers[i].getPieceData().getPieceIndex() == pieceIndex)
            {
                return controllers[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Reset handler. It copies hintedIndex before init clears it, rebuilds the level, restores the
    /// copy, and snaps each hinted piece to its correct spot. The cell is then read back from the
    /// piece's new position and registered. No pieces need evicting, because the rebuilt grid holds
    /// no claims, and the palette is kept because init keeps a non-empty pieceColors.
    /// </summary>
    public void refresh(HUIEvent huiEvent)
    {
        List<int> hinted = new List<int>(hintedIndex);
        init();

        hintedIndex = hinted;
        int count = controllers.Count;
        for (int i = 0; i < count; i++)
        {
            if (hintedIndex.Contains(controllers[i].getPieceData().getPieceIndex()))
            {
                //推动该组件到正确位置
                controllers[i].setToCorrectPos();

                Vector2 cellIndex = BlocksAreaUtils.instance.getPositionCellIndex(controllers[i].transform.localPosition, controllers[i].getPieceWidth());
                int row = (int)cellIndex.x;
                int cloumn = (int)cellIndex.y;
                resetCellStatusForPiece(controllers[i].getPieceData(), row, cloumn);
            }
        }
    }

    public void toHome()
    {
        // Loads the scene named Home, which Unity requires to be in the build's scene list.
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// Resets every controller's render queue before raising this one, so only one piece is on top
    /// at a time.
    /// </summary>
    public void setPieceToTop(BlocksPieceController controller)
    {
        for (int i = 0; i < controllers.Count; i++)
        {
            controllers[i].setRenderQueueToNormal();
        }
        controller.setRenderQueueToTop();
    }

    /// <summary>
    /// Converts an HTML-style colour string to a Color; the success flag from TryParseHtmlString is
    /// not checked.
    /// </summary>
    public static Color parseColorStr(string hexColor)
    {
        Color color;
        ColorUtility.TryParseHtmlString(hexColor, out color);
        return color;
    }

    /// <summary>
    /// Picks a random palette from those listed for exactly pieceCount. If the count has no entry,
    /// the single palette under key 10 is used instead; for example, 2 pieces fall back to it.
    /// </summary>
    private void initPieceColors(int pieceCount)
    {
        if (colors.ContainsKey(pieceCount))
        {
            List<List<Color>> colorData = colors[pieceCount];
            if (colorData.Count != 0)
            {
                // Random.Range with int bounds excludes the upper bound. For example, count 3 has
                // four palettes, so selectIndex is 0 to 3.
                int selectIndex = Random.Range(0, colorData.Count);
                // pieceColors now refers to the list stored in colors, not a copy.
                pieceColors = colorData[selectIndex];
            }
        }

        if (pieceColors == null || pieceColors.Count == 0)
        {
            pieceColors = colors[10][0];
            LogUtil.Log("pieceColors");
        }
    }
}
