/*
 * Edits the cell layout of one level chosen in BlocksLevelSelector. refresh hands the level's grid
 * to init, which builds an editable copy in copyedCellsStatus and rebuilds the UI. It makes one
 * BlocksLevelModifyCellStatusItem per cell, tagged with the flat index row * CELL_COUNT + column,
 * and one BlocksLevelModifyColorItem per status plus one for STATUS_NO_CELL. Clicking a cell
 * writes the status picked in the palette (currenModifyCellStatus) into the copy through
 * changeCellStatusToCurrentModify, and only save hands the copy back to the level. The shared
 * BlocksAreaUtils.CELL_COUNT must equal the grid's side length, because the flat indices are
 * encoded and decoded with it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class BlocksLevelModify : MonoBehaviour {

    public GameObject pieceColors;
    public GameObject grid;
    public GameObject colorPrefab;
    public GameObject cellPrefab;
    /// <summary>
    /// The level's own grid; only read, to build the editable copy.
    /// </summary>
    List<List<int>> oriCellsStatus;
    /// <summary>
    /// Editable copy that clicks change; written back by save.
    /// </summary>
    List<List<int>> copyedCellsStatus;
    public static BlocksLevelModify instance;
    /// <summary>
    /// Current brush status; set by the palette toggles and read by the cells when clicked.
    /// </summary>
    public int currenModifyCellStatus = 1;
    private int itemIndex;
    private int maxCellStatus;
    public Text cellCountView;
    public Text colorCountView;
	void Awake ()
    {
        instance = this;
	}

    // Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
        instance = null;
    }

    public void refresh(int itemIndex)
    {
        this.itemIndex = itemIndex;
        // Set before init so the flat indices given to the cells are encoded with this level's
        // side length.
        BlocksAreaUtils.CELL_COUNT = BlocksLevelSelector.instance.levels[itemIndex].getCellsStatus().Count;

        init(BlocksLevelSelector.instance.levels[itemIndex].getCellsStatus(), getMaxCellStatus(BlocksLevelSelector.instance.levels[itemIndex].getCellsStatus()));
    }

    void init(List<List<int>> cellStatus, int colorCount)
    {
        // Brush reset to 1, matching the palette item with status 1 that setInfo switches on.
        currenModifyCellStatus = 1;
        // Fits the grid into 810 units; e.g. 9 rows give 90 x 90 cells.
        grid.GetComponent<GridLayoutGroup>().cellSize = new Vector2(810f / cellStatus.Count, 810f / cellStatus.Count);
        // Must be assigned before initCopyedCellStatus, which builds the copy from it.
        oriCellsStatus = cellStatus;
        initCopyedCellStatus();
        this.maxCellStatus = colorCount;
        colorCountView.text = "" + colorCount;
        foreach(Transform child in grid.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        foreach (Transform child in pieceColors.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        for (int i = 0; i < copyedCellsStatus.Count; i++)
        {
            for (int j = 0; j < copyedCellsStatus[i].Count; j++)
            { 
                GameObject cell = GameObject.Instantiate(cellPrefab);
                cell.transform.SetParent(grid.transform);
                cell.transform.localScale = Vector3.one;
                BlocksLevelModifyCellStatusItem script = cell.GetComponent<BlocksLevelModifyCellStatusItem>();
                // Flat index, e.g. row 2, column 3 on a 9-wide grid is 21.
                script.setStatus(i * BlocksAreaUtils.CELL_COUNT + j, copyedCellsStatus[i][j]);
            }
        }

        // Statuses 1 through maxCellStatus each get a palette item; with a maximum of 0 only the
        // STATUS_NO_CELL item exists.
        for (int i = 0; i < maxCellStatus; i++)
        {
            GameObject colorItem = GameObject.Instantiate(colorPrefab);
            colorItem.transform.SetParent(pieceColors.transform);
            colorItem.transform.localScale = Vector3.one;
            colorItem.GetComponent<BlocksLevelModifyColorItem>().setInfo(i + 1, pieceColors.GetComponent<ToggleGroup>());
        }

        GameObject colorItemNo = GameObject.Instantiate(colorPrefab);
        colorItemNo.transform.SetParent(pieceColors.transform);
        colorItemNo.transform.localScale = Vector3.one;
        // Extra palette item for painting a cell as STATUS_NO_CELL.
        colorItemNo.GetComponent<BlocksLevelModifyColorItem>().setInfo(BlocksLevelGenerator.STATUS_NO_CELL, pieceColors.GetComponent<ToggleGroup>());

    }


    int getMaxCellStatus(List<List<int>> cellStatus)
    {
        int max = 0;
        for (int i = 0; i < cellStatus.Count; i++)
        {
            // The inner loop runs to the outer Count, so the grid is taken as square; an empty
            // grid returns 0.
            for (int j = 0; j < cellStatus.Count; j++)
            {
                if (cellStatus[i][j] > max)
                {
                    max = cellStatus[i][j];
                }
            }
        }
        return max;
    }


    void initCopyedCellStatus()
    {
        copyedCellsStatus = new List<List<int>>();
        // Builds new row lists so edits to the copy leave the level's lists unchanged until save;
        // the inner bound again assumes a square grid.
        for (int i = 0; i < oriCellsStatus.Count; i++)
        {
            List<int> selectedChapterList = new List<int>();
            for (int j = 0; j < oriCellsStatus.Count; j++)
            {
                selectedChapterList.Add(oriCellsStatus[i][j]);
            }
            copyedCellsStatus.Add(selectedChapterList);
        }
    }


    public void changeCellStatusToCurrentModify(int index)
    {
        // Inverse of the encoding in init: with CELL_COUNT 9, index 21 gives i = 2, j = 3.
        int i = index / BlocksAreaUtils.CELL_COUNT;
        int j = index % BlocksAreaUtils.CELL_COUNT;

        copyedCellsStatus[i][j] = currenModifyCellStatus;
    }


    public void save()
    {
        // Until this runs, edits exist only in copyedCellsStatus.
        BlocksLevelSelector.instance.levels[itemIndex].setCellsStatus(copyedCellsStatus);
    }

    public void setCellCount()
    {
        // int.Parse throws FormatException if either field is not a whole number, and nothing
        // below runs.
        int cellCount = int.Parse(cellCountView.text);
        int colorCount = int.Parse(colorCountView.text);
        BlocksAreaUtils.CELL_COUNT = cellCount;
        List<List<int>> cellStatus = new List<List<int>>();
        // Builds a fresh square grid of the typed size with every cell STATUS_NO_CELL; the level
        // itself is only replaced on save.
        for(int i = 0;i<BlocksAreaUtils.CELL_COUNT;i++)
        {
            List<int> row = new List<int>();
            for(int j = 0;j<BlocksAreaUtils.CELL_COUNT;j++)
            {
                row.Add(BlocksLevelGenerator.STATUS_NO_CELL);
            }
            cellStatus.Add(row);
        }
        init(cellStatus, colorCount);

    }

    public void back()
    {
        BlocksLevelSelector.instance.showListPanel();
    }


    public void clear()
    {
        foreach (Transform child in grid.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        foreach (Transform child in pieceColors.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        // Resets the copy in place, then rebuilds the same cells and palette that init makes,
        // keeping the current size and maxCellStatus; the loops use CELL_COUNT, so it must still
        // match the copy's size.
        for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
        {
            for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++)
            {
                copyedCellsStatus[i][j] = BlocksLevelGenerator.STATUS_NO_CELL;
            }
        }

        for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
        {
            for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++)
            {
                GameObject cell = GameObject.Instantiate(cellPrefab);
                cell.transform.SetParent(grid.transform);
                cell.transform.localScale = Vector3.one;
                BlocksLevelModifyCellStatusItem script = cell.GetComponent<BlocksLevelModifyCellStatusItem>();
                script.setStatus(i * BlocksAreaUtils.CELL_COUNT + j, copyedCellsStatus[i][j]);
            }
        }

        for (int i = 0; i < maxCellStatus; i++)
        {
            GameObject colorItem = GameObject.Instantiate(colorPrefab);
            colorItem.transform.SetParent(pieceColors.transform);
            colorItem.transform.localScale = Vector3.one;
            colorItem.GetComponent<BlocksLevelModifyColorItem>().setInfo(i + 1, pieceColors.GetComponent<ToggleGroup>());
        }

        GameObject colorItemNo = GameObject.Instantiate(colorPrefab);
        colorItemNo.transform.SetParent(pieceColors.transform);
        colorItemNo.transform.localScale = Vector3.one;
        colorItemNo.GetComponent<BlocksLevelModifyColorItem>().setInfo(BlocksLevelGenerator.STATUS_NO_CELL, pieceColors.GetComponent<ToggleGroup>());
    }


    void clearColorItems()
    {
        
    }
}
