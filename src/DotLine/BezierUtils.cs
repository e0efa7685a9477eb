/*
 * Samples points along a three-point Bezier curve that leaves a start point, bends toward a
 * control point and ends at an end point.
 */
using UnityEngine;

namespace DotLine
{
    public class BezierUtils
    {

        /// <summary>
        /// 贝塞尔曲线法
        /// </summary>
        /// <param name="p0">起始点</param>
        /// <param name="p1">控制点</param>
        /// <param name="p2">结束点</param>
        /// <returns></returns>
        static private Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
        {
            // Evaluates (1-t)^2·p0 + 2(1-t)t·p1 + t^2·p2; at t = 0.5 that is 0.25·p0 + 0.5·p1 +
            // 0.25·p2.
            float u = 1 - t;
            float tt = t * t;
            float uu = u * u;

            Vector3 point = (uu) * p0; //第一项
            point += 2 * u * t * p1;   //第二项
            point += (tt) * p2;        //第三项
            return point;
        }

        /// <summary>
        /// 获取贝塞尔曲线序列集合
        /// </summary>
        /// <param name="startPoint">起点</param>
        /// <param name="controlPoint">控制点</param>
        /// <param name="endPoint">终点</param>
        /// <param name="segmentNum">节点数目</param>
        /// <returns>点集数组</returns>
        static public Vector3[] GetBeizerList(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint, int segmentNum)
        {
            // t is spread evenly from 0 to 1 inclusive, so the first point is startPoint and the
            // last is endPoint; segmentNum 5 gives t = 0, 0.25, 0.5, 0.75 and 1. segmentNum 0
            // returns an empty array, and 1 makes divider 0, so its single t is 0/0, which is NaN.
            Vector3[] path = new Vector3[segmentNum];
            int divider = segmentNum - 1;
            for (int i = 0; i < segmentNum; i++)
            {
                float t = i / (float)divider;
                Vector3 retPoint = CalculateCubicBezierPoint(t, startPoint, controlPoint, endPoint);
                path[i] = retPoint;
            }
            return path;
        }
    }
}
