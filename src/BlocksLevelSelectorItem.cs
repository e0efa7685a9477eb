/*
 * Draws one row of the level list. ScrollCellIndex fills it with the level at a given position,
 * shows the row's 1-based number, sets its toggle from BlocksLevelSelector.selectedIndex and
 * rebuilds a coloured preview of the level's grid. Toggling the row adds or removes its position
 * in selectedIndex, and modifyItem opens the editor on it. The static getColor maps a cell status
 * to a palette colour and is also used by the editor's cells and palette items.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlocksLevelSelectorItem : MonoBehaviour {
    BlocksLevelData levelData;
    public GameObject grid;
    public GameObject imagePrefb;
    private static List<Color> colors = new List<Color>();
    //生成的方块的种类数
    private static int COLORS_COUNT = 12;
    public Toggle toggle;
    public Text index;
    int idx;
    List<Image> cellImages = new List<Image>();
    void Awake()
    {
       
    }

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void ScrollCellIndex(int idx)
    {
        // Stored before the range check so the row keeps its position even when there is no level
        // to show.
        this.idx = idx;
        if (BlocksLevelSelector.instance == null || BlocksLevelSelector.instance.levels == null || idx >= BlocksLevelSelector.instance.levels.Count)
        {
            return;
        }
        this.index.text = "" + (idx + 1);
        if (BlocksLevelSelector.instance.selectedIndex.Contains(idx))
        {
            this.toggle.isOn = true;
        }
        else
        {
            this.toggle.isOn = false;
        }
        levelData = BlocksLevelSelector.instance.levels[idx];
        List<List<int>> cellStatus = levelData.getCellsStatus();
        // Fits the preview into 270 units; e.g. 9 rows give 30 x 30 cells.
        grid.GetComponent<GridLayoutGroup>().cellSize = new Vector2(270f / cellStatus.Count, 270f / cellStatus.Count);
        foreach(Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }
        // cellImages holds only the images made below; children destroyed above stay under grid
        // until the end of the frame, so colours are set through this list rather than through
        // grid's children.
        cellImages.Clear();
        for (int i = 0; i < cellStatus.Count;i++)
        {
            for(int j = 0;j<cellStatus[i].Count;j++)
            {
                GameObject go = GameObject.Instantiate(imagePrefb,grid.transform);
                cellImages.Add(go.GetComponent<Image>());
            }
        }

        int count = 0;
        for (int i = 0; i < cellStatus.Count; i++)
        {
            for (int j = 0; j < cellStatus.Count; j++)
            {
                count++;
                // The flat index i * Count + j assumes a square grid, as the inner bound does.
                cellImages[i * cellStatus.Count + j].color = getColor(cellStatus[i][j]); ;
            }
        }
        if(idx == 0)
        {
            Debug.LogError("====a: " + count);
        }

    }

    public static Color getColor(int cellStatus)
    {
        // STATUS_NO_CELL is drawn black; every other status indexes the palette.
        if(cellStatus == BlocksLevelGenerator.STATUS_NO_CELL)
        {
            return new Color(0,0,0);
        }
        //每一种方块对应一种颜色
        if (colors.Count == 0)
        {
            // Filled once on first use and shared by every caller.
            colors.Add(parseColorStr("#fc4c4cff"));
            colors.Add(parseColorStr("#f2c700ff"));
            colors.Add(parseColorStr("#0ec9ffff"));
            colors.Add(parseColorStr("#8cda0dff"));
            colors.Add(parseColorStr("#ff9600ff"));
            colors.Add(parseColorStr("#577fffff"));
            colors.Add(parseColorStr("#d649ffff"));
            colors.Add(parseColorStr("#e92d8fff"));
            colors.Add(parseColorStr("#00d9c7ff"));
            colors.Add(parseColorStr("#8bacffff"));
            colors.Add(parseColorStr("#684ef1ff"));
            colors.Add(parseColorStr("#ff8bcaff"));
            colors.Add(parseColorStr("#2be67aff"));
            colors.Add(parseColorStr("#d9a786ff"));
            colors.Add(parseColorStr("#c16c33ff"));
            colors.Add(parseColorStr("#b04283ff"));
            colors.Add(parseColorStr("#745fa4ff"));
            colors.Add(parseColorStr("#5fa491ff"));
           
        }
        // Status n uses entry n - 1, so statuses 1 through 18 have colours.
        return colors[cellStatus - 1];
    }

    public static Color parseColorStr(string hexColor)
    {
        Color color = new Color();
        ColorUtility.TryParseHtmlString(hexColor, out color);
        return color;
    }

    public void onChecked(bool selected)
    {
        if(selected)
        {
            // The check keeps idx from being added twice, e.g. when the toggle is switched on for
            // a row that is already selected.
            if(!BlocksLevelSelector.instance.selectedIndex.Contains(idx))
            {
                BlocksLevelSelector.instance.selectedIndex.Add(idx);
            }
        }
        else
        {
            // Removes the value idx, not the entry at position idx.
            BlocksLevelSelector.instance.selectedIndex.Remove(idx);
        }
        LogUtil.Log("=======" + BlocksLevelSelector.instance.selectedIndex);
        BlocksLevelSelector.instance.refreshSelectedCount();
    }


    public void modifyItem()
    {
        BlocksLevelSelector.instance.showModifyPanel(idx);
    }
}
