/*
 * Rebuilds the board background for a level. Each call first destroys the cells made by the
 * previous call. It then puts one cell under bgCellParent at every grid position whose level
 * status is at or above STATUS_TAKED_START. Each cell is placed by row and column, scaled to the
 * game area, and coloured in a two-tone checkerboard.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class BlocksBackgroundManager : MonoBehaviour
{
    public GameObject cellPrefab;
    public GameObject bgCellParent;

    /// <summary>
    /// Holds every background cell made by the last setLevelData call, so the next call can remove
    /// them before building new ones.
    /// </summary>
    private List<GameObject> cells = new List<GameObject>();

    private Color color1;
    private Color color2;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setLevelData(BlocksLevelData levelData)
    {
        // Clearing first stops the previous level's cells from piling up under the new ones.
        for (var j = 0; j < cells.Count; j++)
        {
            Destroy(cells[j]);
        }
        cells.Clear();

        Color c = ColorUtils.parseColorStr("#41495bff");

        Color c2 = ColorUtils.parseColorStr("#535b6eff");
        // Side length of one cell, found by splitting the game area width evenly into CELL_COUNT
        // columns.
        var width = BlocksAreaUtils.instance.getGameAreaWidth() / BlocksAreaUtils.CELL_COUNT;

        // Read as [row][column]. It must have at least CELL_COUNT rows of CELL_COUNT entries each.
        List<List<int>> cellsStatus = levelData.getCellsStatus();
        for (var i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
        {
            var list = new List<int>();
            for (var j = 0; j < BlocksAreaUtils.CELL_COUNT; j++)
            {
                if (cellsStatus[i][j] >= BlocksLevelGenerator.STATUS_TAKED_START)
                {
                    // Column j moves along x and row i moves along y, one cell width per step. For
                    // example, row 1, column 2 sits at start + (2w, w).
                    Vector3 pos = new Vector3((BlocksAreaUtils.instance.getGameAreaStartPos().x + j * width), (BlocksAreaUtils.instance.getGameAreaStartPos().y + i * width),0);
                    GameObject cellObj = Instantiate(cellPrefab, bgCellParent.transform);
                    cells.Add(cellObj);
                    cellObj.name = "bg" + i + "-" + j;
                    cellObj.transform.localPosition = pos;
                    cellObj.transform.localScale = Vector3.one * BlocksAreaUtils.instance.getGameAreaCellScale();
                    BlocksCellController controller = cellObj.GetComponent<BlocksCellController>();
                    // The colour follows the parity of i+j: an even sum gets c and an odd sum gets
                    // c2, so neighbouring cells always differ. Traced: (0,0) gives c, (0,1) gives
                    // c2, (1,0) gives c2, (1,1) gives c.
                    if (i % 2 == 0)
                    {
                        if (j % 2 == 0)
                        {
                            controller.setColor(c);
                        }
                        else
                        {
                            controller.setColor(c2);
                        }
                    }
                    else
                    {
                        if (j % 2 == 0)
                        {
                            controller.setColor(c2);
                        }
                        else
                        {
                            controller.setColor(c);
                        }
                    }
                }
            }
        }
    }
}
