/*
 * Builds one tangram level's pieces from level data and runs the collision tests used while they
 * are dragged. On start, init destroys the previous pieces and loads the current section's level.
 * It sizes every piece to fit a grid of slots in the select area, creates the movable pieces there
 * and the obstacle pieces at their correct positions, then hands the whole list to
 * TangramGuideManager. The shared controllers list is addressed by position: collision checks
 * return those positions, and hint and refresh store them in hintedIndex. checkCollision chains
 * several geometric tests and returns the first hit, COLLISION_EDGE or COLLISION_NO. Awake
 * registers the UI hint, reset and skip handlers and OnDestroy removes them; the colour choice is
 * cached across inits until checkSuccess clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using Pelvavik;

/// <summary>
/// 七巧板一个Level的加载类，加载Level数据并生成相应物体
/// </summary>
public class TangramLevelLoader : MonoBehaviour
{
    /// <summary>
    /// 无碰撞
    /// </summary>
    public static int COLLISION_NO = -2;
    /// <summary>
    /// 碰撞边界
    /// </summary>
    public static int COLLISION_EDGE = -1;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. getTextureIndex reads the colour tables through this
    /// static field rather than through this, so it must be assigned before init runs; Awake runs
    /// before Start.
    /// </summary>
    public static TangramLevelLoader instance;

    /// <summary>
    /// 七巧板prefab
    /// </summary>
    public GameObject piecePrefab;
    /// <summary>
    /// 放置七巧板背景区域prefab
    /// </summary>
    public GameObject selectArea;
    /// <summary>
    /// 七巧板板子区域
    /// </summary>
    public GameObject piecePanel;
    public LineRenderer lineRender;

    /// <summary>
    /// initColorsIndex takes the index modulo this array's length, so it must hold at least one
    /// texture or the modulo throws.
    /// </summary>
    public Texture[] pieceTextures;
    public Texture hintTexture;

    /// <summary>
    /// Movable pieces come first, in slot order 0..n-1, and obstacle pieces are appended after
    /// them. The check methods return positions in this list, and hintedIndex stores them.
    /// </summary>
    private List<PieceController> controllers = new List<PieceController>();
    /// <summary>
    /// Keys 0 to 19 are filled by initColors. getTextureIndex falls back to an index taken modulo
    /// this dictionary's count.
    /// </summary>
    public Dictionary<int, Color> pieceColors = new Dictionary<int, Color>();
    /// <summary>
    /// Same keys as pieceColors. Its Count also serves as the flag in Awake that says whether all
    /// four tables are already filled.
    /// </summary>
    public Dictionary<int, Color> shadowColors = new Dictionary<int, Color>();

    /// <summary>
    /// Maps a piece count (4 to 16) to one 1-based colour number per piece. getTextureIndex
    /// subtracts 1 to get a pieceColors key; for 4 pieces this table yields keys 0, 12, 10 and 5.
    /// </summary>
    public Dictionary<int, List<int>> colorMode1 = new Dictionary<int, List<int>>();
    /// <summary>
    /// The alternative table, chosen at random per initColorsIndex call. From 9 pieces upward its
    /// lists are identical to colorMode1.
    /// </summary>
    public Dictionary<int, List<int>> colorMode2 = new Dictionary<int, List<int>>();

    /// <summary>
    /// 不同片数的颜色和花纹的索引，保持之前生成的关卡一致
    /// </summary>
    public List<int> colorsIndex = new List<int>();
    /// <summary>
    /// Filled alongside colorsIndex with i modulo pieceTextures.Length; for example, 3 textures and
    /// 5 pieces give 0, 1, 2, 0, 1.
    /// </summary>
    public List<int> texturesIndex = new List<int>();
    /// <summary>
    /// 已经被提示过的七巧板index
    /// </summary>
    public List<int> hintedIndex = new List<int>();

    /// <summary>
    /// Fills both palettes with twenty entries parsed from #RRGGBBAA strings. Each shadow string
    /// repeats the matching piece string's RGB digits with a smaller final alpha byte.
    /// </summary>
    void initColors()
    {
        pieceColors[0] = parseColorStr("#ec4747ff");
        pieceColors[1] = parseColorStr("#ec4095ff");
        pieceColors[2] = parseColorStr("#ac8eaaff");
        pieceColors[3] = parseColorStr("#c444ffff");
        pieceColors[4] = parseColorStr("#7944ffff");
        pieceColors[5] = parseColorStr("#2060e2ff");
        pieceColors[6] = parseColorStr("#249fedff");
        pieceColors[7] = parseColorStr("#75afaeff");
        pieceColors[8] = parseColorStr("#1cc3b1ff");
        pieceColors[9] = parseColorStr("#1fc264ff");
        pieceColors[10] = parseColorStr("#76c80dff");
        pieceColors[11] = parseColorStr("#b4ba0cff");
        pieceColors[12] = parseColorStr("#f9c201ff");
        pieceColors[13] = parseColorStr("#f99301ff");
        pieceColors[14] = parseColorStr("#fd7727ff");
        pieceColors[15] = parseColorStr("#af785bff");
        pieceColors[16] = parseColorStr("#32367bff");
        pieceColors[17] = parseColorStr("#833d32ff");
        pieceColors[18] = parseColorStr("#695653ff");
        pieceColors[19] = parseColorStr("#696977ff");

        shadowColors[0] = parseColorStr("#ec47477f");
        shadowColors[1] = parseColorStr("#ec40957f");
        shadowColors[2] = parseColorStr("#ac8eaa7f");
        shadowColors[3] = parseColorStr("#c444ff7f");
        shadowColors[4] = parseColorStr("#7944ff7f");
        shadowColors[5] = parseColorStr("#2060e27f");
        shadowColors[6] = parseColorStr("#249fed7f");
        shadowColors[7] = parseColorStr("#75afae7f");
        shadowColors[8] = parseColorStr("#1cc3b17f");
        shadowColors[9] = parseColorStr("#1fc2647f");
        shadowColors[10] = parseColorStr("#76c80d7f");
        shadowColors[11] = parseColorStr("#b4ba0c7f");
        shadowColors[12] = parseColorStr("#f9c2017f");
        shadowColors[13] = parseColorStr("#f993017f");
        shadowColors[14] = parseColorStr("#fd77277f");
        shadowColors[15] = parseColorStr("#af785b7f");
        shadowColors[16] = parseColorStr("#32367b7f");
        shadowColors[17] = parseColorStr("#833d327f");
        shadowColors[18] = parseColorStr("#6956537f");
        shadowColors[19] = parseColorStr("#6969777f");
    }

    /// <summary>
    /// Builds the per-piece-count colour orders. Every list's length equals its key, which
    /// getTextureIndex relies on when it indexes the list by piece position.
    /// </summary>
    void initTextures()
    {
        colorMode1[4] = new List<int> { 1, 13, 11, 6 };
        colorMode2[4] = new List<int> { 11, 13, 5, 2 };

        colorMode1[5] = new List<int> { 1, 13, 11, 6, 15 };
        colorMode2[5] = new List<int> { 11, 13, 5, 2, 7 };

        colorMode1[6] = new List<int> { 1, 13, 11, 6, 15, 16 };
        colorMode2[6] = new List<int> { 11, 13, 5, 2, 7, 15 };

        colorMode1[7] = new List<int> { 1, 13, 11, 6, 9, 15, 4 };
        colorMode2[7] = new List<int> { 11, 13, 5, 2, 7, 15, 3 };

        colorMode1[8] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 16 };
        colorMode2[8] = new List<int> { 11, 13, 5, 2, 7, 15, 3, 9 };

        colorMode1[9] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7 };
        colorMode2[9] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7 };

        colorMode1[10] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2 };
        colorMode2[10] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2 };

        colorMode1[11] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10 };
        colorMode2[11] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10 };

        colorMode1[12] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16 };
        colorMode2[12] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16 };

        colorMode1[13] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5 };
        colorMode2[13] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5 };

        colorMode1[14] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 12 };
        colorMode2[14] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 12 };

        colorMode1[15] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 8, 14 };
        colorMode2[15] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 8, 14 };

        colorMode1[16] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 8, 14, 12 };
        colorMode2[16] = new List<int> { 1, 13, 11, 6, 9, 15, 4, 3, 7, 2, 10, 16, 5, 8, 14, 12 };
    }

    /// <summary>
    /// Registers hint, refresh and skipNewbie with the shared UI event manager. OnDestroy removes
    /// the same three delegates for the same event ids.
    /// </summary>
    private void Awake()
    {
        instance = this;
        Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Hint, hint);
        Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Game_Reset, refresh);

        Pelvavik.Singleton<HUIEventManager>.Instance.AddUIEventListener(enUIEventID.UI_Skip_NewbieGuide, skipNewbie);

        // Assignments are by key, so both init calls only need to run once per component; the
        // shadow palette being empty stands for all four tables being empty.
        if(shadowColors.Count == 0)
        {
            initColors();
            initTextures();
        }
    }

    /// <summary>
    /// Clears the static reference and unregisters the delegates added in Awake, so the event
    /// manager stops calling into this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        instance = null;
        Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Hint, hint);
        Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Game_Reset, refresh);
        Pelvavik.Singleton<HUIEventManager>.Instance.RemoveUIEventListener(enUIEventID.UI_Skip_NewbieGuide, skipNewbie);
    }

    // Use this for initialization
    void Start()
    {
        // Builds the level once; refresh calls init again when the reset event arrives.
        init();


    }

    /// <summary>
    /// 初始化全盘
    /// </summary>
    public void init()
    {
        // Rebuilds the whole board. The hint record is cleared here, which is why refresh copies
        // it before calling init.
        hintedIndex.Clear();

        // count is fixed before the loop and the head element is removed on each pass, so the list
        // ends empty after every old piece's GameObject has been destroyed.
        for (int i = 0, count = controllers.Count; i < count; i++)
        {
            PieceController controller = controllers[0];
            controllers.RemoveAt(0);
            Destroy(controller.gameObject);
        }
       
        LevelData level = TangramLevelManager.getLevel(LevelManager.getCurrentSection().Id, LevelManager.currentLevel);
        // A level cell count of zero falls back to TangramAreaUtils.OLD_CELL_COUNT.
        TangramAreaUtils.Instance.setCellCount(level.getCellCount() != 0 ? level.getCellCount() : TangramAreaUtils.OLD_CELL_COUNT);
        List<TangramPieceData> pieceDatas = level.getPieces();
        for (int i = 0; i < pieceDatas.Count; i++)
        {
            TangramLevelGenerator.setPieceOutRectangle(pieceDatas[i]);
        }

        // maxCells is the largest horizontal or vertical cell span over all movable pieces; spans
        // (2,3) and (4,1) give 4. It becomes the divisor for scale, so the widest piece still fits
        // one slot.
        int maxCells = 0;
        for (int i = 0; i < pieceDatas.Count; i++)
        {
            maxCells = Mathf.Max(pieceDatas[i].getVerCells(), Mathf.Max(maxCells, pieceDatas[i].getHorCells()));
        }
        level.setMaxCells(maxCells);

        // Colours are regenerated only when the cache is shorter than the piece count. A reset, or
        // a level with the same or fewer pieces, keeps the previous colours; checkSuccess empties
        // the cache on completion.
        if (colorsIndex.Count < pieceDatas.Count)
        {
            initColorsIndex(pieceDatas.Count);
        }


        Vector2 selectAreaSize = TangramAreaUtils.Instance.getGameSelectBounds();

        // Pieces use one row unless their count exceeds SELECT_AREA_ONE_ROW_COUNT. Above that they
        // use two rows of ceil(n/2) slots each; 7 pieces give 4 slots per row, filled as 4 on top
        // and 3 below.
        int lineSelectAreaCount = 1;
        int selectAreaCount = pieceDatas.Count;
        
        if (pieceDatas.Count > TangramAreaUtils.SELECT_AREA_ONE_ROW_COUNT)
        {
            lineSelectAreaCount = 2;
            selectAreaCount = Mathf.CeilToInt(pieceDatas.Count * 1.0f/lineSelectAreaCount);
        }

        //可发挥区域大小
        float totalWidth = (selectAreaSize.x - (selectAreaCount - 1) * TangramAreaUtils.Instance.getGameSelectAreaItemMargin()) / selectAreaCount;
        // Each row's height. With two rows, the next branch subtracts the line margin before
        // dividing. Slot width above is the area width minus (slots−1) item margins, divided by
        // slots; width 10, 4 slots and margin 0.4 give (10−1.2)/4 = 2.2.
        float totalHeight = selectAreaSize.y / lineSelectAreaCount;
       
        if (lineSelectAreaCount == 2)
        {
            totalHeight = (selectAreaSize.y - TangramAreaUtils.Instance.getGameSelectAreaLineMargin()) / lineSelectAreaCount;
        }

        // Dividing the tighter slot dimension by maxCells keeps the largest piece inside its slot
        // both ways; a 2.2×3 slot with maxCells 4 gives 0.55 world units per cell.
        float minWidthAndHeight = Mathf.Min(totalHeight, totalWidth);
        float scale = minWidthAndHeight / level.getMaxCells();

        //可发挥区域中心点
        float selectAreaStartX = -(selectAreaSize.x / 2) + totalWidth / 2;
        float selectAreaStartY;
        Vector3 areaCenter = TangramAreaUtils.Instance.getGameSelectCenter();
        // The top row's centre sits half a row below the area's top edge, measured from the area
        // centre's y. The first column's centre is half a slot in from the left edge.
        selectAreaStartY = areaCenter.y + selectAreaSize.y / 2 - totalHeight / 2;
        bool colorMode1 = Random.Range(0, 2) == 0;
        // randomPieces returns a reordered copy that depends only on the level number. Pieces are
        // laid out in that order, while setPieceData still receives pieceDatas.Count as the total.
        List<TangramPieceData> oriPieceDatas = randomPieces(LevelManager.currentLevel,pieceDatas);
        for (int i = 0; i < pieceDatas.Count; i++)
        {
            TangramPieceData pieceData = oriPieceDatas[i];
            // On the first slot of a lower row, an odd piece count shifts the row start right by
            // half a slot plus half a margin, centring the shorter row. With 7 pieces, index 4
            // triggers the shift once.
            if(i / selectAreaCount != 0 && pieceDatas.Count % 2 != 0 && i % selectAreaCount == 0) {
                selectAreaStartX += (totalWidth + TangramAreaUtils.Instance.getGameSelectAreaItemMargin()) / 2;
            }
            // x = start + column × (width + margin); column 2 with width 2.2 and margin 0.4 adds
            // 5.2.
            float xPos = selectAreaStartX + i % selectAreaCount * totalWidth + i%selectAreaCount*(TangramAreaUtils.Instance.getGameSelectAreaItemMargin());

            // Each row steps down by one row height. Rows below the first also subtract the line
            // margin once, matching the margin removed from totalHeight.
            float yPos = selectAreaStartY - i / selectAreaCount * totalHeight;
            if(i / selectAreaCount != 0)
            {
                yPos = selectAreaStartY - i / selectAreaCount * totalHeight - TangramAreaUtils.Instance.getGameSelectAreaLineMargin();
            }

            Vector3 position = new Vector3(xPos, yPos, 0);

            // World vertices are data vertices × scale + position, so subtracting the scaled
            // bounding-box centre puts the piece's visual centre, not its vertex origin, on the
            // slot centre.
            position -= getCenterPointForPiece(pieceData) * scale;

            GameObject piece = Instantiate(piecePrefab, position, Quaternion.identity) as GameObject;
            // The scale stays uniform; the collision code reads only localScale.x when mapping
            // vertices to world space.
            piece.transform.localScale = new Vector3(scale, scale, scale);
            piece.name = "Piece" + i;
            piece.transform.SetParent(piecePanel.transform);

            // The slot rectangle in the piece's local units: half slot extents divided by scale,
            // offset by the bounding-box centre. Corners run counter-clockwise from bottom-left.
            List<Vector2> outRectangleBounds = new List<Vector2>();
            Vector3 v = getCenterPointForPiece(pieceData);
            outRectangleBounds.Add(new Vector2(-totalWidth / 2, -totalHeight / 2) / scale + (Vector2)v);
            outRectangleBounds.Add(new Vector2(totalWidth / 2, -totalHeight / 2) / scale + (Vector2)v);
            outRectangleBounds.Add(new Vector2(totalWidth / 2, totalHeight / 2) / scale + (Vector2)v);
            outRectangleBounds.Add(new Vector2(-totalWidth / 2, totalHeight / 2) / scale + (Vector2)v);

            PieceController pieceController = piece.GetComponent<PieceController>();
            // false marks a movable piece; i is both its index and its position in controllers.
            pieceController.setPieceData(false, pieceDatas.Count, pieceData, i, this, false, outRectangleBounds, getCenterPointForPiece(pieceData).x);

            controllers.Add(pieceController);

            // Stores the select-area position and scale as the piece's home, along with the
            // position it must reach to be correct.
            pieceController.setSelectAreaPosition(piece.transform.position, piece.transform.localScale, TangramAreaUtils.Instance.getCorrectPosition(pieceData));
        }

        // Obstacles are placed straight at their correct positions. They reuse the slot-based
        // scale and slot rectangle computed for the movable pieces.
        List<TangramPieceData> obstaclePieceDatas = level.getObstaclePieces();
        for (int i = 0; i < obstaclePieceDatas.Count; i++)
        {
            TangramPieceData pieceData = obstaclePieceDatas[i];
            Vector3 position = TangramAreaUtils.Instance.getCorrectPosition(pieceData);

            GameObject piece = Instantiate(piecePrefab, position, Quaternion.identity) as GameObject;
            piece.transform.localScale = new Vector3(scale, scale, scale);
            piece.name = "obstaclePiece" + i;
            piece.transform.SetParent(piecePanel.transform);

            List<Vector2> outRectangleBounds = new List<Vector2>();
            Vector3 v = getCenterPointForPiece(pieceData);
            outRectangleBounds.Add(new Vector2(-totalWidth / 2, -totalHeight / 2) / scale + (Vector2)v);
            outRectangleBounds.Add(new Vector2(totalWidth / 2, -totalHeight / 2) / scale + (Vector2)v);
            outRectangleBounds.Add(new Vector2(totalWidth / 2, totalHeight / 2) / scale + (Vector2)v);
            outRectangleBounds.Add(new Vector2(-totalWidth / 2, totalHeight / 2) / scale + (Vector2)v);

            PieceController pieceController = piece.GetComponent<PieceController>();
            // true marks the piece as an obstacle.
            pieceController.setPieceData(true, pieceDatas.Count, pieceData, i, this, false, outRectangleBounds, getCenterPointForPiece(pieceData).x);

            controllers.Add(pieceController);

            pieceController.setSelectAreaPosition(piece.transform.position, piece.transform.localScale, TangramAreaUtils.Instance.getCorrectPosition(pieceData));

            pieceController.setAsObstaclePieces();
        }

        // The guide manager receives the list only after every movable and obstacle piece exists;
        // its animation starts afterwards.
        TangramGuideManager.instance.init(controllers);
        TangramGuideManager.instance.playAnim();
    }

    /// <summary>
    /// Returns a reordered copy and leaves oriPieces untouched; the same level always lays out the
    /// same way. For an even level, each even i in the first half swaps with its mirror n−1−i. Six
    /// pieces ABCDEF swap 0↔5 and then 2↔3, giving FBDCEA.
    /// </summary>
    List<TangramPieceData> randomPieces(int level,List<TangramPieceData> oriPieces)
    {
        List<TangramPieceData> pieces = new List<TangramPieceData>(oriPieces);
        bool isEven = level % 2 == 0;
        if(isEven)
        {
            for(int i = 0; i < pieces.Count / 2; i ++)
            {
                if(i % 2 == 0)
                {
                    int index = pieces.Count - 1 - i;
                    TangramPieceData t = pieces[i];
                    pieces[i] = pieces[index];
                    pieces[index] = t;

                }

            }
        }
        else
        {
            // For an odd level, each i in the first half swaps in sequence with |n−1−2i| mod n.
            // Five pieces ABCDE swap 0↔4 to give EBCDA, then 1↔2 to give ECBDA.
            for (int i = 0; i < pieces.Count / 2; i++)
            {
                int index = Mathf.Abs(pieces.Count - 1 - 2 * i) % pieces.Count;
                TangramPieceData t = pieces[i];
                pieces[i] = pieces[index];
                pieces[index] = t;


            }
        }
        return pieces;
    }

	// Update is called once per frame
	void Update () {

    }

    /// <summary>
    /// Reset handler. hintedIndex is copied before init clears it and restored afterwards, and each
    /// hinted piece snaps back to its correct position. This relies on init rebuilding controllers
    /// in the same order, so the stored positions still refer to the same pieces.
    /// </summary>
    public void refresh(HUIEvent huiEvent)
    {
        //保存提示过的片
        List<int> list = new List<int>(hintedIndex);

        init();

        hintedIndex = list;
       
        //把提示过的放回到正确位置
        for (int i = 0; i < hintedIndex.Count; i++)
        {
            controllers[hintedIndex[i]].setToCorrectPos();
        }
    }

    /// <summary>
    /// Forwards the skip event to the guide manager.
    /// </summary>
    public void skipNewbie(HUIEvent huiEvent)
    {
        TangramGuideManager.instance.skipGuide();
    }

    /// <summary>
    /// 检查与其它片碰撞
    /// </summary>
    /// <param name="controller"></param>
    /// <returns></returns>
    public int checkCollision(PieceController controller)
    {
        // Returns the first overlapping list position, COLLISION_EDGE if no piece overlaps but the
        // piece sticks out of the board, or COLLISION_NO otherwise; stages run in order and the
        // first hit wins. This stage walks the mesh vertices as a closed outline, pairing vertex i
        // with i+1 and the last vertex with vertex 0. Vertices map to world space by uniform scale
        // plus position, without rotation.
        Vector3[] vertexs = controller.gameObject.GetComponent<MeshFilter>().mesh.vertices;

        for (int i = 0; i < vertexs.Length; i++)
        {
            Vector3 p;
            Vector3 v = vertexs[i];
            p = v * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            Vector3 t;
            Debug.Assert(vertexs[i].z == 0);
            if (i == vertexs.Length - 1)
            {
                t = vertexs[0];

            }
            else
            {
                t = vertexs[i + 1];
            }

            v = t;
            t = v * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;

            // The piece itself is skipped by comparing the loop position with getIndex, and pieces
            // still in the select area are ignored in this stage.
            for (int j = 0; j < controllers.Count; j++)
            {
                if (j == controller.getIndex())
                {
                    continue;
                }

                if(controllers[j].isInSelectedArea())
                {
                    continue;
                }

                PieceController otherController = controllers[j];

                Vector3[] vertexs2 = otherController.gameObject.GetComponent<MeshFilter>().mesh.vertices;

                int overPointCount = 0;
                for (int k = 0; k < vertexs2.Length; k++)
                {
                    Vector3 p2;
                    Vector3 v2 = vertexs2[k];
                    p2 = v2 * otherController.gameObject.transform.localScale.x + otherController.gameObject.transform.position;

                    Vector3 t2;
                    Debug.Assert(v2.z == 0);

                    if (k == vertexs2.Length - 1)
                    {
                        t2 = vertexs2[0];

                    }
                    else
                    {
                        t2 = vertexs2[k + 1];
                    }
                    v2 = t2;
                    t2 = v2 * otherController.gameObject.transform.localScale.x + otherController.gameObject.transform.position;


                    // Crossing edges count as a collision only when no endpoints coincide and no
                    // endpoint lies on the other edge. Touching at corners or along a shared edge
                    // is allowed and only counted.
                    if (TangramCheckCollision.IsIntersecting(p, t, p2, t2))
                    {
                        if (!TangramCheckCollision.IsPointEqual(p, p2) && !TangramCheckCollision.IsPointEqual(p, t2) && !TangramCheckCollision.IsPointEqual(t, p2) && !TangramCheckCollision.IsPointEqual(t, t2))
                        {
                            if (!(TangramCheckCollision.IsPointOnLine(p, p2, t2) || TangramCheckCollision.IsPointOnLine(t, p2, t2) || TangramCheckCollision.IsPointOnLine(p2, p, t) || TangramCheckCollision.IsPointOnLine(t2, p, t)))
                            {
                                return j;

                            }
                            else
                            {
                                overPointCount += 1;
                            }
                        }
                    }
                }

                // Two or more touching contacts with one piece can mean this edge runs through it
                // from vertex to vertex. A point 30% along the edge is then tested for lying
                // inside that piece.
                if (overPointCount >= 2)
                {
                    Vector3 checkPoint = Vector3.Lerp(p, t, 0.3f);
                    if(checkInside(checkPoint,controllers[j]))
                    {
                        return j;
                    }
                }
            }
        }

        // Any side of this piece's triangles crossing a side of another piece's triangles.
        int checkTri = checkTranglesCollision(controller);
        if (checkTri != TangramLevelLoader.COLLISION_NO)
        {
            return checkTri;
        }

        // One interior sample per triangle lying inside another piece.
        int checkPointTri = checkPointInside(controller);
        if (checkPointTri != TangramLevelLoader.COLLISION_NO)
        {
            return checkPointTri;
        }

        // Any data vertex of this piece lying inside another piece's triangle.
        int checkInsideTri = checkInside(controller);
        if (checkInsideTri != TangramLevelLoader.COLLISION_NO)
        {
            return checkInsideTri;
        }


        // checkOver runs in both directions to catch shapes lying exactly on each other, where
        // every vertex touches an outline and no edge crosses.
        for (int j = 0; j < controllers.Count; j++)
        {
            if(checkOver(controller, controllers[j]))
            {
                return j;
            }
            else
            {
                if(checkOver(controllers[j], controller))
                {
                    return j;
                }
            }
        }

        // Points along triangle sides inside the other piece, tested both ways.
        int checkSideTri = checkSideInside(controller);
        if (checkSideTri != TangramLevelLoader.COLLISION_NO)
        {
            return checkSideTri;
        }


        // Board bounds are checked only after every piece test has passed.
        if (checkOutSideEdge(controller))
        {
            return COLLISION_EDGE;
        }

        return COLLISION_NO;
    }

    /// <summary>
    /// True when every vertex of controller lies on some edge of controller2 and a sample inside
    /// one of controller's triangles also lies inside controller2. The sample takes 60% along two
    /// sides of a triangle, then 60% between those two points, which is a convex combination inside
    /// the triangle. Returns false for the piece itself or when controller2 is in the select area.
    /// </summary>
    public bool checkOver(PieceController controller,PieceController controller2)
    {
        Vector3[] vertexs = controller.gameObject.GetComponent<MeshFilter>().mesh.vertices;

        if (controller2.index == controller.getIndex())
        {
            return false;
        }

        if (controller2.isInSelectedArea())
        {
            return false;
        }

        int overCount = 0;
        for (int i = 0; i < vertexs.Length; i++)
        {
            Vector3 p;
            Vector3 v = vertexs[i];
            p = v * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;

            Vector3[] vertexs2 =  controller2.gameObject.GetComponent<MeshFilter>().mesh.vertices;

            for (int j = 0; j < vertexs2.Length; j++)
            {
                Vector3 p2;
                Vector3 v2 = vertexs2[j];
                p2 = v2 * controller2.gameObject.transform.localScale.x + controller2.gameObject.transform.position;

                Vector3 t2;
                Debug.Assert(v2.z == 0);

                if (j == vertexs2.Length - 1)
                {
                    t2 = vertexs2[0];

                }
                else
                {
                    t2 = vertexs2[j + 1];
                }
                v2 = t2;
                t2 = v2 * controller2.gameObject.transform.localScale.x + controller2.gameObject.transform.position;

                if(TangramCheckCollision.IsPointOnLine(p,p2,t2))
                {
                    overCount += 1;
                    // break counts each vertex at most once, so overCount reaches the vertex count
                    // only when every vertex sits on an edge.
                    break;
                }

            }
        }

        if (overCount == vertexs.Length)
        {
            TangramPieceData pieceData = controller.getPieceData();
            int[] indexs = pieceData.getTriangles();
            List<Vector3> vcs = pieceData.getVertexs();
            int randomTiangle = indexs.Length/3;
           int  i = Random.Range(0, randomTiangle-1);
            Vector3 p_1 = vcs[indexs[i * 3]];
            Vector3 v_1 = vcs[indexs[i * 3 + 1]];
            Vector3 t_1 = vcs[indexs[i * 3 + 2]];

            Vector3 p2 = Vector3.Lerp(p_1, v_1, 0.6f);
            Vector3 t2 = Vector3.Lerp(v_1, t_1, 0.6f);

            Vector3 checkPoint = Vector3.Lerp(p2, t2, 0.6f);
            checkPoint = checkPoint * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
            if(checkInside(checkPoint,controller2))
            {
                return true;
            }


        }

        return false;
    }

    /// <summary>
    /// Returns the first other piece that has a triangle containing any of this piece's data
    /// vertices after the scale-and-position mapping, or COLLISION_NO.
    /// </summary>
    public int checkInside(PieceController controller)
    {
        List<Vector3> vertexs = controller.getPieceData().getVertexs();
        for (int i = 0; i < vertexs.Count; i++)
        {
            Vector3 p = vertexs[i];
            p = p * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;
           
            for (int j = 0; j < controllers.Count; j++)
            {
                if (j == controller.getIndex())
                {
                    continue;
                }

                PieceController cmpController = controllers[j];
                TangramPieceData cmpPieceData = cmpController.getPieceData();
                int[] indexs = cmpPieceData.getTriangles();

                for (int k = 0; k < cmpPieceData.getTriangles().Length; k += 3)
                {


                    Vector3 p_1 = cmpPieceData.getVertexs()[indexs[k]];
                    p_1 = p_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;

                    Vector3 v_1 = cmpPieceData.getVertexs()[indexs[k + 1]];
                    v_1 = v_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;

                    Vector3 t_1 = cmpPieceData.getVertexs()[indexs[k + 2]];
                    t_1 = t_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;

                    if (TangramCheckCollision.IsPointInTriangle(p, p_1, v_1, t_1))
                    {
                        return j;
                    }
                }

            }
        }

        return COLLISION_NO;

    }

    /// <summary>
    /// Tests one interior sample per own triangle: 70% along p1→v1 and 25% along v1→t1, then 35%
    /// between those two points. Its weights work out to 0.195·p1 + 0.7175·v1 + 0.0875·t1, all
    /// positive, so it lies strictly inside the triangle and off any shared edge. For
    /// (0,0),(1,0),(0,1) it is (0.7175, 0.0875).
    /// </summary>
    public int checkPointInside(PieceController controller)
    {

        TangramPieceData pieceData = controller.getPieceData();
        int[] indexs = controller.getPieceData().getTriangles();

        for (int i = 0; i < indexs.Length; i+=3)
        {
            Vector3 p1 = pieceData.getVertexs()[indexs[i]];
            p1 = p1 * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;


            Vector3 v1 = pieceData.getVertexs()[indexs[i+1]];
            v1 = v1 * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;


            Vector3 t1 = pieceData.getVertexs()[indexs[i+2]];
            t1 = t1 * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;


            Vector3 checkPoint = Vector3.Lerp(Vector3.Lerp(p1, v1, 0.7f), Vector3.Lerp(v1, t1, 0.25f), 0.35f);


            for (int j = 0; j < controllers.Count; j++)
            {
                if (j == controller.getIndex())
                {
                    continue;
                }

                PieceController cmpController = controllers[j];
                TangramPieceData cmpPieceData = cmpController.getPieceData();
                int[] cmp_indexs = cmpPieceData.getTriangles();

                for (int k = 0; k < cmpPieceData.getTriangles().Length; k += 3)
                {


                    Vector3 p_1 = cmpPieceData.getVertexs()[cmp_indexs[k]];
                    p_1 = p_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;

                    Vector3 v_1 = cmpPieceData.getVertexs()[cmp_indexs[k + 1]];
                    v_1 = v_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;

                    Vector3 t_1 = cmpPieceData.getVertexs()[cmp_indexs[k + 2]];
                    t_1 = t_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;


                    if (TangramCheckCollision.IsPointInTriangle(checkPoint, p_1, v_1, t_1))
                    {
                        return j;

                    }
                }

            }

        }

        return COLLISION_NO;
    }

    /// <summary>
    /// For each pair of triangles, tests points 35% along each side of one triangle against the
    /// other, in both directions. This catches a side passing through a neighbour when corners and
    /// single interior samples miss it; side (0,0)→(1,0) gives the point (0.35, 0).
    /// </summary>
    public int checkSideInside(PieceController controller)
    {

        TangramPieceData pieceData = controller.getPieceData();
        int[] indexs = controller.getPieceData().getTriangles();

        for (int i = 0; i < indexs.Length; i += 3)
        {
            Vector3 p1 = pieceData.getVertexs()[indexs[i]];
            p1 = p1 * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;


            Vector3 v1 = pieceData.getVertexs()[indexs[i + 1]];
            v1 = v1 * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;


            Vector3 t1 = pieceData.getVertexs()[indexs[i + 2]];
            t1 = t1 * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;



            for (int j = 0; j < controllers.Count; j++)
            {
                if (j == controller.getIndex())
                {
                    continue;
                }

                PieceController cmpController = controllers[j];
                TangramPieceData cmpPieceData = cmpController.getPieceData();
                int[] cmp_indexs = cmpPieceData.getTriangles();

                for (int k = 0; k < cmpPieceData.getTriangles().Length; k += 3)
                {


                    Vector3 p_1 = cmpPieceData.getVertexs()[cmp_indexs[k]];
                    p_1 = p_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;

                    Vector3 v_1 = cmpPieceData.getVertexs()[cmp_indexs[k + 1]];
                    v_1 = v_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;

                    Vector3 t_1 = cmpPieceData.getVertexs()[cmp_indexs[k + 2]];
                    t_1 = t_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;


                    Vector3 checkPoint = Vector3.Lerp(p1, v1, 0.35f);

                    if (TangramCheckCollision.IsPointInTriangle(checkPoint, p_1, v_1, t_1))
                    {
                        return j;

                    }
                    checkPoint = Vector3.Lerp(v1, t1, 0.35f);

                    if (TangramCheckCollision.IsPointInTriangle(checkPoint, p_1, v_1, t_1))
                    {
                        return j;

                    }
                    checkPoint = Vector3.Lerp(t1, p1, 0.35f);

                    if (TangramCheckCollision.IsPointInTriangle(checkPoint, p_1, v_1, t_1))
                    {
                        return j;

                    }
                    checkPoint = Vector3.Lerp(p_1, v_1, 0.35f);
                    if (TangramCheckCollision.IsPointInTriangle(checkPoint, p1, v1, t1))
                    {
                        return j;

                    }
                    checkPoint = Vector3.Lerp(v_1, t_1, 0.35f);
                    if (TangramCheckCollision.IsPointInTriangle(checkPoint, p1, v1, t1))
                    {
                        return j;

                    }
                    checkPoint = Vector3.Lerp(t_1, p_1, 0.35f);
                    if (TangramCheckCollision.IsPointInTriangle(checkPoint, p1, v1, t1))
                    {
                        return j;

                    }



                }

            }
        }

        return COLLISION_NO;

    }

    /// <summary>
    /// Reports the first other piece where any side of one of its triangles crosses any side of one
    /// of this piece's triangles, checking all nine side pairs per triangle pair.
    /// </summary>
    public int checkTranglesCollision(PieceController controller)
    {
        TangramPieceData pieceData = controller.getPieceData();
        int[] indexs = controller.getPieceData().getTriangles();
        for (int i = 0; i < indexs.Length; i += 3)
        {
            Vector3 p1 = pieceData.getVertexs()[indexs[i]];
            p1 = p1 * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;


            Vector3 v1 = pieceData.getVertexs()[indexs[i + 1]];
            v1 = v1 * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;


            Vector3 t1 = pieceData.getVertexs()[indexs[i + 2]];
            t1 = t1 * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;


            Vector3 checkPoint = Vector3.Lerp(Vector3.Lerp(p1, v1, 0.7f), Vector3.Lerp(v1, t1, 0.25f), 0.35f);

            for (int j = 0; j < controllers.Count; j++)
            {
                if (j == controller.getIndex())
                {
                    continue;
                }

                PieceController cmpController = controllers[j];
                TangramPieceData cmpPieceData = cmpController.getPieceData();
                int[] cmp_indexs = cmpPieceData.getTriangles();

                for (int k = 0; k < cmpPieceData.getTriangles().Length; k += 3)
                {

                    Vector3 p_1 = cmpPieceData.getVertexs()[cmp_indexs[k]];
                    p_1 = p_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;

                    Vector3 v_1 = cmpPieceData.getVertexs()[cmp_indexs[k + 1]];
                    v_1 = v_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;

                    Vector3 t_1 = cmpPieceData.getVertexs()[cmp_indexs[k + 2]];
                    t_1 = t_1 * cmpController.gameObject.transform.localScale.x + cmpController.gameObject.transform.position;

                    if (TangramCheckCollision.IsIntersectingAlternative(p1, v1, p_1, v_1) || TangramCheckCollision.IsIntersectingAlternative(p1, v1, v_1, t_1) || TangramCheckCollision.IsIntersectingAlternative(p1, v1, t_1, p_1) ||
                        TangramCheckCollision.IsIntersectingAlternative(v1, t1, p_1, v_1) || TangramCheckCollision.IsIntersectingAlternative(v1, t1, v_1, t_1) || TangramCheckCollision.IsIntersectingAlternative(v1, t1, t_1, p_1)||
                        TangramCheckCollision.IsIntersectingAlternative(t1, p1, p_1, v_1) || TangramCheckCollision.IsIntersectingAlternative(t1, p1, v_1, t_1) || TangramCheckCollision.IsIntersectingAlternative(t1, p1, t_1, p_1)
                        )
                    {
                        return j;
                    }
                }

            }

        }
        

        return COLLISION_NO;

    }

    /// <summary>
    /// 检查point是否在七巧板内部
    /// </summary>
    /// <param name="point"></param>
    /// <param name="controller"></param>
    /// <returns></returns>
    public bool checkInside(Vector3 point, PieceController controller)
    {
        // True if point lies in any triangle of controller, whose data vertices are mapped to
        // world space by scale x and position. checkCollision and checkOver pass in the sample
        // points they compute.
        Vector3 checkPoint = point;

        PieceController controller2 = controller;


        TangramPieceData pieceData2 = controller2.getPieceData();
        int[] indexs2 = controller2.getPieceData().getTriangles();

        for (int k = 0; k < controller2.getPieceData().getTriangles().Length; k += 3)
        {
            Vector3 p1 = pieceData2.getVertexs()[indexs2[k]];
            p1 = p1 * controller2.gameObject.transform.localScale.x + controller2.gameObject.transform.position;
            Vector3 v1 = pieceData2.getVertexs()[indexs2[k + 1]];
            v1 = v1 * controller2.gameObject.transform.localScale.x + controller2.gameObject.transform.position;
            Vector3 t1 = pieceData2.getVertexs()[indexs2[k + 2]];
            t1 = t1 * controller2.gameObject.transform.localScale.x + controller2.gameObject.transform.position;

            if (TangramCheckCollision.IsPointInTriangle(checkPoint, p1,v1,t1))
            {
                return true;
            }

        }
        return false;


    }

    /// <summary>
    /// True if any vertex in world space falls outside the square that starts at getGameMainStartXY
    /// and spans getGameMainWidth on both axes. Values approximately equal to a bound count as
    /// inside, so a piece can sit flush on the edge: with bounds 0..8, x = 8.1 is outside.
    /// </summary>
    public bool checkOutSideEdge(PieceController controller)
    {
        List<Vector3> vcs = controller.getPieceData().getVertexs();

        Vector2 startPos = TangramAreaUtils.Instance.getGameMainStartXY();
        float minx = startPos.x;
        float miny = startPos.y;

        float maxx = minx + TangramAreaUtils.Instance.getGameMainWidth();
        float maxgy = miny + TangramAreaUtils.Instance.getGameMainWidth();
        for (int i = 0; i < vcs.Count; i++)
        {
            Vector3 v = vcs[i] * controller.gameObject.transform.localScale.x + controller.gameObject.transform.position;

            if (!Mathf.Approximately(v.x, minx) && v.x < minx ||
                !Mathf.Approximately(v.x, maxx) && v.x > maxx ||
                !Mathf.Approximately(v.y, miny) && v.y < miny ||
                !Mathf.Approximately(v.y, maxgy) && v.y > maxgy
                )
                {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same idea for the piece's out-rectangle vertices, positioned from the outRectangle
    /// transform, with half a cell of tolerance: 0.5 × main width / CELL_COUNT. Width 8 and
    /// CELL_COUNT 8 give 0.5, so a corner at maxx + 0.4 still counts as inside.
    /// </summary>
    public bool checkOutRectangleOutSideEdge(PieceController controller)
    {
        List<Vector3> vcs = controller.getPieceData().getOutRectangleVertexs();
        Vector2 startPos = TangramAreaUtils.Instance.getGameMainStartXY();

        float minx = startPos.x;
        float miny = startPos.y;

        float maxx = minx + TangramAreaUtils.Instance.getGameMainWidth();
        float maxgy = miny + TangramAreaUtils.Instance.getGameMainWidth();
        for (int i = 0; i < vcs.Count; i++)
        {

            Vector3 v = vcs[i] * controller.gameObject.transform.localScale.x + controller.outRectangle.transform.position;

            float errorRange = 0.5f * TangramAreaUtils.Instance.getGameMainWidth() / TangramAreaUtils.CELL_COUNT;
            if (v.x < minx - errorRange ||
                v.x > maxx + errorRange ||
                v.y < miny - errorRange ||
                v.y > maxgy + errorRange
                )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 检查是不是成功拼对
    /// </summary>
    public void checkSuccess()
    {
        // The level counts as complete once no piece, obstacles included, is still in the select
        // area; placement correctness is not checked here. On completion the colour cache is
        // cleared so the next level picks new colours.
        for (int i = 0; i < controllers.Count; i++)
        {
            if (controllers[i].isInSelectedArea())
            {
                return;
            }
        }

        //成功后，清掉颜色
        clearColorsIndex();

        TangramGuideManager.instance.skipGuide();
        LevelManager.levelComplete();
    }

    public void toHome()
    {
        // Loads by scene name, so a scene named Home must be in the build.
        SceneManager.LoadScene("Home");
    }


    public void hint(HUIEvent huiEvent)
    {
        // Snaps the first piece, in list order, that is not at its correct position for its centre
        // index. Its position is recorded so refresh can restore it, and any pieces it now
        // overlaps are pushed aside. checkSuccess runs even when no piece moved.
        for (int i = 0; i < controllers.Count; i++)
        {
            if (!TangramAreaUtils.Instance.checkPositionCorrect(controllers[i].gameObject.transform.position, controllers[i].getPieceData().getCenterIndex()))
            {
                controllers[i].setToCorrectPos();
                hintedIndex.Add(i);
                clearPieceArea(controllers[i]);
                break;
            }
        }

        checkSuccess();


    }

    /// <summary>
    /// 把pieceController的可移动区域让开，即把与它碰撞的Piece设为不可移动
    /// </summary>
    /// <param name="pieceController"></param>
    private void clearPieceArea(PieceController pieceController)
    {
        // Each overlapping piece is sent back to the select area and the check repeats until
        // checkCollision returns no piece position; COLLISION_EDGE is negative and also stops it.
        int collision = checkCollision(pieceController);
        if (collision != COLLISION_NO && collision >= 0)
        {
            controllers[collision].setToSelectArea();

            clearPieceArea(pieceController);
        }
    }

    /// <summary>
    /// 把pieceController设为当前即将操作的Piece
    /// 以保证它的Z优先级最高
    /// </summary>
    /// <param name="controller"></param>
    public void setPieceToTop(PieceController controller)
    {
        // Every piece drops back to the normal render queue first, so only the given piece ends up
        // on top.
        for (int i = 0; i < controllers.Count; i++)
        {
            controllers[i].setRenderQueueToNormal();
        }

        controller.setRenderQueueToTop();
    }

    public static Color parseColorStr(string hexColor)
    {
        Color color;
        // Expects the #RRGGBBAA form used by initColors; the bool result is not checked.
        ColorUtility.TryParseHtmlString(hexColor, out color);
        return color;
    }

    public void reloadData()
    {
    }

    /// <summary>
    /// 获得七巧板顶点包围框的中心点
    /// </summary>
    /// <param name="piece"></param>
    /// <returns></returns>
    private Vector3 getCenterPointForPiece(TangramPieceData piece)
    {
        // Bounding box of the data vertices. The minimums start at CELL_COUNT and the maximums at
        // 0, so this assumes vertices lie within 0..CELL_COUNT. Vertices (0,0), (2,0), (0,2) give
        // the centre (1,1).
        float minX = TangramAreaUtils.CELL_COUNT;
        float maxX = 0;
        float minY = TangramAreaUtils.CELL_COUNT;
        float maxY = 0;

        List<Vector3> vertexs = piece.getVertexs();
        for (int i = 0; i < vertexs.Count; i++)
        {
            minX = Mathf.Min(vertexs[i].x, minX);
            maxX = Mathf.Max((vertexs[i]).x, maxX);

            minY = Mathf.Min((vertexs[i]).y, minY);
            maxY = Mathf.Max(vertexs[i].y, maxY);
        }

        Vector3 minVec = new Vector3(minX, minY);
        Vector3 maxVec = new Vector3(maxX, maxY);
        Vector3 center = Vector3.Lerp(minVec, maxVec, 0.5f);
        return new Vector3(center.x, center.y, 0);
    }

    private void initColorsIndex(int pieceCount)
    {
        colorsIndex.Clear();
        texturesIndex.Clear();

        // One colour table is chosen at random per call. Every piece then gets one colour key and
        // one texture index, in piece order.
        bool colorMode1 = Random.Range(0, 2) == 0;

        for (int i = 0; i < pieceCount; i++)
        {
            colorsIndex.Add(getTextureIndex(colorMode1,pieceCount, i));
            texturesIndex.Add(i % pieceTextures.Length);
        }

    }

    /// <summary>
    /// 清除缓存颜色，调用顺便清除空花纹
    /// </summary>
    private void clearColorsIndex()
    {
        // Emptying the cache makes the next init regenerate colours, since its count falls below
        // the piece count.
        colorsIndex.Clear();
        texturesIndex.Clear();
    }

    /// <summary>
    /// Returns a pieceColors key: the table entry minus 1 when a table exists for this piece count,
    /// otherwise index modulo the palette size. 3 pieces have no table and give 0, 1, 2; 20 pieces
    /// give index 19 → 19.
    /// </summary>
    private int getTextureIndex(bool colorMode1,int pieceCount, int index)
    {
        Dictionary<int, List<int>> colorMode;
        if (colorMode1)
        {
            colorMode = instance.colorMode1;
        }
        else
        {
            colorMode = instance.colorMode2;
        }
        if (colorMode.ContainsKey(pieceCount))
        {
            return colorMode[pieceCount][index] - 1;
        }
        else
        {
            return index % pieceColors.Count;
        }
    }
}
