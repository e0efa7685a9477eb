/*
 * Renders one row of the level list: an index label, a selection toggle, and a thumbnail outline
 * of each piece drawn with cloned line objects. ScrollCellIndex binds the row to a level and
 * discards the previous lines, while onChecked and modifyButtonClicked report back to the level
 * selector's shared selection list and its edit call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TangramLevelSelectorItem : MonoBehaviour
{
    private LevelData levelData;
    public GameObject lineRender;
    public Toggle toggle;
    public Text index;
    //原始数据的索引
    private int idx;
    private List<GameObject> gameObjs=new List<GameObject>();
    private int cellCount;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void ScrollCellIndex(int idx)
    {
        this.idx = idx;
        // When the selector or its level list is missing, or idx is past the end, the labels,
        // toggle and lines are left as they were.
        if (TangramLevelSelector.instance == null || TangramLevelSelector.instance.levels == null || idx >= TangramLevelSelector.instance.levels.Count)
        {
            return;
        }

        for (var i = 0; i < gameObjs.Count; i++) {
            gameObjs[i].transform.SetParent(null);
            // Reading .material below creates a per-object material copy, which is destroyed here
            // together with its object.
            GameObject.Destroy(gameObjs[i].GetComponent<LineRenderer>().sharedMaterial);
            GameObject.Destroy(gameObjs[i]);
        }
        gameObjs.Clear();

        this.index.text = string.Empty + (idx + 1);
        //判断用户是否有选中过该项
        if (TangramLevelSelector.instance.selectedIndex.Contains(idx))
        {
            this.toggle.isOn = true;
        }
        else
        {
            this.toggle.isOn = false;
        }

        // The level's stored cell count, or OLD_CELL_COUNT when that count is 0, sets the grid
        // size used by getScale and getCenterPos.
        levelData = TangramLevelSelector.instance.levels[idx];
        //适配旧关卡
        cellCount = levelData.getCellCount()==0?TangramAreaUtils.OLD_CELL_COUNT : levelData.getCellCount();
        List<TangramPieceData> pieceDatas = levelData.getPieces();
        for (int i = 0; i < pieceDatas.Count; i++)
        {
            var pieceData = pieceDatas[i];
            //占用的左下角的格子索引
            var centerPos = this.getCenterPos(pieceData);

            var lr = GameObject.Instantiate(lineRender);
            gameObjs.Add(lr);
            lr.transform.SetParent(this.gameObject.transform);
            var lrComponent = lr.GetComponent<LineRenderer>();
            lrComponent.material.color = new Color(0f, 0f, 0);

            // One extra position repeats vertex 0 to close the outline.
            lrComponent.positionCount = pieceData.getVertexs().Count + 1;
            for (int j = 0; j < pieceData.getVertexs().Count; j++)
            {
                // The vertex plus its center cell is scaled into the thumbnail; vertex (-1, 0) at
                // center (2.5, 1.5) with scale 30 lands at (45, 45).
                lrComponent.SetPosition(j, pieceData.getVertexs()[j] * this.getScale() + centerPos * this.getScale());
            }

            lrComponent.SetPosition(pieceData.getVertexs().Count, pieceData.getVertexs()[0] * this.getScale() + centerPos * this.getScale());

            lr.transform.localScale = Vector3.one;
            lr.transform.position = Vector3.zero;
            lr.transform.localPosition = Vector3.zero;
        }
    }

    public float getScale()
    {
        Vector3 screenInWorld = TangramAreaUtils.Instance.getScreenEdgeInWorld();
        //用于在游戏中的场景里放缩小图
        float scale = 2 * screenInWorld.x * (300.0f / Screen.width) / cellCount * (Screen.width / (2 * screenInWorld.x));
        // The screen terms cancel, leaving 300 / cellCount: 30 units per cell for 10 cells, so the
        // full grid always spans 300 units.
        return scale;
    }

    public Vector3 getCenterPos(TangramPieceData pieceData)
    {
        int cellIndex = pieceData.getCenterIndex();
        //计算该格子中心在屏幕中的坐标
        int row_index = cellIndex % cellCount;
        int col_index = cellIndex / cellCount;
        // Adding half a cell reaches the cell's center; index 12 with 10 cells gives (2.5, 1.5).
        Vector3 posInCell = new Vector3(row_index + 0.5f, col_index + 0.5f, 0);

        return posInCell;
    }

    public void onChecked(bool selected)
    {
        if (selected)
        {
            // The Contains check keeps this path from adding a duplicate index.
            if (!TangramLevelSelector.instance.selectedIndex.Contains(this.idx))
            {
                TangramLevelSelector.instance.selectedIndex.Add(this.idx);
            }
        }
        else
        {
            TangramLevelSelector.instance.selectedIndex.Remove(this.idx);
        }
        LogUtil.Log("======="+ TangramLevelSelector.instance.selectedIndex);
        TangramLevelSelector.instance.refreshSelectedCount();
    }

    public void modifyButtonClicked()
    {
        TangramLevelSelector.instance.modifyItem(this.idx);
    }
}
