/*
 * Measures the square play area and the level-select panel in world space, and converts between
 * world positions and cell indexes on a CELL_COUNT by CELL_COUNT grid. Awake publishes the
 * component through the static Instance, which other classes read. Most getters compute a value
 * once and cache it, treating zero as not yet computed. They also build on each other: the start
 * corner comes from the center and the width, and the scale, snapping and cell lookups come from
 * the start corner and the width divided by CELL_COUNT. CELL_COUNT is a public static, so any
 * class can change it, and setCellCount also clears the cached scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TangramAreaUtils : MonoBehaviour
{
    //原始游戏方块大小
    public static int OLD_CELL_COUNT = 10;
    public GameObject gameAreaPanel;
    public GameObject selectAreaPanel;
    public static TangramAreaUtils Instance;
    //游戏方框边距和选择界面边距比例
    public static float AREA_P_GAME_MAIN_PADDING = .1f;
    /// <summary>
    /// Read on every call by the cell conversions below, so a change takes effect at once
    /// everywhere except in the cached scale.
    /// </summary>
    public static int CELL_COUNT = 10;
    public static int SELECT_AREA_ONE_ROW_COUNT = 6;


    public static float SELECTION_AREA_PADDING_PERCENT = 1 /(SELECT_AREA_ONE_ROW_COUNT * 6);

    private Vector3 worldScreenInfo = Vector3.zero;
    private Vector3 gameMainCenter = Vector3.zero;
    private Vector2 gameMainStartXY = Vector2.zero;
    private float gameMainWidth;
    private Vector3 gameMainScale = Vector3.zero;

    private Vector3 gameSelectCenter = Vector3.zero;
    private Vector2 gameSelectBounds = Vector2.zero;
    private float gameSelectAreaItemMargin;
    private float gameSelectAreaLineMargin;

    private List<Vector3> gameAreaEdgeVertexs = new List<Vector3>();
    private int[] gameAreaEdgeTriangles;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    public void setCellCount(int cellCount)
    {
        CELL_COUNT = cellCount;
        // Zero marks the scale as stale, so getGameMainScale recomputes it with the new count;
        // none of the other cached values depend on the count.
        gameMainScale = Vector3.zero;
    }
    /// <summary>
    /// 获取世界坐标中的手机最右边的世界坐标
    ///  x 为屏幕右边的坐标轴
    ///  y 为屏幕上边的坐标轴
    /// </summary>
    /// <returns>右上角的世界坐标(x,y)</returns>
    public Vector3 getScreenEdgeInWorld()
    {
        // The world point of the screen's top-right pixel is computed once and reused, so later
        // camera or screen changes do not alter the result.
        if (worldScreenInfo.Equals(Vector3.zero))
        {
            Vector3 newByupposition = new Vector3(Screen.width, Screen.height, 0);
            this.worldScreenInfo = Camera.main.ScreenToWorldPoint(newByupposition);
        }
        return this.worldScreenInfo;
    }

    /// <summary>
    /// 获取游戏方框的中心点
    /// </summary>
    /// <returns></returns>
    public Vector3 getGameMainCenter()
    {
        // A panel that really sits at the origin leaves the cache at zero, so its position is then
        // re-read on every call.
        if (this.gameMainCenter == Vector3.zero)
        {
            this.gameMainCenter = this.gameAreaPanel.transform.position;
        }
        return gameMainCenter;
    }

    /// <summary>
    /// 游戏场景的方框村长度,获取到的值已经处于场景里面
    /// </summary>
    /// <returns></returns>
    public float getGameMainWidth()
    {
        if (gameMainWidth == 0)
        {
            RectTransform rect = gameAreaPanel.GetComponent<RectTransform>();
            Vector3[] corners = new Vector3[4];
            // Unity fills the corners clockwise from bottom-left, so corner 2 minus corner 1 in x
            // is the width and corner 1 minus corner 0 in y is the height.
            rect.GetWorldCorners(corners);

            // The smaller side is used so the grid stays square inside a non-square panel; for
            // example, a 6 by 5 rect gives a width of 5.
            gameMainWidth = Mathf.Min(corners[2].x - corners[1].x, corners[1].y - corners[0].y);
        }
        return gameMainWidth;
    }

    /// <summary>
    /// 获取游戏方框真正的左下角坐标
    /// </summary>
    /// <returns></returns>
    public Vector2 getGameMainStartXY()
    {
        if (gameMainStartXY == Vector2.zero)
        {
            Vector3 center = this.getGameMainCenter();
            float width = this.getGameMainWidth();
            // The square is centered on the panel: center (1, 0) and width 4 give a start of (-1,
            // -2).
            gameMainStartXY = new Vector2(center.x - width / 2, center.y - width / 2);
        }
        return gameMainStartXY;
    }

    /// <summary>
    /// 获取当前游戏界面（游戏方框附近）图形缩放大小
    /// </summary>
    public Vector3 getGameMainScale()
    {
        if (gameMainScale == Vector3.zero)
        {
            float width = getGameMainWidth();
            // One cell's world size, applied equally on all three axes: a width of 5 with 10 cells
            // gives 0.5.
            this.gameMainScale = new Vector3(width / TangramAreaUtils.CELL_COUNT, width / TangramAreaUtils.CELL_COUNT, width / TangramAreaUtils.CELL_COUNT);
        }
        return this.gameMainScale;
    }

    /// <summary>
    /// 游戏场景的格子调整到中心位置
    /// </summary>
    /// <param name="oriPos"></param>
    /// <returns></returns>
    public Vector3 adjustPosition(Vector3 oriPos)
    {
        Vector2 gameMainStartPos = this.getGameMainStartXY();
        float oneLength = this.getGameMainWidth() / TangramAreaUtils.CELL_COUNT;

        float junyu1 = (oriPos.x - gameMainStartPos.x) % oneLength;
        float junyu2 = (oriPos.y - gameMainStartPos.y) % oneLength;

        // Moves the point to the center of its cell. With start 0 and a cell of 0.5, x = 1.3
        // leaves a remainder of 0.3, the offset is 0.25 - 0.3 = -0.05, and the result is 1.25; z
        // is kept.
        float offsetX = oneLength / 2 - junyu1;
        float offsetY = oneLength / 2 - junyu2;
        return new Vector3(oriPos.x + offsetX, oriPos.y + offsetY, oriPos.z);
    }

    /// <summary>
    /// 获取右侧选关的选择界面的中心位置
    /// </summary>
    public Vector3 getGameSelectCenter()
    {
        if (gameSelectCenter == Vector3.zero)
        {
            this.gameSelectCenter = this.selectAreaPanel.transform.position;
        }
        return gameSelectCenter;
    }

    public Vector2 getGameSelectBounds()
    {
        if (this.gameSelectBounds == Vector2.zero)
        {
            Vector3 screenInWorld = this.getScreenEdgeInWorld();

            RectTransform rect = selectAreaPanel.GetComponent<RectTransform>();
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            float height = (corners[1].y - corners[0].y);
            float width = (corners[2].x - corners[1].x);
            // The Vector3 is converted to a Vector2 that holds the width in x and the height in y.
            this.gameSelectBounds = new Vector3(width, height);
        }
        return gameSelectBounds;
    }

    //获取右侧选关每个节目的间距
    public float getGameSelectAreaItemMargin()
    {
        if (gameSelectAreaItemMargin == 0)
        {
            Vector2 bounds = this.getGameSelectBounds();
            // The 1f forces float division, so the item gap is the panel width divided by 48; a
            // panel 4.8 wide gives 0.1.
            this.gameSelectAreaItemMargin = bounds.x * (1f / (SELECT_AREA_ONE_ROW_COUNT * 8));
        }
        return gameSelectAreaItemMargin;
    }

    //获取右侧选关每行的间距
    public float getGameSelectAreaLineMargin()
    {
        if (gameSelectAreaLineMargin == 0)
        {
            Vector2 bounds = this.getGameSelectBounds();
            // The line gap is one sixteenth of the panel height.
            this.gameSelectAreaLineMargin = bounds.y * 0.0625f;
        }
        return gameSelectAreaLineMargin;
    }

    public List<Vector3> getGameAreaEdgeVertexs()
    {
        // The triangle array doubles as the built flag, so the vertex list is filled only once,
        // even though both getters can trigger generation.
        if (gameAreaEdgeTriangles == null)
        {
            generateGameEdge();
        }
        return this.gameAreaEdgeVertexs;
    }

    private void generateGameEdge()
    {
        Vector3 screenWorld = getScreenEdgeInWorld();
        Vector2 gameMainStart = getGameMainStartXY();
        float gameMainwidth = this.getGameMainWidth();
        // The four corners of the play square are added counterclockwise from bottom-left, all at
        // z 0.
        this.gameAreaEdgeVertexs.Add(new Vector3(gameMainStart.x, gameMainStart.y, 0));
        this.gameAreaEdgeVertexs.Add(new Vector3(gameMainStart.x + gameMainwidth, gameMainStart.y, 0));
        this.gameAreaEdgeVertexs.Add(new Vector3(gameMainStart.x + gameMainwidth, gameMainStart.y + gameMainwidth, 0));
        this.gameAreaEdgeVertexs.Add(new Vector3(gameMainStart.x, gameMainStart.y + gameMainwidth, 0));
        this.gameAreaEdgeTriangles = new int[]{ 0,1,9,9,1,8,8,1,2,7,8,2,3,7,2,6,7,3,4,6,3,3,6,4};
    }

    public int[] getGameAreaEdgeTriangles()
    {
        if (gameAreaEdgeTriangles == null)
        {
            generateGameEdge();
        }
        return this.gameAreaEdgeTriangles;
    }

    private Vector2[] V3ToV2(Vector3[] tmp)
    {
        Vector2[] res = new Vector2[tmp.Length];
        for (int i = 0; i < tmp.Length; i++)
        {
            res[i] = new Vector2(tmp[i].x, tmp[i].y);
        }
        return res;
    }

    public bool checkPositionCorrect(Vector3 pos, int cellIndex)
    {

        Vector2 startPos = getGameMainStartXY();
        float oneLength = getGameMainWidth() / TangramAreaUtils.CELL_COUNT;
        //pos是超出十字区域的坐标直接返回false
        if (pos.x < startPos.x || pos.x > (startPos.x + getGameMainWidth()) || pos.y < startPos.y || pos.y > (startPos.y + getGameMainWidth()))
        {
            return false;
        }

        // Truncation picks the cell that contains the point, and indexes run row by row from the
        // bottom-left. With 10 cells of 0.5, an offset of (1.3, 0.7) gives column 2, row 1 and
        // index 12.
        int offsetX = (int)((pos.x - startPos.x) / oneLength);
        int offsetY = (int)((pos.y - startPos.y) / oneLength);
        int posCellIndex = offsetY * TangramAreaUtils.CELL_COUNT + offsetX;
        return posCellIndex == cellIndex;
    }


    public Vector3 getCorrectPosition(TangramPieceData pieceData)
    {
        int cellIndex = pieceData.getCenterIndex();
        Vector2 startPos = getGameMainStartXY();
        float oneLength = getGameMainWidth() / TangramAreaUtils.CELL_COUNT;
        //计算该格子中心在屏幕中的坐标
        int row_index = cellIndex % TangramAreaUtils.CELL_COUNT;
        int col_index = cellIndex / TangramAreaUtils.CELL_COUNT;
        // Reverses checkPositionCorrect's numbering: row_index holds the remainder (the column)
        // and col_index the quotient (the row). Index 12 with 10 cells therefore lands 2.5 and 1.5
        // cell lengths from the start.
        Vector3 res = new Vector3(startPos.x + row_index * oneLength + oneLength / 2, startPos.y + col_index * oneLength + oneLength / 2, 0);
        return res;
    }
}
