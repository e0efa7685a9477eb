/*
 * Builds tangram puzzle levels by cutting a CELL_COUNT by CELL_COUNT square into random pieces and
 * keeping only layouts that survive snapping to whole cells. generate calls split, which keeps
 * cutting the largest remaining piece in two with splitToTwo. computeVertexs then moves each
 * piece's vertices to coordinates relative to a half-cell center and triangulates them.
 * convertLevelData moves them back, adds shared T-junction vertices, floors every vertex and
 * rejects pieces that turn over or collapse. Pieces carry a concave flag and index set by
 * resetPieceConcave, which later cuts read to choose their cut, and convertLevelData expects
 * pieces already processed by computeVertexs because it decodes their center index.
 */
using DG.Tweening;
using Sebastian.Geometry;
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * 使用的最笨的暴力穷举法，每次随机切出一个点，相邻两条边，作垂线。
 */
public class TangramLevelGenerator : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Keeps drawing new random layouts until 200 have passed both computeVertexs on every piece
    /// and convertLevelData. count tallies every attempt and errorCount the rejected ones.
    /// pieceCount is the number of pieces in each level.
    /// </summary>
    public TangramChapterData generate(int pieceCount)
    {
        TangramChapterData chapterData = new TangramChapterData();


        List<LevelData> levels = new List<LevelData>();
        chapterData.setLevels(levels);

        int count = 0;
        int correctCount = 0;
        int errorCount = 0;
        while (levels.Count < 200)
        {
            count++;
            List<TangramPieceData> pieces = split(pieceCount);
            LevelData levelData = new LevelData();
            levelData.setCellCount(TangramAreaUtils.OLD_CELL_COUNT);
            levelData.setPieces(pieces);

            bool correct = true;
            for (int i = 0; i < pieces.Count; i++)
            {
                // A piece whose recentred outline cannot be triangulated rejects the whole layout,
                // so the remaining pieces are not processed.
                correct = computeVertexs(pieces[i]);
                if (!correct)
                {
                    break;
                }
            }

            if (correct)
            {
                // On failure convertLevelData puts the pieces' local vertices back, so a rejected
                // layout is only logged and dropped.
                bool result = convertLevelData(levelData);
                if (result)
                {
                    LogUtil.Log("转换成功" + correctCount);
                    correctCount++;
                    levels.Add(levelData);
                }
                else
                {
                    errorCount++;
                    LogUtil.Log("转换失败");
                }
            }
            else
            {
                errorCount++;
                LogUtil.Log("转换失败");
            }

        }
        LogUtil.Log("结束，总共计算" + count + "次， 其中失败" + errorCount + "次");
        return chapterData;
    }

    /// <summary>
    /// The starting piece is the full square, with corners listed counterclockwise from the origin.
    /// It is marked convex, so its first cut uses one of the convex cuts.
    /// </summary>
    private TangramPieceData getOriSquareData()
    {
        List<Vector3> vertexs = new List<Vector3>();
        vertexs.Add(new Vector3(0, 0));
        vertexs.Add(new Vector3(TangramAreaUtils.CELL_COUNT, 0));
        vertexs.Add(new Vector3(TangramAreaUtils.CELL_COUNT, TangramAreaUtils.CELL_COUNT));
        vertexs.Add(new Vector3(0, TangramAreaUtils.CELL_COUNT));

        TangramPieceData piece = new TangramPieceData();
        piece.setVertexs(vertexs);
        piece.setConcavePolygon(false);
        return piece;
    }

    /// <summary>
    /// Cached comparison that orders pieces by area from largest to smallest, built on first use.
    /// The minus sign reverses CompareTo's ascending order.
    /// </summary>
    static Comparison<TangramPieceData> _rec;
    static Comparison<TangramPieceData> rec
    {
        get { return _rec ?? (_rec = (x, y) => { return -x.getArea().CompareTo(y.getArea()); }); }
    }

    /// <summary>
    /// Always cuts pieces[0], which the descending sort keeps as the largest piece. When splitToTwo
    /// gives up, it returns the original piece alone, which is removed and then added back. The
    /// count stays the same and the loop tries another cut. Area is recomputed for every new piece
    /// because the sort reads it.
    /// </summary>
    public List<TangramPieceData> split(int pieceCount)
    {
        List<TangramPieceData> pieces = new List<TangramPieceData>();
        pieces.Add(getOriSquareData());

        pieces[0].setArea(ShapAreaUtils.computArea(pieces[0].getVertexs()));

        while (pieces.Count < pieceCount)
        {
            List<TangramPieceData> piecesSplit = splitToTwo(pieces[0]);
            for (int i = 0; i < piecesSplit.Count; i++)
            {
                piecesSplit[i].setArea(ShapAreaUtils.computArea(piecesSplit[i].getVertexs()));
            }
            pieces.RemoveAt(0);
            for (int i = 0; i < piecesSplit.Count; i++)
            {
                pieces.Add(piecesSplit[i]);
            }

            pieces.Sort(rec);
        }

        return pieces;
    }

    /// <summary>
    /// Returns two new pieces, or a list holding only ori when an L-shaped cut finds no corner
    /// inside the piece. Cut points are drawn on two different edges joining vertex i to i + 1, so
    /// the closing edge from the last vertex back to vertex 0 is never cut. Convex pieces get one
    /// of three cuts, chosen at random. Concave pieces are cut along a diagonal from their recorded
    /// concave vertex.
    /// </summary>
    private List<TangramPieceData> splitToTwo(TangramPieceData ori)
    {
        List<TangramPieceData> pieces = new List<TangramPieceData>();

        TangramPieceData piece1 = new TangramPieceData();
        TangramPieceData piece2 = new TangramPieceData();
        pieces.Add(piece1);
        pieces.Add(piece2);

        Vector3[] oriVertexs = ori.getVertexs().ToArray();

        List<Vector3> newVertexs1 = piece1.getVertexs();
        List<Vector3> newVertexs2 = piece2.getVertexs();
        LogUtil.Log("随机找点1");
        List<int> selectedIndex = selectTwoNumber(0, oriVertexs.Length - 1);
        Vector3 v1 = findRandomPosOnLine(oriVertexs[selectedIndex[0]], oriVertexs[selectedIndex[0] + 1]);
        Vector3 v2 = findRandomPosOnLine(oriVertexs[selectedIndex[1]], oriVertexs[selectedIndex[1] + 1]);

        if (!ori.isConcavePolygon())
        {
            // The int overload of Random.Range returns 1 to 9. Values 8 and 9 (2 in 9) give a
            // straight cut, 5 to 7 (3 in 9) an L-shaped cut, and 1 to 4 (4 in 9) a cut through two
            // existing vertices.
            float rand = UnityEngine.Random.Range(1, 10);


            // Straight cut from v1 to v2. piece1 keeps the vertices up to edge a, then the cut,
            // then the vertices after edge b. piece2 gets the vertices between the two edges,
            // closed by v2 then v1. For a square cut on edges 0 and 2, piece1 is V0, v1, v2, V3
            // and piece2 is V1, V2, v2, v1.
            if (rand > 7)
            {
                for (int i = 0; i <= selectedIndex[0]; i++)
                {
                    newVertexs1.Add(oriVertexs[i]);
                }
                newVertexs1.Add(v1);
                newVertexs1.Add(v2);
                for (int i = selectedIndex[1] + 1; i < oriVertexs.Length; i++)
                {
                    newVertexs1.Add(oriVertexs[i]);
                }
                for (int i = selectedIndex[0] + 1; i <= selectedIndex[1]; i++)
                {
                    newVertexs2.Add(oriVertexs[i]);
                }
                newVertexs2.Add(v2);
                newVertexs2.Add(v1);

                resetPieceConcave(piece1);
                resetPieceConcave(piece2);
            }
            else if (rand > 4)
            {
                // The corner takes v1's x and v2's y, so the cut runs v1 to c vertically and c to
                // v2 horizontally. The other corner is tried when this one lies outside the piece.
                // If neither corner is inside, the piece is returned uncut.
                Vector3 c = new Vector3(v1.x,v2.y);
                if (!checkPointInPolgon(oriVertexs, c))
                {
                    c = new Vector3(v2.x, v1.y);
                    if (!checkPointInPolgon(oriVertexs,c))
                    {
                        pieces.Clear();
                        pieces.Add(ori);
                        return pieces;
                    }
                }

                // Same vertex split as the straight cut, with c inserted between the cut points in
                // each piece's own direction of travel.
                for (int i = 0; i <= selectedIndex[0]; i++)
                {
                    newVertexs1.Add(oriVertexs[i]);
                }
                newVertexs1.Add(v1);
                newVertexs1.Add(c);
                newVertexs1.Add(v2);
                for (int i = selectedIndex[1] + 1; i < oriVertexs.Length; i++)
                {
                    newVertexs1.Add(oriVertexs[i]);
                }
                for (int i = selectedIndex[0] + 1; i <= selectedIndex[1]; i++)
                {
                    newVertexs2.Add(oriVertexs[i]);
                }
                newVertexs2.Add(v2);
                newVertexs2.Add(c);
                newVertexs2.Add(v1);

                resetPieceConcave(piece1);
                resetPieceConcave(piece2);
            }
            else
            {
                // v lies strictly between the two edge points, so it is inside the convex piece.
                // It is then joined to two freshly drawn vertices, a2 and b2, which both new
                // pieces share.
                Vector3 v = findRandomPosOnLine(v1, v2);
                LogUtil.Log("随机找点2");
                List<int> selectedIndex2 = selectTwoNumber(0, oriVertexs.Length - 1);
                // piece1 keeps vertices 0 to a2, then v, then b2 to the end. piece2 keeps vertices
                // a2 to b2 and closes through v. Either part may come out concave, which
                // resetPieceConcave records.
                for (int i = 0; i <= selectedIndex2[0]; i++)
                {
                    newVertexs1.Add(oriVertexs[i]);

                }
                newVertexs1.Add(v);
                for (int i = selectedIndex2[1]; i < oriVertexs.Length; i++)
                {
                    newVertexs1.Add(oriVertexs[i]);

                }
                for (int i = selectedIndex2[0]; i <= selectedIndex2[1]; i++)
                {
                    newVertexs2.Add(oriVertexs[i]);
                }
                newVertexs2.Add(v);

                resetPieceConcave(piece1);
                resetPieceConcave(piece2);
            }
        }
        else
        {
            // Concave piece: cuts along the diagonal from the concave vertex to a vertex that is
            // neither it nor one of its neighbours. Both new pieces share those two vertices and
            // take the vertex runs on either side of the diagonal.
            int oriConcaveIndex = ori.getConcaveIndex();
            int normalVertex = selectNumberExcept(0, oriVertexs.Length,ori.getConcaveIndex());
            LogUtil.Log("v: "+normalVertex);

            int oriMin = oriConcaveIndex;
            int oriMax = normalVertex;
            // Ordering the two indices lets the same index ranges work whichever of them comes
            // first.
            if (oriMin>oriMax)
            {
                int temp = oriMin;
                oriMin = oriMax;
                oriMax = temp;
            }

            for (int i = 0; i <= oriMin; i++)
            {
                newVertexs1.Add(oriVertexs[i]);
            }

            for (int i = oriMax; i < oriVertexs.Length; i++)
            {
                newVertexs1.Add(oriVertexs[i]);
            }
            LogUtil.Log("length: "+oriVertexs.Length+" getConcaveIndex()"+ ori.getConcaveIndex());

            for (int i = oriMin; i <= oriMax; i++)
            {
                LogUtil.Log("i: " + i);

                newVertexs2.Add(oriVertexs[i]);
            }
            
            resetPieceConcave(piece1);
            resetPieceConcave(piece2);

        }


        return pieces;
    }

    /// <summary>
    /// Records only the first reflex vertex that findConcaveIndex meets. The concave cut in
    /// splitToTwo relies on that single index.
    /// </summary>
    private void resetPieceConcave(TangramPieceData pieceData)
    {
        int concaveIndex = findConcaveIndex(pieceData.getVertexs().ToArray());
        if (concaveIndex >= 0)
        {
            pieceData.setConcavePolygon(true);
            pieceData.setConcaveIndex(concaveIndex);
        }
        else
        {
            pieceData.setConcavePolygon(false);
        }
    }

    /// <summary>
    /// Counts the turn at v1 as convex only when SideOfLine reports -1 for v1 against the line from
    /// v0 to v2. Any other result marks v1 as reflex.
    /// </summary>
    private bool IsConvex(Vector2 v0, Vector2 v1, Vector2 v2)
    {
        return Maths2D.SideOfLine(v0, v2, v1) == -1;
    }

    /// <summary>
    /// Tests every vertex as the middle of its triple, with the last two triples wrapping round to
    /// vertex 0. Returns the index of the first reflex vertex, or -1 when all are convex. Needs at
    /// least three vertices.
    /// </summary>
    private int findConcaveIndex(Vector3[] vertices)
    {

        for (int i = 0; i < vertices.Length - 2; i++)
        {
            if (!IsConvex(vertices[i], vertices[i + 1], vertices[i + 2]))
            {
                return i + 1;
            }

        }

        if (!IsConvex(vertices[vertices.Length - 2], vertices[vertices.Length - 1], vertices[0]))
        {
            return vertices.Length - 1;
        }

        if (!IsConvex(vertices[vertices.Length - 1], vertices[0], vertices[1]))
        {
            return 0;
        }

        return -1;
    }

    /// <summary>
    /// Triangulates the polygon and tests the point against each triangle, stopping at the first
    /// one that contains it. The triangle indices point into the same vertices array, which is why
    /// it is read for the corners.
    /// </summary>
    private bool checkPointInPolgon(Vector3[] vertices, Vector3 point3)
    {
        Polygon polygon = new Polygon(V3ToV2(vertices));
        Triangulator triangulator = new Triangulator(polygon);
        int[] newTriangles = triangulator.Triangulate();


        bool isPointInPolygon = false;
        for (int i = 0; i < newTriangles.Length; i += 3)
        {
            Vector3 a = vertices[newTriangles[i]];
            Vector3 b = vertices[newTriangles[i + 1]];
            Vector3 c = vertices[newTriangles[i + 2]];
            if (TangramCheckCollision.IsPointInTriangle(point3, a, b, c))
            {
                isPointInPolygon = true;
                break;
            }
        }
        return isPointInPolygon;
    }

    /// <summary>
    /// Shifts a piece's vertices so they are relative to a cell center, stores that cell's
    /// row-major index, and then triangulates the shifted outline. Returns false when the
    /// triangulator gives null. The shifted points are written back into the list getVertexs
    /// returned. Both generate and the success path of convertLevelData call it.
    /// </summary>
    public static bool computeVertexs(TangramPieceData piece)
    {
        // Starting min at CELL_COUNT and max at 0 still gives the exact bounds while vertices lie
        // within 0 to CELL_COUNT, as fresh cuts of the square do.
        float minX = TangramAreaUtils.CELL_COUNT;
        float maxX = 0;
        float minY = TangramAreaUtils.CELL_COUNT;
        float maxY = 0;

        List<Vector3> vertexs = piece.getVertexs();
        for (int i = 0; i < vertexs.Count; i++)
        {
            minX = Mathf.Min(vertexs[i].x, minX);
            maxX = Mathf.Max(vertexs[i].x, maxX);
            minY = Mathf.Min(vertexs[i].y, minY);
            maxY = Mathf.Max(vertexs[i].y, maxY);
        }

        // 左下角坐标
        Vector3 leftDown = new Vector3(minX, minY);
        // 右上角坐标
        Vector3 rightUp = new Vector3(maxX, maxY);
        // 中心坐标
        Vector3 center = Vector3.Lerp(leftDown, rightUp, 0.5f);
        // 中心坐标向上取整
        Vector3 newCetner = new Vector3(Mathf.CeilToInt(center.x) + 0.5f, Mathf.CeilToInt(center.y) + 0.5f);

        // 之前向上取整坐标后，有可能边上的点就超了，超出去的就都向左下移动一格
        if (newCetner.x > TangramAreaUtils.CELL_COUNT)
        {
            // Example: a piece spanning x from CELL_COUNT - 1 to CELL_COUNT has its center at
            // CELL_COUNT - 0.5. The ceiling gives CELL_COUNT, and adding 0.5 passes the edge, so
            // the center moves back to CELL_COUNT - 0.5.
            newCetner = new Vector3(newCetner.x - 1, newCetner.y);
        }
        if (newCetner.y > TangramAreaUtils.CELL_COUNT)
        {
            newCetner = new Vector3(newCetner.x, newCetner.y - 1);
        }

        for (int i = 0; i < vertexs.Count; i++)
        {
            vertexs[i] = vertexs[i] - newCetner;
        }

        // A center at (2.5, 3.5) gives index 2 + 3 * CELL_COUNT. convertLevelData decodes it with
        // % and / to recover the same half-cell center.
        piece.setCenterIndex(Mathf.FloorToInt(newCetner.x) + Mathf.FloorToInt(newCetner.y) * TangramAreaUtils.CELL_COUNT);

        // 重新生成三角形
        Polygon polygon = new Polygon(V3ToV2(vertexs.ToArray()));
        Triangulator triangulator = new Triangulator(polygon);
        int[] newTriangles = triangulator.Triangulate();
        if (newTriangles == null)
        {
            return false;
        }
        piece.setTriangles(triangulator.Triangulate());

        return true;
    }

    /// <summary>
    /// Builds the piece's bounding rectangle snapped outward to half-cell lines, together with its
    /// triangles and its horizontal and vertical cell spans.
    /// </summary>
    public static void setPieceOutRectangle(TangramPieceData piece)
    {
        float minX = TangramAreaUtils.CELL_COUNT;
        float maxX = 0;
        float minY = TangramAreaUtils.CELL_COUNT;
        float maxY = 0;

        List<Vector3> vertexs = piece.getVertexs();
        for (int i = 0; i < vertexs.Count; i++)
        {
            minX = Mathf.Min(vertexs[i].x, minX);
            maxX = Mathf.Max(vertexs[i].x, maxX);
            minY = Mathf.Min(vertexs[i].y, minY);
            maxY = Mathf.Max(vertexs[i].y, maxY);
        }

        List<Vector3> newVertexs = new List<Vector3>();
        // For x from 0.2 to 1.8, the corners are floor(0.7) - 0.5 = -0.5 and ceil(2.3) - 0.5 =
        // 2.5. The horizontal span below is floor(2.3) - ceil(0.7) = 1.
        Vector3 leftDown = new Vector3(Mathf.FloorToInt(minX + 0.5f) - 0.5f, Mathf.FloorToInt(minY + 0.5f) - 0.5f);
        Vector3 rightDown = new Vector3(Mathf.CeilToInt(maxX + 0.5f) - 0.5f, Mathf.FloorToInt(minY + 0.5f) - 0.5f);
        Vector3 rightUp = new Vector3(Mathf.CeilToInt(maxX + 0.5f) - 0.5f, Mathf.CeilToInt(maxY + 0.5f) - 0.5f);
        Vector3 leftUp = new Vector3(Mathf.FloorToInt(minX + 0.5f) - 0.5f, Mathf.CeilToInt(maxY + 0.5f) - 0.5f);
        newVertexs.Add(leftDown);
        newVertexs.Add(rightDown);
        newVertexs.Add(rightUp);
        newVertexs.Add(leftUp);
        piece.setOutRectangleVertexs(newVertexs);

        Polygon polygon = new Polygon(V3ToV2(newVertexs.ToArray()));
        Triangulator triangulator = new Triangulator(polygon);
        piece.setOutRectangleTriangles(triangulator.Triangulate());

        piece.setHorCells(Mathf.FloorToInt(maxX + 0.5f) - Mathf.CeilToInt(minX + 0.5f));
        piece.setVerCells(Mathf.FloorToInt(maxY + 0.5f) - Mathf.CeilToInt(minY + 0.5f));
    }

    /// <summary>
    /// Picks a point 30% to 70% of the way along the segment, so a cut point never lands on an
    /// existing vertex.
    /// </summary>
    private Vector3 findRandomPosOnLine(Vector3 duanDian1, Vector3 duanDian2)
    {
        Vector3 startPos = Vector3.Lerp(duanDian1, duanDian2, UnityEngine.Random.Range(0.3f, 0.7f));
        return startPos;
    }


    /// <summary>
    /// Returns two distinct values from start to end - 1 in ascending order, and needs at least two
    /// candidates. With start 0 and end 3 the choices are 0, 1 and 2.
    /// </summary>
    private List<int> selectTwoNumber(int start, int end)
    {
        LogUtil.Log("normalStart: " + start + " end: " + end);
        List<int> selectedIndex = new List<int>();
        List<int> availableIndex = new List<int>();
        for (int i = start; i < end; i++)
        {
            availableIndex.Add(i);
        }
        int index = UnityEngine.Random.Range(0, availableIndex.Count);
        int first = availableIndex[index];
        availableIndex.RemoveAt(index);
        index = UnityEngine.Random.Range(0, availableIndex.Count);
        int second = availableIndex[index];

        if (first > second)
        {
            int temp = first;
            first = second;
            second = temp;
        }
        selectedIndex.Add(first);
        selectedIndex.Add(second);
        return selectedIndex;
    }

    /// <summary>
    /// Returns a random index from 0 to end - 1, excluding except and its two neighbours, wrapping
    /// at both ends. For except 0 in a quadrilateral, 3 and 1 are excluded, leaving only 2. Any
    /// candidate at all needs at least four vertices.
    /// </summary>
    private int selectNumberExcept(int start, int end, int except)
    {
        int left = except - 1 >= 0 ? except - 1 : end - 1;
        int right = except + 1 <= end - 1 ? except + 1 : 0;
        List<int> availableIndex = new List<int>();
        for (int i = 0; i < end; i++)
        {
            if (i != left && i != except && i != right)
            {
                availableIndex.Add(i);
            }

        }
        return availableIndex[UnityEngine.Random.Range(0, availableIndex.Count)];
    }

    /// <summary>
    /// Drops z so the 3D vertex lists can feed the 2D Polygon and orientation helpers.
    /// </summary>
    private static Vector2[] V3ToV2(Vector3[] tmp)
    {
        Vector2[] v2s = new Vector2[tmp.Length];

        for (int i = 0; i < tmp.Length; i++)
        {
            v2s[i] = new Vector2(tmp[i].x, tmp[i].y);
        }
        return v2s;
    }

    /// <summary>
    /// Turns a level's pieces from center-relative coordinates into whole-cell outlines and reports
    /// whether every piece stayed valid. It decodes each center and moves the vertices back to
    /// square coordinates, then adds T-junction vertices, then floors and checks each piece.
    /// Finally it either restores the saved local vertices or recentres and retriangulates every
    /// piece. Pieces are changed in place through their vertex lists.
    /// </summary>
    public static bool convertLevelData(LevelData levelData)
    {
        bool successful = true;
        List<TangramPieceData> pieces = levelData.getPieces();
        
       
        // 先创建一个备用的拆分数据，会改变里面的数据
        List<List<Vector3>> oriPiecesStart = new List<List<Vector3>>();
        for (int p1 = 0; p1 < pieces.Count; p1++)
        {
            TangramPieceData pieceData = pieces[p1];
            oriPiecesStart.Add(new List<Vector3>(pieceData.getVertexs()));
        }

        // 顶点统一变换到原始坐标
        for (int pieceIndex = 0; pieceIndex < pieces.Count; pieceIndex++)
        {
            TangramPieceData pieceData = pieces[pieceIndex];
            List<Vector3> vertexs = pieceData.getVertexs();
            // Inverse of computeVertexs: centerIndex % CELL_COUNT is the column and integer
            // division by CELL_COUNT is the row, each plus 0.5.
            Vector3 centerPos = new Vector3(pieceData.getCenterIndex() % TangramAreaUtils.CELL_COUNT + 0.5f, pieceData.getCenterIndex() / TangramAreaUtils.CELL_COUNT + 0.5f);
            for (int vertexsIndex = 0; vertexsIndex < vertexs.Count; vertexsIndex++)
            {
                Vector3 pos1 = vertexs[vertexsIndex];
                vertexs[vertexsIndex] = pos1 + centerPos;
            }
        }

        // 插入单条边碰撞的顶点
        for (int pieceIndex = 0; pieceIndex < pieces.Count; pieceIndex++)
        {
            TangramPieceData pieceData1 = pieces[pieceIndex];
            List<Vector3> vertexs1 = pieceData1.getVertexs();
            for (int vertexsIndex1 = 0; vertexsIndex1 < vertexs1.Count; vertexsIndex1++)
            {
                for (int pieceIndex2 = 0; pieceIndex2 < pieces.Count; pieceIndex2++)
                {
                    if (pieceIndex2 == pieceIndex)
                    {
                        continue;
                    }


                    TangramPieceData pieceData2 = pieces[pieceIndex2];
                    List<Vector3> vertexs2 = pieceData2.getVertexs();
                    for (int vertexsIndex2 = 0; vertexsIndex2 < vertexs2.Count; vertexsIndex2++)
                    {
                        Vector3 pos1 = vertexs2[vertexsIndex2];
                        Vector3 pos2;
                        if (vertexsIndex2 == vertexs2.Count - 1)
                        {
                            pos2 = vertexs2[0];
                        }
                        else
                        {
                            pos2 = vertexs2[vertexsIndex2 + 1];
                        }

                        // A vertex of one piece that sits strictly inside an edge of another piece
                        // is inserted into that other outline. Touching edges then share identical
                        // vertices before flooring moves them.
                        if (TangramCheckCollision.IsPointOnLine(vertexs1[vertexsIndex1], pos1, pos2)
                            && !TangramCheckCollision.IsPointEqual(vertexs1[vertexsIndex1], pos1)
                            && !TangramCheckCollision.IsPointEqual(vertexs1[vertexsIndex1], pos2)
                            )
                        {
                            // The closing edge runs from the last vertex to vertex 0, so its split
                            // point is appended. Any other edge gets the point right after its
                            // start, and the loop then visits it as the start of the edge's
                            // remaining half.
                            if (vertexsIndex2 == vertexs2.Count - 1)
                            {
                                vertexs2.Add(vertexs1[vertexsIndex1]);
                            }
                            else
                            {
                                vertexs2.Insert(vertexsIndex2 + 1, vertexs1[vertexsIndex1]);
                            }
                        }
                    }
                }
            }
        }

        // 判断是否有边碰撞，并把向下取整后的顶点转化到本地坐标
        for (int pieceIndex = 0; pieceIndex < pieces.Count; pieceIndex++)
        {
            TangramPieceData pieceData1 = pieces[pieceIndex];
            List<Vector3> vertexs1 = pieceData1.getVertexs();
            // Copy of the unfloored outline, kept to compare orientation after flooring.
            List<Vector3> vertexstemp = new List<Vector3>(vertexs1);
            LogUtil.Log("===========pieces " + pieceIndex);
            for (int vertexsIndex1 = 0; vertexsIndex1 < vertexs1.Count; vertexsIndex1++)
            {
                Vector3 pos = vertexs1[vertexsIndex1];
                // 都要用向下取整，为了数据的方便封装,把表示格子时候调整过0.5f的减掉
                float x = Mathf.FloorToInt(pos.x);
                float y = Mathf.FloorToInt(pos.y);
                // For example, (2.7, 1.3) becomes (2, 1).
                Vector3 newPos = new Vector3(x, y);
                LogUtil.Log("===========vertexs " + vertexsIndex1 + "原始:" + pos + " 最终" + newPos);
                vertexs1[vertexsIndex1] = newPos;
            }
            // Flooring can turn a thin piece over, across its neighbour's edge; such a level is dropped.
            successful &= SharpUtils.PointsAreCounterClockwise(V3ToV2(vertexs1.ToArray())) == SharpUtils.PointsAreCounterClockwise(V3ToV2(vertexstemp.ToArray()));

            for (int vertexsIndex1 = 0; vertexsIndex1 < vertexs1.Count; vertexsIndex1++)
            {
                int p11 = vertexsIndex1;
                int p12 = vertexsIndex1 + 1;
                if (vertexsIndex1 == vertexs1.Count - 1)
                {
                    p12 = 0;
                }

                for (int vertexsIndex2 = 0; vertexsIndex2 < vertexs1.Count; vertexsIndex2++)
                {
                    int p21 = vertexsIndex2;
                    int p22 = vertexsIndex2 + 1;
                    if (vertexsIndex2 == vertexs1.Count - 1)
                    {
                        p22 = 0;
                    }

                    // A floored vertex on another vertex of its piece, or on an edge that doesn't end
                    // at it, turns part of the piece over; one on the next vertex is a duplicate that
                    // deleteUnNeededPos drops.
                    if (p21 != p11 && p22 != p11 && TangramCheckCollision.IsPointOnLine(vertexs1[p11], vertexs1[p21], vertexs1[p22])
                        && !TangramCheckCollision.IsPointEqual(vertexs1[p11], vertexs1[p22])
                        && !(p21 == p12 && TangramCheckCollision.IsPointEqual(vertexs1[p11], vertexs1[p21])))
                    {
                        successful = false;
                        break;
                    }

                    // 判断原始相邻两个点是否会和其他点碰撞
                    if (p11 == p21 && p12 == p22)
                    {
                        continue;
                    }

                    // Any other pair of this piece's edges that IsIntersectingAlternative reports
                    // as meeting rejects the level.
                    if (TangramCheckCollision.IsIntersectingAlternative(vertexs1[p11], vertexs1[p12], vertexs1[p21], vertexs1[p22]))
                    {
                        successful = false;
                        break;
                    }
                }
                if (!successful)
                {
                    break;
                }
            }

            // 转化成本地坐标后，把除外的点删掉
            if (successful)
            {
                // Removes collinear points left by flooring and by T-junction insertion. A piece
                // that collapses to a flat triangle, or whose outline no longer triangulates,
                // fails the level. Pieces left unfloored after the break are covered by the
                // restore below.
                successful = deleteUnNeededPos(vertexs1);
                if (successful && new Triangulator(new Polygon(V3ToV2(vertexs1.ToArray()))).Triangulate() == null)
                {
                    successful = false;
                }
                if (!successful)
                {
                    break;
                }
            }

        }

        // 如果失败，则退回原始切分数据
        if (!successful)
        {
            // Each piece gets back the copy taken before any change, so a failed level keeps the
            // center-relative vertices, triangles and center index from computeVertexs.
            for (int p2 = 0; p2 < pieces.Count; p2++)
            {
                TangramPieceData pieceData = pieces[p2];
                pieceData.setVertexs(oriPiecesStart[p2]);
                oriPiecesStart.Add(new List<Vector3>(pieceData.getVertexs()));
            }
        }
        else
        {
            // 计算TriAngles
            for (int p3 = 0; p3 < pieces.Count; p3++)
            {
                // Rebuilds each piece's center index and triangles from its floored outline. The
                // triangulation test above already passed on these outlines, and computeVertexs
                // only shifts them before triangulating again.
                computeVertexs(pieces[p3]);
            }
        }

        return successful;
    }


    /// <summary>
    /// 把本重合在线上的多余的点
    /// </summary>
    /// <param name="vertexs"></param>
    public static bool deleteUnNeededPos(List<Vector3> vertexs)
    {
        bool beenDeleted = false;
        for (int vertexsIndex = 0; vertexsIndex < vertexs.Count; vertexsIndex++)
        {
            int p1 = vertexsIndex;
            int p2 = vertexsIndex + 1;
            int p3 = vertexsIndex + 2;
            if (vertexsIndex == vertexs.Count - 2)
            {
                p3 = 0;
            }
            if (vertexsIndex == vertexs.Count - 1)
            {
                p2 = 0;
                p3 = 1;
            }
            if (TangramCheckCollision.IsPointOnLine(vertexs[p1], vertexs[p2], vertexs[p3])
                || TangramCheckCollision.IsPointOnLine(vertexs[p2], vertexs[p1], vertexs[p3])
                || TangramCheckCollision.IsPointOnLine(vertexs[p3], vertexs[p1], vertexs[p2])
                )
            {
                if (vertexs.Count == 3)
                {
                    LogUtil.Log("================error" + vertexs.Count);
                    return false;

                }
                vertexs.RemoveAt(p2);
                beenDeleted = true;
                break;
            }

        }
        if (beenDeleted)
        {
            return deleteUnNeededPos(vertexs);
        }
        return true;
    }

}
