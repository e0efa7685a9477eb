/*
 * Serializable description of one piece: its outline vertices, the triangle index list that fills
 * it, and a center index. JsonUtility writes only these three, as they are the fields marked
 * SerializeField. The obstacle flag, concave flag and index, bounding rectangle data, cell counts
 * and area are kept in memory only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TangramPieceData {
    /**是否是障碍块 */
    private bool isObstacle;
    /**三角形的顶点们 */
    [SerializeField]
    private List<Vector3> vertexs = new List<Vector3>();
    /**三角形的索引们 */
    [SerializeField]
    private int[] triangles;
    /**是否进行凹边处理，默认否 */
    private bool isConcave;
    /**凹边下标 */
    private int concaveIndex;
    /**中心点下标 */
    [SerializeField]
    private int centerIndex;

    /**预留功能，外接矩形顶点们 */
    private List<Vector3> outRectangleVertexs = new List<Vector3>();
    /**预留功能，外接矩形顶点到当前顶点们的三角形索引们 */
    private int[] outRectangletriangles;

    /**预留功能，横向格子数量 */
    private int horCells;
    /**预留功能，纵向格子数量 */
    private int verCells;
    /**预留功能，面积  */
    private float area;
    public bool getIsObstacle( ){
        return isObstacle;
    }
    public void setIsObstacle(bool isObstacle){
        this.isObstacle = isObstacle;
    }

    /// <summary>
    /// Returns the stored list itself, so edits by the caller change this piece; points from the
    /// node controller are (column, row) with z = 0.
    /// </summary>
    public List<Vector3> getVertexs(){
        return vertexs;
    }
    /// <summary>
    /// Keeps the caller's list reference, so later changes to that list show up here.
    /// </summary>
    public void setVertexs(List<Vector3> vertexs){
        this.vertexs = vertexs;
    }
    /// <summary>
    /// Every three entries name one triangle by positions in the vertex list; isInTrangle reads
    /// them in groups of three.
    /// </summary>
    public int[] getTriangles(){
        return triangles;
    }
    public void setTriangles(int[] triangles){
        this.triangles =triangles;
    }

    public List<Vector3> getOutRectangleVertexs(){
        return outRectangleVertexs;
    }
    public void setOutRectangleVertexs(List<Vector3> outRectangleVertexs){
        this.outRectangleVertexs = outRectangleVertexs;
    }

    public int[] getOutRectangleTriangles(){
        return outRectangletriangles;
    }
    public void setOutRectangleTriangles(int[] outRectangletriangles){
        this.outRectangletriangles = outRectangletriangles;
    }

    public bool isConcavePolygon() {
        return isConcave;
    }
    public void setConcavePolygon(bool isConcavePolygon){
        this.isConcave = isConcavePolygon;
    }

    public int getConcaveIndex(){
        return concaveIndex;
    }
    public void setConcaveIndex(int index) {
        this.concaveIndex = index;
    }
	
    /// <summary>
    /// centerIndex is serialized, unlike the concave and area fields, so it survives a save and
    /// load.
    /// </summary>
    public int getCenterIndex(){
        return centerIndex;
    }

    public void setCenterIndex(int index){
        this.centerIndex = index;
    }

    public int getHorCells(){
        return horCells;
    }
    public void setHorCells(int horCells){
        this.horCells = horCells;
    }

    public int getVerCells(){
        return verCells;
    }
    public void setVerCells(int verCells){
        this.verCells = verCells;
    }

    public float getArea(){
        return area;
    }
    public void setArea(float area) {
        this.area = area;
    }
}
