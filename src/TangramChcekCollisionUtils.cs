/*
 * Decides whether a tangram piece, placed in world space, overlaps another piece or leaves the
 * play area. checkCollision moves each mesh triangle of the piece into world space and tests it
 * against every triangle of each other piece that is not in the selection area, using
 * checkTrangleCollision. It returns the list position of the first piece it hits. Only when
 * nothing overlaps does it check bounds with checkOutSideEdge, so an overlapping piece reports an
 * index rather than COLLISION_EDGE. The triangle test combines several geometric cases that rely
 * on TangramCheckCollision.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TangramChcekCollisionUtils
{

    /// <summary>
    /// 檢查結果，碰撞 return 碰撞物件索引，出界 return COLLISION_EDGE，未碰撞 return COLLISION_NO
    /// </summary>
    public static int checkCollision(PieceController controller, List<PieceController> controllers)
    {
        TangramPieceData pieceData = controller.getPieceData();
        int[] tris = controller.getPieceData().getTriangles();
        // Triangles are read as consecutive index triples, so the index array is expected to hold
        // a multiple of three entries.
        for (int i = 0; i < tris.Length; i += 3)
        {
            // Vertices are scaled by localScale.x alone, so y and z scale are ignored. They are
            // then rotated and offset by position, the same order used for the other piece and in
            // checkOutSideEdge.
            Vector3 point1 = pieceData.getVertexs()[tris[i]] * controller.gameObject.transform.localScale.x;
            Vector3 point2 = pieceData.getVertexs()[tris[i + 1]] * controller.gameObject.transform.localScale.x;
            Vector3 point3 = pieceData.getVertexs()[tris[i + 2]] * controller.gameObject.transform.localScale.x;
            Quaternion rotation = controller.gameObject.GetComponent<Transform>().rotation;
            point1 = (rotation * point1) + controller.gameObject.transform.position;
            point2 = (rotation * point2) + controller.gameObject.transform.position;
            point3 = (rotation * point3) + controller.gameObject.transform.position;
            LogUtil.LogError(
                "============" + controller.getIndex() + " rotation:" + rotation.eulerAngles +
                " A1:" + point1 + " A2:" + point2 + " A3:" + point3
            );

            for (int j = 0; j < controllers.Count; j++)
            {
                // The moving piece is skipped by comparing j with getIndex(), which relies on each
                // controller's index matching its place in the list.
                if (j == controller.getIndex())
                {
                    continue;
                }
                // Pieces still in the selection area are not on the board, so they never count as
                // collisions.
                if (controllers[j].isInSelectedArea())
                {
                    continue;
                }
                PieceController p = controllers[j];
                TangramPieceData d = p.getPieceData();
                int[] trisp = d.getTriangles();
                for (int k = 0; k < d.getTriangles().Length; k += 3)
                {

                    Vector3 point12 = d.getVertexs()[trisp[k]] * p.gameObject.transform.localScale.x;
                    Vector3 point22 = d.getVertexs()[trisp[k + 1]] * p.gameObject.transform.localScale.x;
                    Vector3 point32 = d.getVertexs()[trisp[k + 2]] * p.gameObject.transform.localScale.x;
                    Quaternion rotationp = controllers[j].gameObject.GetComponent<Transform>().rotation;
                    point12 = (rotationp * point12) + p.gameObject.transform.position;
                    point22 = (rotationp * point22) + p.gameObject.transform.position;
                    point32 = (rotationp * point32) + p.gameObject.transform.position;
                    LogUtil.LogError(
                        "============" + controllers[j].getIndex() + " rotation:" + rotationp.eulerAngles +
                        " B1:" + point12 + " B2:" + point22 + " B3:" + point32
                    );
                    if (checkTrangleCollision(new Vector3[] { point1, point2, point3 },
                                              new Vector3[] { point12, point22, point32 }))
                    {
                        // The first overlapping triangle ends the search, so later pieces and the
                        // edge check are not examined.
                        return j;
                    }
                }
            }
        }


        // 檢測是否出界
        if (checkOutSideEdge(controller))
        {
            // The edge check runs only after no overlap was found.
            return TangramLevelLoader.COLLISION_EDGE;
        }

        return TangramLevelLoader.COLLISION_NO;
    }

    public static bool checkTrangleCollision(Vector3[] A, Vector3[] B)
    {
        int i, j;
        // Null or non-triangle input is treated as no collision.
        if (A == null || B == null || A.Length != 3 || B.Length != 3)
        {
            return false;
        }

        //情況1 批評圖形A的原點同時出現在圖形B的三條線上or圖形B的原點同時出現在圖形A的三條線上
        int c = 0;
        // Case 1 counts how many of A's vertices lie on any edge of B. Only all three counts here:
        // triangles sharing a single edge give c == 2 and are left to the later cases.
        for (i = 0; i < A.Length; i++)
        {
            if (TangramCheckCollision.IsPointOnLine(A[i], B[0], B[1])
                || TangramCheckCollision.IsPointOnLine(A[i], B[1], B[2])
                || TangramCheckCollision.IsPointOnLine(A[i], B[2], B[0])
            )
            {
                c++;
            }
        }
        if (c == 3)
        {
            LogUtil.LogError("============== A同时在三条线段上");
            return true;
        }

        int c2 = 0;
        for (j = 0; j < B.Length; j++)
        {
            if (TangramCheckCollision.IsPointOnLine(B[j], A[0], A[1])
                || TangramCheckCollision.IsPointOnLine(B[j], A[1], A[2])
                || TangramCheckCollision.IsPointOnLine(B[j], A[2], A[0])
            )
            {
                c2++;
            }
        }
        if (c2 == 3)
        {
            LogUtil.LogError("============== B同时在三条线段上");
            return true;
        }

        //情況2 判斷圖形A的頂點是否在圖形B中
        for (i = 0; i < A.Length; i++)
        {
            // Which inside or boundary points count depends on IsPointInTriangle; the first vertex
            // it accepts ends the test.
            if (TangramCheckCollision.IsPointInTriangle(A[i], B[0], B[1], B[2]))
            {
                LogUtil.LogError("============== A顶点" + i + "在B内");
                return true;
            }
        }

        //情況3 判斷圖形B的頂點是否在A中
        for (i = 0; i < B.Length; i++)
        {
            if (TangramCheckCollision.IsPointInTriangle(B[i], A[0], A[1], A[2]))
            {
                LogUtil.LogError("============== B顶点" + i + "在A内");
                return true;
            }
        }

        //情況4 任意兩邊是否相交
        for (i = 0; i < A.Length; i++)
        {
            var v1 = A[i];
            // Edges wrap around, so i = 2 pairs A[2] with A[0], giving edges 0-1, 1-2 and 2-0; all
            // nine edge pairs are tested.
            var v2 = (i != 2) ? A[i + 1] : A[0];
            for (j = 0; j < B.Length; j++)
            {
                var v3 = B[j];
                var v4 = (j != 2) ? B[j + 1] : B[0];
                if (TangramCheckCollision.IsIntersectingAlternative(v1, v2, v3, v4))
                {
                    LogUtil.LogError("============== 相交：" + i + " : " + j);
                    return true;
                }
            }
        }
        // Reached only when none of the four cases matched.
        return false;
    }

    public static bool checkOutSideEdge(PieceController controller)
    {
        List<Vector3> vertices = controller.getPieceData().getVertexs();
        Vector2 start = TangramAreaUtils.Instance.getGameMainStartXY();
        float minX = start.x;
        float minY = start.y;
        float maxX = minX + TangramAreaUtils.Instance.getGameMainWidth();
        // maxY adds the width, not a height, so the bounds form a square of side
        // getGameMainWidth() starting at start.
        float maxY = minY + TangramAreaUtils.Instance.getGameMainWidth();
        // Checking only the vertices is enough, since each triangle lies within its corners and
        // the bounds are an axis-aligned box.
        for (int i = 0; i < vertices.Count; i++)
        {
            // Scale, rotation and position are applied, as in the collision test.
            Vector3 position = controller.gameObject.transform.rotation * (vertices[i] * controller.gameObject.transform.localScale.x) + controller.gameObject.transform.position;
            // A vertex within float tolerance of a bound is not out. For example, with minX = 0, x
            // = -1e-7 passes Approximately and stays inside.
            if (!Mathf.Approximately(position.x, minX) && position.x < minX || // 左
                !Mathf.Approximately(position.x, maxX) && position.x > maxX || // 右
                !Mathf.Approximately(position.y, minY) && position.y < minY || // 下
                !Mathf.Approximately(position.y, maxY) && position.y > maxY    // 上
            )
            {
                return true;
            }
        }
        return false;
    }
}
