/*
 * One draggable piece on the board. setPieceData builds the piece's coloured cells and a
 * half-transparent shadow copy from its shape grid, and setToSelectArea parks the piece in the
 * selection area. EasyTouch events then drive a drag: touch start lifts the piece to board scale,
 * touch down moves it and slides the shadow to the nearest grid cell, and touch up snaps it to
 * that cell and asks BlocksLevelLoader to place it, or sends it back. In a guide level only the
 * guide's current piece moves, and it is accepted only at its correct cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using HedgehogTeam.EasyTouch;
using UnityEngine.UI;
using DG.Tweening;

public class BlocksPieceController : MonoBehaviour
{

    public GameObject cellPrefab;
    public GameObject shadowPiece;
    public GameObject dragArea;
    public PolygonCollider2D colliderGameArea;
    public PolygonCollider2D colliderSelectArea;
    /// <summary>
    /// Position and scale from when the drag began; they are restored when the game area rejects
    /// the drop.
    /// </summary>
    private Vector3 oriPos;
    private Vector3 oriScale;

    private BlocksPieceData pieceData;
    //2个区域坐标
    private Vector3 selectAreaPos;
    /// <summary>
    /// Home position and scale in the selection area, set by the four-argument setToSelectArea and
    /// zero until then.
    /// </summary>
    private Vector3 selectAreaScale;

    private BlocksLevelLoader levelLoader;

    /// <summary>
    /// The finger holding a piece, or -1000 when no piece is held. The field is static, so every
    /// piece shares it and only one piece can be dragged at a time.
    /// </summary>
    static int fingerIndex = -1000;
    /// <summary>
    /// The piece being dragged by fingerIndex, or null when no piece is held.
    /// </summary>
    static BlocksPieceController draggedPiece = null;
    /// <summary>
    /// 展示方块的列表
    /// </summary>
    private List<List<GameObject>> shadowCells = new List<List<GameObject>>();
    /// <summary>
    /// 拼图方块的列表
    /// </summary>
    private List<BlocksCellController> cells = new List<BlocksCellController>();

    //记录当前阴影占位的格子坐标
    private Vector2 lastShadowCellIndex = new Vector2(0, 0);

    /// <summary>
    /// The EasyTouch events are static, so the handlers added here must be removed in OnDisable and
    /// OnDestroy; otherwise a disabled or destroyed piece keeps reacting to touches.
    /// </summary>
    void OnEnable()
    {
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchStart += On_TouchStart;
        EasyTouch.On_TouchUp += On_TouchUp;
    }

    /// <summary>
    /// Ends a drag cut off by the focus loss, without sound: only the held piece, the one raised to
    /// the top, is dropped, so a solved board is not completed again.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus && fingerIndex != -1000 && transform.GetSiblingIndex() == transform.parent.childCount - 1)
        {
            //解决失去焦点出现bug
            processTouchUp(Vector3.zero, false);
        }
    }

    private void OnDisable()
    {
        UnsubscribeEvent();
    }

    private void OnDestroy()
    {
        UnsubscribeEvent();
    }


    public BlocksPieceData getPieceData()
    {
        return pieceData;
    }

    public List<List<GameObject>> getShadowCells()
    {
        return shadowCells;
    }

    private void UnsubscribeEvent()
    {
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchUp -= On_TouchUp;
    }

    /// <summary>
    /// World point of the finger at the previous touch event; the piece moves by the difference
    /// each time.
    /// </summary>
    Vector3 startPosition;

    public float getPieceWidth()
    {
        return pieceWidth;
    }

    /// <summary>
    /// Lifts the piece only when the touch lands on it or one of its children and no other piece is
    /// being dragged.
    /// </summary>
    void On_TouchStart(Gesture gesture)
    {
        //已提示放置的拼图不可拖动
        if (levelLoader.hintedIndex.Contains(pieceData.getPieceIndex()))
        {
            return;
        }

        if (gesture.isOverGui)
        {
            if (gesture.pickedUIElement == gameObject || gesture.pickedUIElement.transform.IsChildOf(transform))
            {
                if (fingerIndex == -1000)
                {
                    if (BlocksGuideManager.instance.isInGuideLevel() && !BlocksGuideManager.instance.isCurrentPiece(getPieceData().getPieceIndex()))
                    {
                        return;
                    }
                    AudioManager.PlayOneShot(eAudioId.audio_shape_Choice);
                    levelLoader.setPieceToTop(this);
                    BlocksGuideManager.instance.stopAnim();
                    oriPos = transform.position;
                    oriScale = transform.localScale;
                    fingerIndex = gesture.fingerIndex;
                    draggedPiece = this;
                    transform.localScale = Vector3.one;
                    Vector3 pos;
                    // Keeps the piece's x and puts it above the finger by a third of the selection
                    // area's world height, so the finger does not cover it.
                    pos = new Vector3(transform.position.x, gesture.GetTouchToWorldPoint(gesture.position).y + BlocksAreaUtils.instance.getGameSelectWorldBounds().y / 3, 0);
                    float gameAreaGap;
                    // Half of the world width left beside the game area. The piece is kept inside
                    // the screen edges, each moved inward by half of this gap.
                    gameAreaGap = (BlocksAreaUtils.instance.getScreenEdgeInWorld().x * 2 - BlocksAreaUtils.instance.getGameMainWidth()) / 2;
                    float screenButtonEdge = -BlocksAreaUtils.instance.getScreenEdgeInWorld().x + gameAreaGap / 2;//屏幕下水平垂直方向边界
                    float screenTopEdge = BlocksAreaUtils.instance.getScreenEdgeInWorld().x - gameAreaGap / 2;//屏幕下水平垂直方向边界
                    // Converts the piece width from a 1080-wide reference into world units, taking
                    // getScreenEdgeInWorld().x as half the world width: with an edge of 5 and a
                    // width of 324, 324*2*5/1080 = 3. This local hides the field of the same name.
                    float pieceWidth = this.pieceWidth * 2 * BlocksAreaUtils.instance.getScreenEdgeInWorld().x / 1080;

                    // Example: a left limit of -4.5, a width of 3 and pos.x of -4 put the left
                    // side at -5.5, so pos.x moves to -3. The right side is clamped the same way.
                    if (pos.x - pieceWidth / 2 < screenButtonEdge)
                    {
                        pos = new Vector3(screenButtonEdge + pieceWidth / 2, pos.y, pos.z);
                    }
                    if (pos.x + pieceWidth / 2 > screenTopEdge)
                    {
                        pos = new Vector3(screenTopEdge - pieceWidth / 2, pos.y, pos.z);
                    }
                    transform.position = pos;
                    startPosition = gesture.GetTouchToWorldPoint(gesture.position);
                    // The piece is now at scale one, so the cell gap is recalculated for full-size
                    // cells.
                    resetCellsScale();
                }
            }
        }
    }

    void On_TouchDown(Gesture gesture)
    {
        if (gesture.isOverGui)
        {
            if (draggedPiece == this)
            {
                if (fingerIndex == gesture.fingerIndex)
                {
                    if (BlocksGuideManager.instance.isInGuideLevel() && !BlocksGuideManager.instance.isCurrentPiece(getPieceData().getPieceIndex()))
                    {
                        return;
                    }
                    // Moves by the finger's movement since the previous event rather than jumping
                    // to the finger, which keeps the offset where the piece was grabbed.
                    transform.position = transform.position + (gesture.GetTouchToWorldPoint(gesture.position) - startPosition);
                    startPosition = gesture.GetTouchToWorldPoint(gesture.position);
                    //根据位置选择格子索引
                    Vector2 showCellPos = BlocksAreaUtils.instance.getPositionCellIndex(transform.localPosition, pieceWidth);
                    Vector3 deltaPos = BlocksAreaUtils.instance.getCellPosition(showCellPos) - transform.localPosition;
                    // The shadow's offset is the distance from the piece to the nearest cell plus
                    // half the piece width, because setPieceData lays the cells out starting at
                    // -pieceWidth/2.
                    shadowPiece.transform.localPosition = new Vector3(deltaPos.x + pieceWidth / 2f, deltaPos.y, 0);
                    // resetShadow runs only when the nearest cell changes, not on every move.
                    if (showCellPos.x != lastShadowCellIndex.x || showCellPos.y != lastShadowCellIndex.y)
                    {
                        levelLoader.resetShadow(this, BlocksAreaUtils.instance.getPositionCellIndex(transform.localPosition, pieceWidth));
                    }
                    lastShadowCellIndex = showCellPos;
                }
            }
        }
    }

    void On_TouchUp(Gesture gesture)
    {
        if (gesture.isOverGui)
        {
            if (draggedPiece == this)
            {
                if (fingerIndex == gesture.fingerIndex)
                {
                    processTouchUp(gesture.deltaPosition, true);
                }
            }
        }
    }
    void processTouchUp(Vector3 deltaPosition, bool playAudio)
    {
        // Cleared first so the drag ends even when the guide check below rejects this piece.
        fingerIndex = -1000;
        draggedPiece = null;
        //应在方块中心点计算
        if (BlocksGuideManager.instance.isInGuideLevel() && !BlocksGuideManager.instance.isCurrentPiece(getPieceData().getPieceIndex()))
        {
            return;
        }

        transform.localPosition = transform.localPosition + deltaPosition;


        Vector2 showCellPos = BlocksAreaUtils.instance.getPositionCellIndex(transform.localPosition, pieceWidth);
        Vector3 deltaPos = BlocksAreaUtils.instance.getCellPosition(showCellPos) - transform.localPosition;
        shadowPiece.transform.localPosition = new Vector3(deltaPos.x + pieceWidth / 2f, deltaPos.y, 0);
        //吸附重置位置
        transform.localPosition = transform.localPosition + shadowPiece.transform.localPosition;
        shadowPiece.transform.localPosition = Vector3.zero;

        // In a guide level a drop counts only at the piece's correct cell, and the guide step
        // advances before checkSuccess runs. A drop on any other cell clears the piece's cells and
        // sends it home.
        if (BlocksGuideManager.instance.isInGuideLevel() && BlocksGuideManager.instance.isCurrentPiece(getPieceData().getPieceIndex()))
        {
            if (checkPositionCorrect())
            {
                levelLoader.placeInGameArea(this);
                BlocksGuideManager.instance.increaseIndex();
                levelLoader.checkSuccess();
                if (playAudio)
                {
                    AudioManager.PlayOneShot(eAudioId.audio_shape_complete1);
                }

            }
            else
            {
                levelLoader.clearCellStatus(pieceData.getPieceIndex());
                setToSelectArea();
            }
        }
        else
        {
            // A drop whose y is below the top of the selection area (its start y plus its height)
            // clears the piece's cells in the loader and returns it home.
            if (transform.localPosition.y < BlocksAreaUtils.instance.getSelectAreaStartPos().y + BlocksAreaUtils.instance.getGameSelectBounds().y)
            {
                levelLoader.clearCellStatus(pieceData.getPieceIndex());
                setToSelectArea();
            }
            else if (!levelLoader.placeInGameArea(this))
            {
                // A drop the board rejects goes back to where the drag began, which can be an
                // earlier board position rather than the selection area.
                transform.position = oriPos;
                transform.localScale = oriScale;
                shadowPiece.transform.position = oriPos;
                resetCellsScale();
            }
            else
            {
                if (playAudio)
                {
                    AudioManager.PlayOneShot(eAudioId.audio_shape_complete1);
                }
                levelLoader.checkSuccess();
            }
        }


        //设置是否显示选择区域边界框
        if (Mathf.Approximately(transform.localPosition.x, selectAreaPos.x) && Mathf.Approximately(transform.localPosition.y, selectAreaPos.y))
        {
            dragArea.SetActive(true);
        }
        else
        {
            dragArea.SetActive(false);
        }
        BlocksGuideManager.instance.playAnim();
    }

    public void setRenderQueueToNormal()
    {
    }

    /// <summary>
    /// Moving the piece to the end of its parent's children draws it above the other pieces.
    /// </summary>
    public void setRenderQueueToTop()
    {
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.SetAsLastSibling();
    }

    // Use this for initialization
    void Start()
    {


    }

    float pieceWidth = 0;
    int colorIndex;
    /// <summary>
    /// Must run before any touch handling, because the handlers use levelLoader and pieceData. Row
    /// 0 of the shape is built at the bottom, with each cell centred in its slot: with a cell width
    /// of 100 and a piece width of 300, the columns sit at x = -100, 0 and 100 and the rows at y =
    /// 50, 150 and up.
    /// </summary>
    public void setPieceData(BlocksPieceData pieceData, BlocksLevelLoader levelLoader, float pieceWidth, int colorIndex)
    {
        this.pieceWidth = pieceWidth;
        this.levelLoader = levelLoader;
        this.pieceData = pieceData;
        this.colorIndex = colorIndex;
        List<List<int>> cellsStatus = pieceData.getCellsStatus();
        //根据数据生成格子拼块，小格子从左下角开始生成
        float cellWidth = BlocksAreaUtils.instance.getGameAreaWidth() / BlocksAreaUtils.CELL_COUNT;
        shadowCells = new List<List<GameObject>>();
        //初始偏移位置
        float startOffsetX = -pieceWidth / 2f + cellWidth / 2f;
        float startOffsetY = 0 + cellWidth / 2f;
        int cellPixelWidth = (int)(BlocksAreaUtils.instance.getGameAreaWidth() / BlocksAreaUtils.CELL_COUNT * transform.localScale.x);
        // Shrinks each cell by about two pixels to leave a gap; a 120-pixel cell gets 118/120 ≈
        // 0.983.
        float cellScale = (cellPixelWidth - 2f) / cellPixelWidth;
        for (int i = 0; i < cellsStatus.Count; i++)
        {
            List<GameObject> shadowCellsRow = new List<GameObject>();
            shadowCells.Add(shadowCellsRow);
            List<int> row = cellsStatus[i];
            for (int j = 0; j < row.Count; j++)
            {
                int status = cellsStatus[i][j];
                // An empty slot adds null to shadowCells so its rows and columns keep the shape
                // grid's indices; only filled slots go into cells.
                if (status < BlocksLevelGenerator.STATUS_TAKED_START)
                {
                    shadowCellsRow.Add(null);
                    continue;
                }


                //从左下角-j边上生成，0.5倍宽度偏移
                Vector3 cellPos = new Vector3(startOffsetX + j * cellWidth, startOffsetY + i * cellWidth, 0);
                GameObject cell = Instantiate(cellPrefab);
                cell.transform.SetParent(gameObject.transform);
                cell.transform.localPosition = cellPos;
                cell.transform.localScale = Vector3.one * BlocksAreaUtils.instance.getGameAreaCellScale() * cellScale;
                BlocksCellController cellController = cell.GetComponent<BlocksCellController>();
                // Colours wrap around the loader's palette, so colorIndex may be larger than the
                // palette.
                Color color = levelLoader.pieceColors[colorIndex % levelLoader.pieceColors.Count];
                cellController.setColor(color);
                cellController.enableLight();
                cells.Add(cellController);

                //将当前坐标的格子放到阴影样式格子当中

                GameObject cellShadow = Instantiate(cellPrefab);
                cellShadow.transform.SetParent(shadowPiece.transform);
                cellShadow.transform.localPosition = cellPos;
                cellShadow.transform.localScale = Vector3.one * BlocksAreaUtils.instance.getGameAreaCellScale() * cellScale;
                BlocksCellController shadowCellController = cellShadow.GetComponent<BlocksCellController>();
                // Each shadow cell copies its cell's position and colour at half opacity and sits
                // under shadowPiece, so moving shadowPiece moves the whole preview.
                shadowCellController.setColor(new Color(color.r, color.g, color.b, 0.5f));
                shadowCellsRow.Add(cellShadow);
            }

        }


    }

    /// <summary>
    /// Recomputes the gap factor for the piece's current x scale; at scale one it uses the unscaled
    /// cell width, so a 125-pixel cell gives 123/125 = 0.984. Null shadow slots are skipped.
    /// </summary>
    private void resetCellsScale()
    {
        float detaScale = 1;


        if (transform.localScale != Vector3.one)
        {
            int num = (int)(BlocksAreaUtils.instance.getGameAreaWidth() / BlocksAreaUtils.CELL_COUNT * transform.localScale.x);
            detaScale = (num - 2f) / num;
        }
        else
        {
            int num = (int)(BlocksAreaUtils.instance.getGameAreaWidth() / BlocksAreaUtils.CELL_COUNT);
            detaScale = (num - 2f) / num;
        }


        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].transform.localScale = Vector3.one * BlocksAreaUtils.instance.getGameAreaCellScale() * detaScale;
        }


        for (int i = 0; i < shadowCells.Count; i++)
        {
            for (int j = 0; j < shadowCells[i].Count; j++)
            {
                if (shadowCells[i][j] != null)
                {
                    shadowCells[i][j].transform.localScale = Vector3.one * BlocksAreaUtils.instance.getGameAreaCellScale() * detaScale;
                }
            }
        }
    }

    /// <summary>
    /// 设置起始区域
    /// </summary>
    /// <param name="selectAreaPos"></param>
    /// <param name="selectAreaScale"></param>
    public void setToSelectArea(Vector3 selectAreaPos, Vector3 selectAreaScale, Vector2 dragAreaRect, Vector2 dragAreaDetaPos)
    {
        // Stores the home position and scale that every later return to the selection area reuses,
        // sizes and places the drag frame, then moves the piece home.
        this.selectAreaPos = selectAreaPos;
        this.selectAreaScale = selectAreaScale;
        dragArea.GetComponent<RectTransform>().sizeDelta = dragAreaRect;
        dragArea.transform.localPosition = dragAreaDetaPos;

        setToSelectArea();
    }

    /// <summary>
    /// Returns the piece to its stored home, which is zero position and scale if the four-argument
    /// overload has not run yet.
    /// </summary>
    public void setToSelectArea()
    {
        gameObject.transform.localPosition = selectAreaPos;
        gameObject.transform.localScale = selectAreaScale;
        dragArea.SetActive(true);
        resetCellsScale();
    }


    public Vector3 getSelectAreaStartPos()
    {
        return selectAreaPos;
    }

    public Vector3 getSelectAreaScale()
    {
        return selectAreaScale;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// getPositionCellIndex puts the row in x and the column in y, and both must match the piece's
    /// correct row and column.
    /// </summary>
    public bool checkPositionCorrect()
    {

        Vector2 correctPos = BlocksAreaUtils.instance.getPositionCellIndex(transform.localPosition, pieceWidth);
        int targetRow = (int)correctPos.x;
        int targetColumn = (int)correctPos.y;
        if (targetRow == pieceData.getCorrectRow() && targetColumn == pieceData.getCorrectColumn())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Puts the piece's bottom-centre origin on its correct cell: a start of (0,0), a cell width of
    /// 100, correct column 2, 3 columns and row 1 give (350, 100). Each cell also shows its hint
    /// marker, and the tray frame is hidden.
    /// </summary>
    public void setToCorrectPos()
    {
        Vector2 startPos = BlocksAreaUtils.instance.getGameAreaStartPos();
        float oneCellWidth = BlocksAreaUtils.instance.getOneCellWidth();
        transform.localPosition = new Vector3(startPos.x + pieceData.getCorrectColumn() * oneCellWidth + pieceData.getColumnCount() * oneCellWidth / 2, startPos.y + pieceData.getCorrectRow() * oneCellWidth, 0);
        transform.localScale = Vector3.one;
        dragArea.SetActive(false);
        for (int i = 0; i < cells.Count; i++) {
            cells[i].showHintedImage();
        }
        resetCellsScale();
        // A piece put in place by a hint is not taught: the guide moves on to the next one.
        if (BlocksGuideManager.instance.isInGuideLevel() && BlocksGuideManager.instance.isCurrentPiece(pieceData.getPieceIndex()))
        {
            BlocksGuideManager.instance.increaseIndex();
            BlocksGuideManager.instance.stopAnim();
            BlocksGuideManager.instance.playAnim();
        }
    }

    public int getColorIndex()
    {
        return colorIndex;
    }
}
