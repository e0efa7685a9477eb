/*
 * Runs the tutorial on guide levels. init supplies the ordered piece controllers, and currentIndex
 * points at the piece the player must place next. playAnim moves guideHand from that piece's spot
 * in the selection area to its centre on the board, and on its first call builds translucent
 * fading cells over the target. increaseIndex removes those cells and builds them for the next
 * piece. skipGuide stops the hand, removes the highlight and sets a flag, after which
 * isInGuideLevel reports false.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlocksGuideManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static BlocksGuideManager instance;
    List<BlocksPieceController> controllers = new List<BlocksPieceController>();

    /// <summary>
    /// Index into controllers of the piece being taught. increaseIndex moves it on; init starts it
    /// over on a reset.
    /// </summary>
    private int currentIndex = 0;

    public Sprite fingerNormal;
    public Sprite fingerPressed;

    public GameObject GuidePiecePanel;
    public GameObject cellPrefab;
    /// <summary>
    /// Null until the first highlight is built; playAnim uses that null to decide whether to build
    /// it.
    /// </summary>
    private List<BlocksCellController> cells;
    public GameObject fingerIns;
    public GuideHand guideHand;
    /// <summary>
    /// Only skipGuide sets this, and nothing clears it.
    /// </summary>
    bool isSkipNewbie = false;

    private void Awake()
    {
        instance = this;
    }
    
    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Replaces the list. On a guide level whose guide has already shown a piece (a reset), the
    /// guide starts over from the first piece.
    /// </summary>
    public void init(List<BlocksPieceController> controllers)
    {
        this.controllers = controllers;
        if (cells != null && isInGuideLevel())
        {
            stopAnim();
            currentIndex = -1;
            increaseIndex();
        }
    }

    public void playAnim()
    {
        if (!isInGuideLevel() || currentIndex >= controllers.Count)
        {
            return;
        }

        // Returns while the hand is still moving, so repeated calls don't restart it partway.
        if (guideHand.IsAnimRunning())
        {
            return;
        }

        BlocksPieceController controller = controllers[currentIndex];
        BlocksPieceData pieceData = controller.getPieceData();
        Vector2 startPos = BlocksAreaUtils.instance.getGameAreaStartPos();
        float oneCellWidth = BlocksAreaUtils.instance.getOneCellWidth();

        // Board position of the piece's lower-left cell, found by multiplying its correct column
        // and row by the cell width.
        Vector3 targetPos = new Vector3(startPos.x + pieceData.getCorrectColumn() * oneCellWidth, startPos.y + pieceData.getCorrectRow() * oneCellWidth, 0);
        // Half the piece's size in cells, times the cell width. For example, 3 columns with a
        // width of 0.5 gives deltaX 0.75, which moves the end point to the piece's centre.
        float deltaX = pieceData.getColumnCount() / 2f * (BlocksAreaUtils.instance.getGameAreaWidth() / BlocksAreaUtils.CELL_COUNT);
        float deltaY = pieceData.getRowCount() / 2f * (BlocksAreaUtils.instance.getGameAreaWidth() / BlocksAreaUtils.CELL_COUNT);

        Vector3 startTargetPos = targetPos + new Vector3(deltaX, deltaY, 0);
        Vector3 selectAreaPos = controller.getSelectAreaStartPos();
        // Start point in the selection area, raised by half the piece height times that area's y
        // scale.
        Vector3 startPosO = selectAreaPos + new Vector3(0, deltaY *controller.getSelectAreaScale().y , 0);

        // fingerIns is used here to turn local positions into world ones: each local position is
        // set and the world position read back. It is left at the target position.
        fingerIns.transform.localPosition = startPosO;
        Vector3 startWorldPos = fingerIns.transform.position;
        fingerIns.transform.localPosition = startTargetPos;
        Vector3 endWorldPos = fingerIns.transform.position;
        guideHand.StartMoveAnimCoroutine(new Vector3[] { startWorldPos, endWorldPos }, 1f, 1f);

        if (cells == null)
        {
            generateShinePieceAnim();
        }
    }

    public void increaseIndex()
    {
        currentIndex++;
        // Pieces put in place by a hint are not taught.
        while (currentIndex < controllers.Count && BlocksLevelLoader.instance.hintedIndex.Contains(controllers[currentIndex].getPieceData().getPieceIndex()))
        {
            currentIndex++;
        }
        // Loops over a copy while destroying each cell and stopping its animation.
        List<BlocksCellController> tem = new List<BlocksCellController>(cells);

        for (var i = tem.Count - 1; i >= 0; i--)
        {
            tem[i].stopAnim();
            Destroy(tem[i].gameObject);
        }

        cells.Clear();

        if (currentIndex >= controllers.Count)
        {
            return;
        }

        generateShinePieceAnim();
    }

    private void generateShinePieceAnim()
    {
        BlocksPieceController controller = controllers[currentIndex];
        BlocksPieceData pieceData = controller.getPieceData();

        List<List<int>> cellsStatus = pieceData.getCellsStatus();
        var width = BlocksAreaUtils.instance.getGameAreaWidth() / BlocksAreaUtils.CELL_COUNT;
        cells = new List<BlocksCellController>();

        // Picks the colour from the palette by cycling through it: colour index 7 with 5 colours
        // uses entry 2. Alpha is then set to 0.5.
        Color color = BlocksLevelLoader.instance.pieceColors[controller.getColorIndex() % BlocksLevelLoader.instance.pieceColors.Count];

        Color color2 = new Color(color.r, color.g, color.b, 0.5f);

        for (var i = 0; i < cellsStatus.Count; i++)
        {
            var list = cellsStatus[i];
            for (var j = 0; j < list.Count; j++)
            {
                var status = cellsStatus[i][j];
                if (status < BlocksLevelGenerator.STATUS_TAKED_START)
                {
                    continue;
                }

                // Offset by half a cell so each position marks a cell's centre.
                var cellWorldPosStart = (Vector3)(BlocksAreaUtils.instance.getGameAreaStartPos() + new Vector2(width / 2, width / 2));

                // Adds the piece's own row i and column j to its correct board row and column.
                Vector3 pos = cellWorldPosStart + new Vector3((pieceData.getCorrectColumn() + j) * width, (pieceData.getCorrectRow() + i) * width, 0);

                GameObject cellObj = Instantiate(cellPrefab);
                cellObj.transform.SetParent(GuidePiecePanel.transform);
                cellObj.transform.localPosition = pos;
                cellObj.transform.localScale = Vector3.one * BlocksAreaUtils.instance.getGameAreaCellScale();

                BlocksCellController cellController = cellObj.GetComponent<BlocksCellController>();
                cellController.setColor(color2);
                cellController.animFade();
                cells.Add(cellController);
            }
        }
    }

    public bool isInGuideLevel()
    {
        return LevelManager.isGuideLevel() && !isSkipNewbie;
    }

    /// <summary>
    /// Reports whether pieceIndex is the piece expected next. It returns false once every piece has
    /// been taught.
    /// </summary>
    public bool isCurrentPiece(int pieceIndex)
    {
        if (currentIndex >= controllers.Count)
        {
            return false;
        }

        BlocksPieceController controller = controllers[currentIndex];
        BlocksPieceData pieceData = controller.getPieceData();

        return pieceData.getPieceIndex() == pieceIndex;
    }

    public void stopAnim()
    {
        if (!isInGuideLevel())
        {
            return;
        }

        guideHand.StopGuideAnim();
    }

    public void skipGuide()
    {
        if (isInGuideLevel())
        {
            // stopAnim must run before the flag is set, because it checks isInGuideLevel and would
            // return early once isSkipNewbie is true.
            stopAnim();
            isSkipNewbie = true;

            List<BlocksCellController> tem = cells != null ? new List<BlocksCellController>(cells) : new List<BlocksCellController>();
            for (var i = tem.Count - 1; i >= 0; i--)
            {
                tem[i].stopAnim();
                Destroy(tem[i].gameObject);
            }
        }
    }
}
