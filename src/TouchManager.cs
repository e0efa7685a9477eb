/*
 * Handles mouse input for the level editor, working directly on the shared state of
 * TangramLevelGenerator2.instance. Releasing the right button undoes the last drawn point when
 * obstacle mode is off. In obstacle mode, releasing the left button finds every piece that
 * contains the click, marks it as an obstacle and paints its lines blue. Undo keeps selectPoints,
 * pieceIndex, pieceDatas, the line objects and the node highlights in step, using
 * getPieceStartIndex and isPieceEndIndex to learn whether a point closed its piece.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TouchManager : MonoBehaviour
{
    public GameObject cellAreaPanel;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //指定为右侧鼠标按键按下
        if (Input.GetMouseButtonUp(1) && !TangramLevelGenerator2.instance.isZhangAiMode())
        {
            //点击事件响应
            Debug.LogError("================OnPointerDown");
            //回退上一步坐标点位置
            this.undo();
        }

        if (TangramLevelGenerator2.instance.isZhangAiMode())
        {

            if (Input.GetMouseButtonUp(0))
            {

                Debug.LogError("================xxxxxxx");
                //获取鼠标屏幕位置
                Vector3 mousePosition = Input.mousePosition;
                Debug.LogError("================mousePosition: " + mousePosition);
                //鼠标转为世界坐标
                Vector3 worldMousPosition = Camera.main.ScreenToWorldPoint(mousePosition);
                Debug.LogError("================worldMousPosition: " + worldMousPosition);

                //获取cellArea的世界对象的边界
                RectTransform rect = cellAreaPanel.GetComponent<RectTransform>();
                Vector3[] corners = new Vector3[4];
                rect.GetWorldCorners(corners);
                Debug.LogError("================corners: " + corners[0] + " " + corners[1] + " " + corners[2] + " " + corners[3]);
                // The cell size is the bottom edge of cellAreaPanel divided by CELL_COUNT, and the
                // click is expressed in cells from the bottom-left corner. With corner x = -2,
                // width 5 and 10 cells, each cell is 0.5 and x = -0.7 becomes 2.6.
                float oneLength = (corners[3].x - corners[0].x) / TangramAreaUtils.CELL_COUNT;
                Vector3 mousePosToLocal = new Vector3((worldMousPosition.x - corners[0].x) / oneLength, (worldMousPosition.y - corners[0].y) / oneLength, 0);
                // Clicks outside the grid square are ignored; points exactly on its edges count as
                // inside.
                if (mousePosToLocal.x < 0 || mousePosToLocal.x > TangramAreaUtils.CELL_COUNT || mousePosToLocal.y < 0 || mousePosToLocal.y > TangramAreaUtils.CELL_COUNT)
                {
                    return;
                }

                //把已有的线变成蓝色，达到障碍的效果
                List<TangramPieceData> pieces = TangramLevelGenerator2.instance.pieceDatas;
                for (int i = 0; i < pieces.Count; i++)
                {
                    var pieceData = pieces[i];
                    var vertexIndex = pieceData.getTriangles();
                    // The click is tested against the piece's vertexes in grid units, three
                    // triangle indexes at a time.
                    for (int j = 0; j < pieceData.getTriangles().Length; j += 3)
                    {
                        Vector3 left = pieceData.getVertexs()[vertexIndex[j]];
                        Vector3 top = pieceData.getVertexs()[vertexIndex[j + 1]];
                        Vector3 right = pieceData.getVertexs()[vertexIndex[j + 2]];
                        if (TangramCheckCollision.IsPointInTriangle(mousePosToLocal, left, top, right))
                        {
                            // Each triangle that holds the click repeats the marking, and save
                            // uses this flag to split obstacles out.
                            Debug.Log("============" + i);
                            //把该图形的所有线改成蓝色代表障碍模式
                            pieceData.setIsObstacle(true);
                            List<GameObject> lineRenders = TangramLevelGenerator2.instance.lineRenders;
                            //计算线的起始和终点

                            int start = TangramLevelGenerator2.instance.pieceIndex[i];
                            // Piece i's lines run from its start in pieceIndex to one before the
                            // next piece's start, or to the last line for the final piece. With
                            // pieceIndex [0, 5] and 9 lines, that gives 0 to 4 for the first piece
                            // and 5 to 8 for the second.
                            int end = i == pieces.Count - 1 ? TangramLevelGenerator2.instance.lineRenders.Count - 1 : TangramLevelGenerator2.instance.pieceIndex[i + 1] - 1;
                            for (int k = start; k <= end; k++)
                            {
                                // Entries already destroyed compare equal to null in Unity and are
                                // skipped.
                                if (lineRenders[k] != null)
                                {
                                    Debug.Log("???????????" + k);
                                    var lr = lineRenders[k].GetComponent<LineRenderer>();
                                    lr.materials[0].color = Color.blue;
                                }
                            }
                        }
                    }
                }




            }



        }

    }

    private void undo()
    {
        //获取绘制顶点集合，如果没有则返回
        List<Vector3> selectPos = TangramLevelGenerator2.instance.selectPoints;
        if (selectPos.Count == 0)
        {
            return;
        }

        if (TangramLevelGenerator2.instance.selectPoints.Count == 0 || TangramLevelGenerator2.instance.selectPoints.Count == 1 && selectPos.Count == 0)
        {
            return;
        }

        //取消当前节点的选中状态
        int y1 = (int)selectPos[selectPos.Count - 1].y;
        // Points are stored in node coordinates, with x the column and y the row, so the node
        // lookup is nodes[y][x].
        int x1 = (int)selectPos[selectPos.Count - 1].x;
        //取消已经选中的节点
        TangramLevelGenerator2.instance.nodes[y1][x1].setAsCurrentSelected(false);
        //取消选中的节点
        selectPos.RemoveAt(selectPos.Count - 1);

        //处理图形数据
        //获取最后一个图形index
        List<int> pieceIndex = TangramLevelGenerator2.instance.pieceIndex;
        int lastIndex = pieceIndex[pieceIndex.Count - 1];
        //获取图形数据
        List<TangramPieceData> pieces = TangramLevelGenerator2.instance.pieceDatas;
        //如果最后一个点不为图形终点，则需要清掉该节点的所属的开始节点标志
        if (selectPos.Count > 0 && !this.isPieceEndIndex(selectPos.Count - 1))
        {
            // When the new last point lies inside an unfinished piece, every start recorded after
            // that piece's start is dropped; pieceIndex [0, 5] with a last point at 3 leaves [0].
            int pieceStartIndex = getPieceStartIndex(selectPos.Count - 1);
            int removeCount = pieceIndex.RemoveAll(x => x > pieceStartIndex);
            if (removeCount > 0)
            {
                LogUtil.Log("清掉下一个节点的开始信息" + pieceIndex.Count);
            }
        }
        //不是结束节点，且不是第一个节点可以去掉最后一个图形
        if (selectPos.Count > 0 && !this.isPieceEndIndex(selectPos.Count - 1) && pieces.Count >= pieceIndex.Count)
        {
            // The last piece is removed only while pieceDatas has at least as many entries as
            // pieceIndex, for example 1 piece against starts [0] after the trim above.
            pieces.RemoveAt(pieces.Count - 1);
            LogUtil.Log("去掉图形数据" + pieces.Count);
        }

        //显示上一个节点为当前选中的节点
        if (selectPos.Count > 0)
        {
            // A point that closes its piece is left unhighlighted, and any other point becomes the
            // highlighted current node.
            int y = (int)selectPos[selectPos.Count - 1].y;
            int x = (int)selectPos[selectPos.Count - 1].x;
            //上一个节点也是选中节点的情况
            if (isPieceEndIndex(selectPos.Count - 1))
            {
                TangramLevelGenerator2.instance.nodes[y][x].setAsCurrentSelected(false);
            }
            else
            {
                TangramLevelGenerator2.instance.nodes[y][x].setAsCurrentSelected(true);
            }
        }

        //删除显示的线
        List<GameObject> lineRenders = TangramLevelGenerator2.instance.lineRenders;
        // Each undo removes exactly one line object, the most recent, along with one point.
        var lastline = lineRenders[lineRenders.Count - 1];
        if (lastline != null)
        {
            GameObject.Destroy(lastline);
        }
        lineRenders.RemoveAt(lineRenders.Count - 1);
    }

    //获取所属图形开始节点位置
    private int getPieceStartIndex(int selectPointsIndex)
    {
        List<int> pieceIndexes = TangramLevelGenerator2.instance.pieceIndex;
        List<Vector3> selectPoints = TangramLevelGenerator2.instance.selectPoints;
        // Walks the starts from newest to oldest and returns the first one not after the point,
        // which is the start of the piece containing it. With pieceIndex [0, 5], point 7 gives 5
        // and point 3 gives 0; 0 is also the fallback.
        for (int i = pieceIndexes.Count - 1; i >= 0; i--)
        {
            if (selectPointsIndex >= pieceIndexes[i])
            {
                return pieceIndexes[i];
            }
        }
        return 0;
    }

    //判断当前点是否为结束点，即第一个重复点必须是所属图形起始点的位置
    private bool isPieceEndIndex(int selectPointsIndex)
    {
        List<Vector3> selectPoints = TangramLevelGenerator2.instance.selectPoints;
        int startIndex = getPieceStartIndex(selectPointsIndex);
        //开始节点的index不等于查询对象index, 且不同坐标时返回false
        if (startIndex != selectPointsIndex)
        {
            // A point closes its piece when it is not the start itself but sits on the start's
            // position; start 5 at (2, 3) and point 9 at (2, 3) give true.
            if (selectPoints[selectPointsIndex].x == selectPoints[startIndex].x)
            {
                if (selectPoints[selectPointsIndex].y == selectPoints[startIndex].y)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
