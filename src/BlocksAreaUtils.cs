/*
 * Converts between the puzzle grid and positions in the game area, and measures the selection
 * area, for other code through the static instance set in Awake. Each measurement is read lazily
 * from the gameAreaPanel or selectAreaPanel RectTransform, or from the main camera, on first use.
 * It is then cached in a field whose sentinel (0, Vector zero, or a -10000 or -1000 pair) means
 * not yet computed, so the panels must be laid out before the first call, and later layout changes
 * are not picked up. getCellPosition and getPositionCellIndex are inverses built on the same cell
 * width and lower-left start point. CELL_COUNT is a shared static that other code may rewrite
 * between rounds.
 */
using UnityEngine;
using System;

public class BlocksAreaUtils : MonoBehaviour
{

    /// <summary>
    /// Cells per side of the square board. It is static and public, so writing it changes every
    /// getter that divides by it, but the cached oneCellWidth and gameAreaCellScale only follow if
    /// setCellCount resets them.
    /// </summary>
    public static  int CELL_COUNT = 9;
    //游戏格子总区域的尺寸，相对于screen，但是是Game Area这个panel在screen中间
    /// <summary>
    /// 游戏展示区域的width，是以gameAreaPanel的width计算出来的，最大值的区域
    /// </summary>
    private float gameAreaWidth;//0表示还没有获取
    //用与输出屏幕坐标转换为世界坐标的计算参考，举例：世界坐标(0,0)转换成屏幕坐标后，通过screenEdgeInWorld转换试编辑器上后等于Canvas的Game Area
    //的Width/Height
    //注意：这个坐标，是相机看到的世界坐标，Game Area的坐标是这个范围的一半
    private Vector3 worldScreenInfo = Vector3.zero;
    /// <summary>
    /// cellStatus对应的世界坐标是从左下角开始，遵循先行后列的原则
    /// </summary>
    private Vector2 gameAreaStartPos = new Vector2(-10000,-10000);
    /// <summary>
    /// 游戏区域对应屏幕上的真实尺寸转为Unity世界坐标的比例
    /// </summary>
    private float pixelToWorldScale;
    /// <summary>
    /// Reference size of a cell sprite; getGameAreaCellScale divides the real cell width by it.
    /// </summary>
    public static float CELL_ORI_WIDTH_PIXEL = 100;
    private float oneCellWidth;
    private float gameAreaCellScale;

    //存放方块的区域
    public GameObject gameAreaPanel;
    public GameObject selectAreaPanel;
    private float gameMainWidth;
    /// <summary>
    /// 选择待放置方块的区域的大小，width和height是一样的，都被setSelectAreaBounds设置过
    /// </summary>
    private Vector2 gameSelectBounds = Vector2.zero;
    /// <summary>
    /// Used to derive the horizontal margin: the select area width is split into 6 * 8 = 48 parts.
    /// </summary>
    public static int ONEROW_MAX_COUNT = 6;
    /// <summary>
    /// 方块和方块的水平间距，and the distance between two cols可以用这个计算出宽度
    /// </summary>
    private float gameSelectAreaItemMargin;
    //垂直方向
    private float gameSelectAreaLineMargin;
    /// <summary>
    /// selectAreaPanel的左下角在GridLayout下的位置
    /// </summary>
    private Vector2 selectAreaStartPos = new Vector2(-1000, -1000);

    private Vector2 gameSelectWorldBounds = Vector2.zero;

    public static BlocksAreaUtils instance;
    void Awake()
    {
        // The most recently awakened component becomes the one reached through this static.
        instance = this;
    }

    /// <summary>
    /// 变量下一轮的时候可以重置cellcount
    /// </summary>
    /// <param name="cellCount"></param>
    public void setCellCount(int cellCount)
    {
        // Zeroing both caches makes the next getOneCellWidth and getGameAreaCellScale call
        // recompute with the new count; the area size and start position caches do not depend on
        // the count and are kept.
        CELL_COUNT = cellCount;
        this.oneCellWidth = 0;
        this.gameAreaCellScale = 0;
    }
    /// <summary>
    /// 获取屏幕最右上角的坐标，该坐标是在camera看到的正投影坐标中的坐标，注意是屏幕对应的画面所在的世界坐标，而不是坐标的范围
    /// </summary>
    /// <returns></returns>
    public Vector3 getScreenEdgeInWorld()
    {
        // Vector3.zero doubles as the not-computed marker.
        if (worldScreenInfo.Equals(Vector3.zero))
        {
            Vector3 edgeInScreen = new Vector3(Screen.width, Screen.height, 0);
            // Projects the top-right screen pixel through the main camera; for an orthographic
            // camera centred on the origin, x and y are half the visible world width and height.
            worldScreenInfo = Camera.main.ScreenToWorldPoint(edgeInScreen);
        }
        return worldScreenInfo;
    }

    
    /// <summary>
    /// 游戏区域的宽度，取最小值
    /// </summary>
    /// <returns></returns>
    public float getGameAreaWidth()
    {
        if (gameAreaWidth == 0)
        {
           RectTransform rectTransform = gameAreaPanel.GetComponent<RectTransform>();
           // Takes the smaller side so a square board fits, e.g. an 810 x 1000 rect gives 810; the
           // value is in the rect's local units, not world units.
           gameAreaWidth = Mathf.Min(rectTransform.rect.width, rectTransform.rect.height);
        }

        return gameAreaWidth;
    }

    /// <summary>
    /// 游戏最外层区域的宽度，指的是自适应屏幕的宽度
    /// </summary>
    /// <returns></returns>
    public float getGameMainWidth()
    {
        if(gameMainWidth == 0)
        {
            RectTransform rectTransform = gameAreaPanel.GetComponent<RectTransform>();
            Vector3[] corners = new Vector3[4]; 
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corner 1
            // minus corner 0 in y is the height and corner 2 minus corner 1 in x is the width; the
            // result is in world units, unlike getGameAreaWidth.
            rectTransform.GetWorldCorners(corners);
            float height = corners[1].y - corners[0].y;
            float width = corners[2].x - corners[1].x;
            gameMainWidth = Mathf.Min(height,width);
        }
        return gameMainWidth;
    }

    /// <summary>
    /// gameAreaPanel的左下角的屏幕坐标
    /// </summary>
    /// <returns></returns>
    public Vector2 getGameAreaStartPos()
    {
        if(gameAreaStartPos.x == -10000 && gameAreaStartPos.y == -10000)
        {
            RectTransform rectTransform = gameAreaPanel.GetComponent<RectTransform>();
            //实际x在屏幕中间，无需替换
            float positionX = gameAreaPanel.transform.localPosition.x;//越往左越小，右侧最大，即rectTransform.rect.width相当innerWidth,越往下越小
            // Centres the square board inside the rect by adding half the leftover on each axis to
            // the panel's local position; an 810 x 1000 rect gives a marginX of 0 and a marginY of
            // 95.
            float panelMarginX = (rectTransform.rect.width - getGameAreaWidth()) / 2;
            positionX = positionX + panelMarginX;
            float positionY = gameAreaPanel.transform.localPosition.y;
            float panelMarginY = (rectTransform.rect.height - getGameAreaWidth()) / 2;
            positionY = positionY + panelMarginY;
            gameAreaStartPos = new Vector2(positionX, positionY);
        }

        return gameAreaStartPos;
    }

    /// <summary>
    /// 返回屏幕上一像素对应unity中世界的单位1的比例
    /// 根据Camera的orthographics size，假设1080p，屏幕是1920*1080, 则1就是1920分之2214
    /// 原理： screenHeight is:orthographicSize * 2
    /// 右上角是screenWidth/2,screenheight/2， 右下角是(screenWidth/2,-screenheight/2)
    /// </summary>
    public float getPixelToWorldScale()
    {
        if (pixelToWorldScale == 0)
        {
            float gameAreaWidth = getGameAreaWidth();//屏幕上对应的width
            //获得右上角的空间坐标
            pixelToWorldScale = (2 * getScreenEdgeInWorld().x) / Screen.width;
        }
        return pixelToWorldScale;
    }

    /// <summary>
    /// 单个格子的宽度,单位为世界坐标的单位
    /// </summary>
    /// <returns></returns>
    public float getOneCellWidth()
    {
        if(oneCellWidth == 0)
        {
            // e.g. an 810-wide area with CELL_COUNT 9 gives 90.
            oneCellWidth = getGameAreaWidth() / CELL_COUNT;
        }
        return oneCellWidth;
    }

    /// <summary>
    /// 用gamearea的真实单个格子宽度除以格子原始宽度,得到游戏区域的格子应该有的缩放比例
    /// </summary>
    /// <returns></returns>
    public float getGameAreaCellScale()
    {
        if(gameAreaCellScale == 0)
        {
            // e.g. 810 / 9 / 100 = 0.9, the scale to apply to a 100-unit cell sprite.
            gameAreaCellScale = getGameAreaWidth() / CELL_COUNT / BlocksAreaUtils.CELL_ORI_WIDTH_PIXEL;
        }
        return gameAreaCellScale;
    }

    public Vector2 getGameSelectBounds()
    {
        if (gameSelectBounds == Vector2.zero)
        {
            RectTransform rect = selectAreaPanel.GetComponent<RectTransform>();
            // Local rect size of the select area, cached the first time it is read.
            gameSelectBounds = new Vector2(rect.rect.width, rect.rect.height);
        }
        return gameSelectBounds;
    }


    public Vector2 getGameSelectWorldBounds()
    {
        if(gameSelectWorldBounds == Vector2.zero)
        {
            RectTransform rect = selectAreaPanel.GetComponent<RectTransform>();
            Vector3[] corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            float height = corners[1].y - corners[0].y;
            float width = corners[2].x - corners[1].x;
            // Uses the same corner layout as getGameMainWidth; the Vector3 is narrowed into the
            // Vector2 field, dropping z.
            gameSelectWorldBounds = new Vector3(width, height);
        }
        return gameSelectWorldBounds;

    }

    public float getGameSelectWorldStartX()
    {
        // Not cached: the left world x is read from the corners on every call.
        RectTransform rect = selectAreaPanel.GetComponent<RectTransform>();
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        return corners[0].x;
    }

    public Vector2 getSelectAreaStartPos()
    {
        if (selectAreaStartPos.x == -1000 && selectAreaStartPos.y == -1000)
        {
            // Cached from localPosition once; the -1000 pair is the not-computed marker.
            selectAreaStartPos = new Vector2(selectAreaPanel.transform.localPosition.x, selectAreaPanel.transform.localPosition.y);
        }
        return selectAreaStartPos;
    }

    public float getGameSelectAreaItemMargin()
    {
        if(gameSelectAreaItemMargin == 0)
        {
            Vector2 areaBounds = getGameSelectBounds();
            // e.g. a 960-wide area gives 960 / 48 = 20.
            gameSelectAreaItemMargin = areaBounds.x * (1.0f / (ONEROW_MAX_COUNT * 8));
        }
        return gameSelectAreaItemMargin;
    }

    public float getGameSelectAreaLineMargin()
    {
        if(gameSelectAreaLineMargin == 0)
        {
            Vector2 bounds = getGameSelectBounds();
            //总高度被分割成16份，所有行的间距之和为1/16的bounds.y
            gameSelectAreaLineMargin = bounds.y * (1.0f / 16);
        }
        return gameSelectAreaLineMargin;
    }


    /// <summary>
    /// 根据格子的坐标获取格子的世界坐标，注意cellIndex是cs坐标，第一维度表示列,第二维度表示行
    /// </summary>
    /// <param name="cellIndex"></param>
    /// <returns></returns>
    public Vector3 getCellPosition(Vector2 cellIndex)
    {
        // Recomputes the cell width instead of using the oneCellWidth cache, so it follows
        // CELL_COUNT at once.
        float cellWidth = getGameAreaWidth() / CELL_COUNT;
        Vector2 startPos = getGameAreaStartPos();
        // cellIndex.y moves along x and cellIndex.x along y, matching the Vector2(colIndex,
        // rowIndex) order that getPositionCellIndex returns; e.g. start (-405, -405), width 90 and
        // index (2, 3) give (-135, -225, 0).
        return new Vector3(startPos.x + cellIndex.y * cellWidth, startPos.y + cellIndex.x * cellWidth, 0);
    }


    /// <summary>
    /// 根据方块的世界坐标返回格子的坐标
    /// 用方块左侧的边到gameArea的左下角计算出的格子索引，并不是中心点的格子索引，已经根据pieceWidth进行校准
    /// </summary>
    /// <param name="pos">方块的坐标</param>
    /// <param name="pieceWidth">方块的宽度--世界坐标的大小</param>
    public Vector2 getPositionCellIndex(Vector3 pos, float pieceWidth)
    {

        // Only x is shifted by half the piece width, so the horizontal index is measured from the
        // piece's left edge while y stays at the given point.
        pos = new Vector3(pos.x - pieceWidth / 2, pos.y, pos.z);

        return getPositionCellIndex(pos);
        
    }


    public Vector2 getPositionCellIndex(Vector3 pos)
    {
        float cellWidth = getGameAreaWidth() / CELL_COUNT;
        Vector2 startPos = getGameAreaStartPos();
        //x轴即行的索引，是需要根据从左下角为(0,0)的坐标系转换过来
        int rowIndex = (int)((pos.x - startPos.x) / cellWidth);
        if(pos.x - startPos.x > 0)
        {
            if( (pos.x - startPos.x - rowIndex * cellWidth) >= (cellWidth / 2))
            {
                rowIndex++;
            }
        }
        else if(pos.x - startPos.x < 0)
        {
            // For a negative offset the truncated index is 0 or negative, so this sum is the
            // distance past it; e.g. -140 truncates to -1 and leaves 140 - 90 = 50 >= 45, giving
            // -2, while -100 leaves 10 and stays -1.
            if (Math.Abs(pos.x - startPos.x) + rowIndex * cellWidth >= (cellWidth / 2))
            {
                rowIndex--;
            }
        }

        // Same nearest-cell rounding along y.
        int colIndex = (int)((pos.y - startPos.y) / cellWidth);
        if (pos.y - startPos.y > 0)
        {
            if ((pos.y - startPos.y - colIndex * cellWidth) >= (cellWidth / 2))
            {
                colIndex++;
            }
        }
        else if (pos.y - startPos.y < 0)
        {
            if (Math.Abs(pos.y - startPos.y) + colIndex * cellWidth >= (cellWidth / 2))
            {
                colIndex--;
            }
        }


        // Returned in the (y-based, x-based) order that getCellPosition reads.
        return new Vector2(colIndex, rowIndex);
    }
}
