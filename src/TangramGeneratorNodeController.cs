/*
 * Handles clicks on one node of the level generator's grid, letting the user draw each piece as a
 * closed path of grid points. An accepted click appends the point to lists shared on the generator
 * singleton, highlights the node and draws a line from the previous point. Clicking the piece's
 * first point again, after at least three points, closes the piece: it is oriented, triangulated
 * and stored as a TangramPieceData. checkCollision first rejects a point whose new edge would
 * cross an existing edge, or that lies strictly inside a finished piece.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
public class TangramGeneratorNodeController : MonoBehaviour
{
    /**选中状态 */
    public Image selectedStatus;
    /**线的预设 */
    public GameObject linePrefab;
    /**行数 */
    private int row;
    /**列数 */
    private int column;
    
    void Start() {
        
    }

    void Update() {
        
    }
    /** 初始化*/
    public void init(int row,int column) {
        // Grid coordinates of this node; they stay 0 until init runs, and a click stores them as
        // the point (column, row).
        this.row = row;
        this.column = column;
    }

    /** 点击查询 拖动进入*/
	public void OnNodeClicked() {
        // No point is added while isZhangAiMode returns true.
        if (TangramLevelGenerator2.instance.isZhangAiMode()) {
            return;
        }
        // selectPoints lists every accepted point of all pieces in click order, and lineRenders
        // gets one entry per point. pieceIndex holds where each piece starts in selectPoints, with
        // the last entry marking the piece being drawn, so it needs at least one entry or the
        // lookups throw.
        List<Vector3> selectPoints = TangramLevelGenerator2.instance.selectPoints;
        List<GameObject> lineRenders = TangramLevelGenerator2.instance.lineRenders;
        List<int> pieceIndex = TangramLevelGenerator2.instance.pieceIndex;
        int lastIndex = pieceIndex[pieceIndex.Count - 1]; 
        // With only one or two points in the current piece, clicking its first point again is
        // ignored, so a piece can close only after three points.
        if (selectPoints.Count == (lastIndex + 1) || selectPoints.Count == (lastIndex + 2)) {  //判断是不是上一个重复点击
            if (row == selectPoints[lastIndex].y) {
                if (column == selectPoints[lastIndex].x) {
                    return;
                }
            }
        }
        // Clicking the most recently added point again adds nothing.
        if (selectPoints.Count > 0 && selectPoints.Count != lastIndex) {
            if (row == selectPoints[selectPoints.Count - 1].y) {
                if (column == selectPoints[selectPoints.Count - 1].x) {
                    return;
                }
            }
        }
        
        if (checkCollision(new Vector3(column, row))) {
            return;
        }


        selectPoints.Add(new Vector3(column,row));
        
        TangramLevelGenerator2.instance.nodes[row][column].setAsCurrentSelected(true);
        
        // From the piece's second point on, a line is drawn from the previous node to this one;
        // from the third point on, the previous node's highlight is cleared, leaving the first and
        // latest nodes lit.
        if ((selectPoints.Count - pieceIndex[pieceIndex.Count - 1]) > 1) {
            
                int oldrow = (int)(selectPoints[selectPoints.Count - 2].y);
                int oldcolumn = (int)(selectPoints[selectPoints.Count - 2].x);

                if ((selectPoints.Count - pieceIndex[pieceIndex.Count - 1]) > 2) {
                    TangramLevelGenerator2.instance.nodes[oldrow][oldcolumn].setAsCurrentSelected(false);
                }
              //画线  
              GameObject go = Instantiate(linePrefab, transform);
              LineRenderer renderer = go.GetComponent<LineRenderer>();
              renderer.positionCount = 2;
              renderer.SetPosition(0,TangramLevelGenerator2.instance.nodes[oldrow][oldcolumn].transform.position);
              renderer.SetPosition(1,TangramLevelGenerator2.instance.nodes[row][column].transform.position);
              lineRenders.Add(go);
            } else {
                // A piece's first point has no line, so null keeps one lineRenders entry per
                // point.
                lineRenders.Add(null);
            } 
        
        //加新三角形
        if ((selectPoints.Count - pieceIndex[pieceIndex.Count - 1]) > 1) {

            

            // The piece closes when the new point equals its first point, as in clicks A, B, C, A.
            if (selectPoints[lastIndex].y == row && selectPoints[lastIndex].x == column) {
                //判断逆时针还是顺时针
               bool bl = SharpUtils.PointsAreCounterClockwise(V3ToV2(selectPoints.ToArray()));
                LogUtil.Log("===========逆时针，" + bl);
                // Both calls clear the first and closing node; with the previous node already
                // cleared above, no node of the closed piece stays highlighted.
                TangramLevelGenerator2.instance.nodes[row][column].setAsCurrentSelected(false);
               int r = (int)selectPoints[lastIndex].y;
               int c = (int)selectPoints[lastIndex].x;
               TangramLevelGenerator2.instance.nodes[r][c].setAsCurrentSelected(false);

                List<Vector3> pointList = new List<Vector3>();
                for (int i = lastIndex;i<=selectPoints.Count - 1;i++) {
                    pointList.Add(selectPoints[i]);
                }
                //去掉最后一个点
                pointList.RemoveAt(pointList.Count - 1);
                List<Vector3> newPointList = new List<Vector3>();
            
                // When PointsAreCounterClockwise returns false, the order is reversed, so A, B, C
                // is stored as C, B, A.
                bool isReverse = !SharpUtils.PointsAreCounterClockwise(V3ToV2(pointList.ToArray()));
                for (int c1 = 0;c1 < pointList.Count;c1++) {
                    newPointList.Add(pointList[isReverse ? (pointList.Count - 1 - c1) : c1]);
                }

                TangramPieceData tangramPieceData = new TangramPieceData();
				Sebastian.Geometry.Polygon polygon = new Sebastian.Geometry.Polygon(V3ToV2(newPointList.ToArray()), new Vector2[0][]);
				Sebastian.Geometry.Triangulator triangulator = new Sebastian.Geometry.Triangulator(polygon);
                tangramPieceData.setVertexs(newPointList);
                // The triangle indices refer to newPointList, the same list stored as the
                // vertices, so the two must keep the same order.
                tangramPieceData.setTriangles(triangulator.Triangulate());

                TangramLevelGenerator2.instance.pieceDatas.Add(tangramPieceData);
                // The next piece starts after the kept closing point, at index selectPoints.Count.
                TangramLevelGenerator2.instance.pieceIndex.Add(selectPoints.Count);
            }
        }
	}

    public void setAsCurrentSelected(bool currenSelected) {
        selectedStatus.enabled = currenSelected;
    }

    private static Vector2[] V3ToV2(Vector3[] tmp) {
        Vector2[] resultPos = new Vector2[tmp.Length];
        for (int i = 0; i < tmp.Length; i++) {
            resultPos[i] = new Vector2(tmp[i].x, tmp[i].y);
        }
        return resultPos;
    }

    //判断行不行
    private bool checkCollision(Vector3 pos) {
        
        // A piece's first point has no edge yet, so only the inside-a-piece test applies to it;
        // otherwise the edge from the last point to pos is tested against each stored pair of
        // consecutive points.
        List<Vector3> nodes = TangramLevelGenerator2.instance.selectPoints;
        List<int> pieceIndex = TangramLevelGenerator2.instance.pieceIndex;
        if (nodes.Count == pieceIndex[pieceIndex.Count - 1]) {
            return isInTrangle(pos);
        }
        Vector3 last = nodes[nodes.Count - 1];

        for (int point = 0;point<nodes.Count - 1;point++) {  //任意两点不可交叉,前后点可以交叉
            // A pair whose second point starts a piece joins one piece's closing point to the next
            // piece's first point and is not an edge, so it is skipped.
            if (pieceIndex.Contains(point + 1)) { //最后一个和第一个顶点可以交叉
                continue;
            }
         
            // The strict test ignores contact at endpoints, so the new edge may leave the previous
            // point and end on an existing vertex or edge.
            if (TangramCheckCollision.IsIntersectingAlternative(nodes[point],nodes[point+1],last,pos)) {
                return true;
            }
        }
        
        return isInTrangle(pos);
    }

    private bool isInTrangle(Vector3 pos) {
        // pos is rejected only when strictly inside a triangle of a finished piece; the triangles
        // are read three indices at a time, and points on their edges pass.
        List<TangramPieceData> list = TangramLevelGenerator2.instance.pieceDatas;
        for (int i = 0;i<list.Count;i++) {
            TangramPieceData pd = list[i];
            List<Vector3> vl = pd.getVertexs();
            int[] indexs = pd.getTriangles();
            for (int s = 0;s<indexs.Length - 2;s+=3) {
                if (TangramCheckCollision.IsPointInTriangle(pos,vl[indexs[s]],vl[indexs[s+1]],
                        vl[indexs[s+2]])) {
                            return true;
                        }
            }
        }
        return false;
    }
}
