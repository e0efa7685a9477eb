/*
 * Serializable level record holding the movable pieces, the obstacle pieces and an integer piece
 * area, read and written through getter and setter pairs. A TangramChapterData keeps these in
 * order, and JsonUtility writes them as part of a chapter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class LevelData
{
    /**关卡游戏块数据 */
    [SerializeField]
    public List<TangramPieceData> pieces;
    /**关卡游戏障碍块数据  */
    [SerializeField]
    public List<TangramPieceData> obstaclePieces;

    /**游戏块面积 */
    [SerializeField]
    public int cellCount;

    /**预留功能，游戏数量最大格子数 */
    private int maxCells;

    public int getCellCount(){
        return cellCount;
    }
    public void setCellCount(int cellCount){
        this.cellCount = cellCount;
    }
    public List<TangramPieceData> getPieces(){
        return pieces;
    }
    public void setPieces(List<TangramPieceData> pieces){
        this.pieces = pieces;
    }
    public List<TangramPieceData> getObstaclePieces(){
        return obstaclePieces;
    }
    public void setObstaclePieces(List<TangramPieceData> obstaclePieces){
        this.obstaclePieces = obstaclePieces;
    }
    /// <summary>
    /// maxCells is private and lacks SerializeField, so JsonUtility does not write it; after
    /// loading it reads 0 until setMaxCells runs.
    /// </summary>
    public int getMaxCells(){
        return maxCells;
    }
    public void setMaxCells(int maxCells){
        this.maxCells = maxCells;
    }



}
