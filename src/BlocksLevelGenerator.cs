/*
 * Builds puzzle levels by carving a square grid into numbered pieces, then turns those grids into
 * per-piece data and outline point lists. generate(spliteCount, shapeIndex) stores its arguments
 * and calls generate() 50 times. Each run punches holes for a board shape in initCells, then
 * splitePiece repeatedly frees the largest piece, regrows part of it from its rim by random
 * depth-first selection, numbers the leftover free cells in fillCells, and folds the new numbers
 * back into one new piece until spliteCount pieces exist. The instance fields cellsStatus,
 * currentTakedIndex, oriShap and spliteCount carry state between these private steps, so the steps
 * must run in that order. The static methods work only on a grid passed in: generatePieceData
 * crops each piece to its bounding box, and the two getSelectColliderPos methods trace the borders
 * of taken cells into point lists. Row 0 is the bottom row and rows grow upward, as the direction
 * names and the top-first logging show.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BlocksLevelGenerator : MonoBehaviour
{
    /// <summary>
    /// Cell values: STATUS_NO_CELL (-1) is a hole that is not part of the board, STATUS_NOT_TAKED
    /// (0) is a free cell during generation, and 1 and above are piece numbers.
    /// </summary>
    public static int STATUS_NO_CELL = -1;
    public static int STATUS_NOT_TAKED = 0;
    public static int STATUS_TAKED_START = 1;
    /// <summary>
    /// Grid indexed [row][column], CELL_COUNT by CELL_COUNT. initCells rebuilds it for each level,
    /// and every splitting step rewrites it in place.
    /// </summary>
    private List<List<int>> cellsStatus;
    /// <summary>
    /// Target number of pieces. splitePiece keeps recursing while currentTakedIndex is below it.
    /// generate(spliteCount, shapeIndex) overwrites it.
    /// </summary>
    private int spliteCount = 4;

    /// <summary>
    /// Highest piece number handed out so far in the current level. fillCells raises it, and
    /// mergeCellsIfPiecesExceed lowers it back to one above its value before the fill.
    /// </summary>
    private int currentTakedIndex;
    /// <summary>
    /// Shape requested by the caller. The value -1 tells initCells to pick a shape at random for
    /// each level.
    /// </summary>
    int oriShap = 0;

    /// <summary>
    /// Markers used only in the outline copy made by getSelectColliderPos. Both are below
    /// STATUS_TAKED_START, so isCellOnEdge would treat marked cells as outside the board.
    /// </summary>
    private static int statusEdge = -1000;
    private static int statusSelected = -1001;

    /// <summary>
    /// Step codes for the random growth and the corner walk. LEFT lowers the column and RIGHT
    /// raises it; BOTTOM lowers the row and TOP raises it, because row 0 is the bottom row.
    /// </summary>
    private static int DIRECTION_LEFT = 1;
    private static int DIRECTION_BOTTOM = 2;
    private static int DIRECTION_RIGHT = 3;
    private static int DIRECTION_TOP = 4;

    void Start()
    {

    }
    /// <summary>
    /// Produces exactly 50 levels with the same split count and shape setting. Each level comes
    /// from a separate generate() run, so with shapeIndex -1 each level can get a different board
    /// shape.
    /// </summary>
    public List<BlocksLevelData> generate(int spliteCount,int shapeIndex)
    {
        oriShap = shapeIndex;



        this.spliteCount = spliteCount;
        List<BlocksLevelData> levels = new List<BlocksLevelData>();
        while (levels.Count<50)
        {
            levels.Add(generate());
        }
        return levels;
    }
    /// <summary>
    /// Builds one level from the current oriShap and spliteCount. The order matters: initCells must
    /// set up the grid, and currentTakedIndex must be reset to 1, before splitePiece runs, because
    /// splitePiece assumes the whole board starts as piece 1.
    /// </summary>
    public BlocksLevelData generate()
    {

        initCells();
        currentTakedIndex = STATUS_TAKED_START;
        splitePiece();

        // initCells allocates a fresh grid on every run, so the list given to this level is not
        // written to by later generate calls.
        BlocksLevelData data = new BlocksLevelData();
        data.setCellsStatus(cellsStatus);
        return data;
    }
    /// <summary>
    /// Fills every cell with piece 1, then turns the cells of the chosen shape into holes
    /// (STATUS_NO_CELL). Shape 0, and any value without a branch, leaves the full square. Shapes 4
    /// to 10 use fixed indices up to 8, so CELL_COUNT must be at least 9 or those assignments
    /// throw.
    /// </summary>
    private List<List<int>> initCells()
    {
        cellsStatus = new List<List<int>>();
        for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
        {
            List<int> rows = new List<int>();
            for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++)
            {
                rows.Add(STATUS_TAKED_START);
            }
            cellsStatus.Add(rows);
        }
        // Works on a local copy so that a random pick does not overwrite oriShap; with -1, each
        // level draws its own shape.
        int initShap = oriShap;
        if (initShap == -1)
        {
            // Integer Random.Range excludes its upper bound, so this yields 0 to 10, and 0 gives
            // the full square.
            initShap = UnityEngine.Random.Range(0, 11);
        }
        // Shape 1 removes the four corner cells only.
        if (initShap == 1)
        {
            cellsStatus[0][0] = STATUS_NO_CELL;
            cellsStatus[BlocksAreaUtils.CELL_COUNT - 1][0] = STATUS_NO_CELL;
            cellsStatus[BlocksAreaUtils.CELL_COUNT - 1][BlocksAreaUtils.CELL_COUNT - 1] = STATUS_NO_CELL;
            cellsStatus[0][BlocksAreaUtils.CELL_COUNT - 1] = STATUS_NO_CELL;
        }
        else if (initShap == 2)
        {
            // Shape 2 removes the whole outer ring plus cell [4][4].
            for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
            {
                cellsStatus[0][i] = STATUS_NO_CELL;
                cellsStatus[BlocksAreaUtils.CELL_COUNT - 1][i] = STATUS_NO_CELL;
                cellsStatus[i][0] = STATUS_NO_CELL;
                cellsStatus[i][BlocksAreaUtils.CELL_COUNT - 1] = STATUS_NO_CELL;
            }
            cellsStatus[4][4] = STATUS_NO_CELL;
        }
        else if (initShap == 3)// M
        {
            // Removes the first and last rows, then the end cells of the second and second-to-last
            // rows.
            for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++)
            {
                cellsStatus[0][j] = STATUS_NO_CELL;
                cellsStatus[BlocksAreaUtils.CELL_COUNT - 1][j] = STATUS_NO_CELL;
            }
            cellsStatus[1][0] = STATUS_NO_CELL;
            cellsStatus[1][BlocksAreaUtils.CELL_COUNT - 1] = STATUS_NO_CELL;

            cellsStatus[BlocksAreaUtils.CELL_COUNT - 2][0] = STATUS_NO_CELL;
            cellsStatus[BlocksAreaUtils.CELL_COUNT - 2][BlocksAreaUtils.CELL_COUNT - 1] = STATUS_NO_CELL;
        }
        else if (initShap == 4)
        {
            // Shape 4, row by row from the bottom, over columns 0 to 8: row 0 keeps only column 4,
            // row 1 keeps 3 to 5, row 2 keeps 2 to 6, row 3 keeps 1 to 7, row 4 stays whole, and
            // rows 5 to 8 keep columns 2 to 6.
            cellsStatus[0][0] = STATUS_NO_CELL;
            cellsStatus[0][1] = STATUS_NO_CELL;
            cellsStatus[0][2] = STATUS_NO_CELL;
            cellsStatus[0][3] = STATUS_NO_CELL;
            cellsStatus[0][5] = STATUS_NO_CELL;
            cellsStatus[0][6] = STATUS_NO_CELL;
            cellsStatus[0][7] = STATUS_NO_CELL;
            cellsStatus[0][8] = STATUS_NO_CELL;

            cellsStatus[1][0] = STATUS_NO_CELL;
            cellsStatus[1][1] = STATUS_NO_CELL;
            cellsStatus[1][2] = STATUS_NO_CELL;
            cellsStatus[1][6] = STATUS_NO_CELL;
            cellsStatus[1][7] = STATUS_NO_CELL;
            cellsStatus[1][8] = STATUS_NO_CELL;

            cellsStatus[2][0] = STATUS_NO_CELL;
            cellsStatus[2][1] = STATUS_NO_CELL;
            cellsStatus[2][7] = STATUS_NO_CELL;
            cellsStatus[2][8] = STATUS_NO_CELL;

            cellsStatus[3][0] = STATUS_NO_CELL;
            cellsStatus[3][8] = STATUS_NO_CELL;

            cellsStatus[5][0] = STATUS_NO_CELL;
            cellsStatus[5][1] = STATUS_NO_CELL;
            cellsStatus[5][7] = STATUS_NO_CELL;
            cellsStatus[5][8] = STATUS_NO_CELL;

            cellsStatus[6][0] = STATUS_NO_CELL;
            cellsStatus[6][1] = STATUS_NO_CELL;
            cellsStatus[6][7] = STATUS_NO_CELL;
            cellsStatus[6][8] = STATUS_NO_CELL;

            cellsStatus[7][0] = STATUS_NO_CELL;
            cellsStatus[7][1] = STATUS_NO_CELL;
            cellsStatus[7][7] = STATUS_NO_CELL;
            cellsStatus[7][8] = STATUS_NO_CELL;

            cellsStatus[8][0] = STATUS_NO_CELL;
            cellsStatus[8][1] = STATUS_NO_CELL;
            cellsStatus[8][7] = STATUS_NO_CELL;
            cellsStatus[8][8] = STATUS_NO_CELL;
        }
        else if (initShap == 5)
        {
            // Shape 5 removes the first and last rows, two cells at each end of rows 1 and 7, and
            // the cells [4][3], [4][5], [5][3] and [5][5].
            for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
            {
                cellsStatus[0][i] = STATUS_NO_CELL;
                cellsStatus[BlocksAreaUtils.CELL_COUNT - 1][i] = STATUS_NO_CELL;
            }
            cellsStatus[1][0] = STATUS_NO_CELL;
            cellsStatus[1][1] = STATUS_NO_CELL;
            cellsStatus[1][7] = STATUS_NO_CELL;
            cellsStatus[1][8] = STATUS_NO_CELL;

            cellsStatus[7][0] = STATUS_NO_CELL;
            cellsStatus[7][1] = STATUS_NO_CELL;
            cellsStatus[7][7] = STATUS_NO_CELL;
            cellsStatus[7][8] = STATUS_NO_CELL;

            cellsStatus[5][3] = STATUS_NO_CELL;
            cellsStatus[5][5] = STATUS_NO_CELL;
            cellsStatus[4][3] = STATUS_NO_CELL;
            cellsStatus[4][5] = STATUS_NO_CELL;
        }
        else if (initShap == 6)
        {
            // Shape 6 removes two cells at each end of rows 0 and 8 and one at each end of rows 1
            // and 7, giving stepped corners. Rows 3 and 5 also lose columns 2, 3, 5 and 6.
            cellsStatus[0][0] = STATUS_NO_CELL;
            cellsStatus[0][1] = STATUS_NO_CELL;
            cellsStatus[0][7] = STATUS_NO_CELL;
            cellsStatus[0][8] = STATUS_NO_CELL;

            cellsStatus[1][0] = STATUS_NO_CELL;
            cellsStatus[1][8] = STATUS_NO_CELL;

            cellsStatus[8][0] = STATUS_NO_CELL;
            cellsStatus[8][1] = STATUS_NO_CELL;
            cellsStatus[8][7] = STATUS_NO_CELL;
            cellsStatus[8][8] = STATUS_NO_CELL;
            cellsStatus[7][0] = STATUS_NO_CELL;
            cellsStatus[7][8] = STATUS_NO_CELL;

            cellsStatus[5][2] = STATUS_NO_CELL;
            cellsStatus[5][3] = STATUS_NO_CELL;
            cellsStatus[5][5] = STATUS_NO_CELL;
            cellsStatus[5][6] = STATUS_NO_CELL;

            cellsStatus[3][2] = STATUS_NO_CELL;
            cellsStatus[3][3] = STATUS_NO_CELL;
            cellsStatus[3][5] = STATUS_NO_CELL;
            cellsStatus[3][6] = STATUS_NO_CELL;
        }
        else if (initShap == 7)
        {
            // Shape 7 matches shape 5, except that row 1 loses three cells at each end instead of
            // two.
            for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
            {
                cellsStatus[0][i] = STATUS_NO_CELL;
                cellsStatus[BlocksAreaUtils.CELL_COUNT - 1][i] = STATUS_NO_CELL;
            }
            cellsStatus[1][0] = STATUS_NO_CELL;
            cellsStatus[1][1] = STATUS_NO_CELL;
            cellsStatus[1][2] = STATUS_NO_CELL;
            cellsStatus[1][6] = STATUS_NO_CELL;
            cellsStatus[1][7] = STATUS_NO_CELL;
            cellsStatus[1][8] = STATUS_NO_CELL;

            cellsStatus[7][0] = STATUS_NO_CELL;
            cellsStatus[7][1] = STATUS_NO_CELL;
            cellsStatus[7][7] = STATUS_NO_CELL;
            cellsStatus[7][8] = STATUS_NO_CELL;

            cellsStatus[5][3] = STATUS_NO_CELL;
            cellsStatus[5][5] = STATUS_NO_CELL;
            cellsStatus[4][3] = STATUS_NO_CELL;
            cellsStatus[4][5] = STATUS_NO_CELL;
        }
        else if (initShap == 8)
        {
            // Shape 8 removes the first and last columns, plus [0][1], [0][7], [8][1] and [8][7],
            // and a 3 by 3 block covering rows 3 to 5 and columns 3 to 5.
            for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++)
            {
                cellsStatus[j][0] = STATUS_NO_CELL;
                cellsStatus[j][BlocksAreaUtils.CELL_COUNT - 1] = STATUS_NO_CELL;
            }
            cellsStatus[0][1] = STATUS_NO_CELL;
            cellsStatus[0][7] = STATUS_NO_CELL;
            cellsStatus[8][1] = STATUS_NO_CELL;
            cellsStatus[8][7] = STATUS_NO_CELL;

            cellsStatus[5][3] = STATUS_NO_CELL;
            cellsStatus[5][4] = STATUS_NO_CELL;
            cellsStatus[5][5] = STATUS_NO_CELL;
            cellsStatus[4][3] = STATUS_NO_CELL;
            cellsStatus[4][4] = STATUS_NO_CELL;
            cellsStatus[4][5] = STATUS_NO_CELL;
            cellsStatus[3][3] = STATUS_NO_CELL;
            cellsStatus[3][4] = STATUS_NO_CELL;
            cellsStatus[3][5] = STATUS_NO_CELL;

        }
        else if (initShap == 9)
        {
            // Shape 9 removes the same ring and centre as shape 2, plus [1][4], [7][4], [4][1] and
            // [4][7].
            for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
            {
                cellsStatus[0][i] = STATUS_NO_CELL;
                cellsStatus[BlocksAreaUtils.CELL_COUNT - 1][i] = STATUS_NO_CELL;

                cellsStatus[i][0] = STATUS_NO_CELL;
                cellsStatus[i][BlocksAreaUtils.CELL_COUNT - 1] = STATUS_NO_CELL;

            }
            cellsStatus[4][4] = STATUS_NO_CELL;

            cellsStatus[1][4] = STATUS_NO_CELL;
            cellsStatus[7][4] = STATUS_NO_CELL;
            cellsStatus[4][1] = STATUS_NO_CELL;
            cellsStatus[4][7] = STATUS_NO_CELL;
        }
        else if (initShap == 10)
        {
            // Shape 10 removes the first and last columns, a 2 by 3 block at rows 0 to 1 and
            // columns 1 to 3, another at rows 7 to 8 and columns 5 to 7, and single cells at
            // [2][5] and [6][3].
            for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
            {
                cellsStatus[i][0] = STATUS_NO_CELL;
                cellsStatus[i][BlocksAreaUtils.CELL_COUNT - 1] = STATUS_NO_CELL;
            }
            cellsStatus[0][1] = STATUS_NO_CELL;
            cellsStatus[0][2] = STATUS_NO_CELL;
            cellsStatus[0][3] = STATUS_NO_CELL;
            cellsStatus[1][1] = STATUS_NO_CELL;
            cellsStatus[1][2] = STATUS_NO_CELL;
            cellsStatus[1][3] = STATUS_NO_CELL;

            cellsStatus[8][5] = STATUS_NO_CELL;
            cellsStatus[8][6] = STATUS_NO_CELL;
            cellsStatus[8][7] = STATUS_NO_CELL;
            cellsStatus[7][5] = STATUS_NO_CELL;
            cellsStatus[7][6] = STATUS_NO_CELL;
            cellsStatus[7][7] = STATUS_NO_CELL;

            cellsStatus[2][5] = STATUS_NO_CELL;
            cellsStatus[6][3] = STATUS_NO_CELL;


        }



        // The grid is also held in the cellsStatus field; generate ignores this return value and
        // reads the field instead.
        return cellsStatus;
    }
    /// <summary>
    /// Runs one split round and repeats by recursion until spliteCount pieces exist. The biggest
    /// piece is freed to 0, and a connected run of roughly 30% to 70% of the freed cells is regrown
    /// from a rim cell under the old number. fillCells turns the rest into new pieces, and the
    /// merge step leaves exactly one new piece if any were made. The first round always runs; the
    /// count check only decides whether more rounds follow, and a round that adds no piece leaves
    /// the count unchanged and simply recurses.
    /// </summary>
    private void splitePiece()
    {
        LogUtil.Log("==================normalStart to splite");
        logCurrentCellsStatus();
        // Ties keep the lowest piece number, because getBiggestPieceIndex only replaces its pick
        // on a strictly larger count.
        int biggestPieceIndex = getBiggestPieceIndex();
        // The piece must be freed first: selectOneCellOnEdge, getCanSelectedCellsCount and
        // selectCell all look only at cells equal to STATUS_NOT_TAKED.
        replaceCellNumber(biggestPieceIndex, STATUS_NOT_TAKED);
        LogUtil.Log("==================replace " + biggestPieceIndex + " to 0");
        logCurrentCellsStatus();
        // The start is a free cell on the grid border or next to another piece or a hole, so
        // growth begins at the rim of the freed area rather than inside it.
        Vector2 startPos = selectOneCellOnEdge(cellsStatus);
        int canSelectedCount = getCanSelectedCellsCount();
        // With fewer than two free cells no regrowth happens, and fillCells renumbers the freed
        // cells as a new piece.
        if (canSelectedCount >= 2)
        {
            // Integer Random.Range excludes the maximum. With 33 free cells the bounds are Max(2,
            // 9) = 9 and 23, giving a target of 9 to 22 cells. selectCell may stop short of this
            // target when its random branches run out of free neighbours.
            int toSelectCount = UnityEngine.Random.Range(Mathf.Max(2, (int)(canSelectedCount * 0.3f)), (int)(canSelectedCount * 0.7f));
            LogUtil.Log("==================to split, toSelectCount:" + toSelectCount);
            // The regrown cells keep the freed piece's number, so the old piece shrinks instead of
            // disappearing.
            selectCell((int)startPos.x, (int)startPos.y, toSelectCount, biggestPieceIndex);
        }
        logCurrentCellsStatus();
        // Saved so the merge step knows which numbers fillCells created: every number above this
        // value.
        int oriPieceIndex = currentTakedIndex;
        // Every free cell left after regrowth gets a piece number here, possibly spread across
        // several new numbers.
        fillCells();
        LogUtil.Log("==================after fillCells ");
        logCurrentCellsStatus();
        mergeCellsIfPiecesExceed(oriPieceIndex, currentTakedIndex);
        LogUtil.Log("==================after merge ");
        logCurrentCellsStatus();
        // Stops once currentTakedIndex reaches spliteCount. A spliteCount at or below the current
        // count ends the recursion after this round.
        if (currentTakedIndex < spliteCount)
        {
            LogUtil.Log("==================currentTakedIndex " + currentTakedIndex + " spliteCount" + spliteCount);
            splitePiece();
        }

        LogUtil.Log("==================result ");
        logCurrentCellsStatus();
    }
    /// <summary>
    /// Renames every cell holding oriCellNumber. It is used both to free a piece (new value 0) and
    /// to merge or renumber pieces.
    /// </summary>
    private void replaceCellNumber(int oriCellNumber, int newCellsNumber)
    {
        for (int i = 0; i < cellsStatus.Count; i++)
        {
            List<int> rows = cellsStatus[i];
            for (int j = 0; j < rows.Count; j++)
            {
                if (cellsStatus[i][j] == oriCellNumber)
                {
                    cellsStatus[i][j] = newCellsNumber;
                }
            }
        }
    }
    /// <summary>
    /// Grows a random depth-first region from [rowIndex][columnIndex], writing fillNumber into up
    /// to toSelectCount free cells and returning the unused budget. At each cell, a random
    /// non-empty subset of its free neighbours is visited in random order. Growth can therefore end
    /// with budget left even though reachable free cells remain; fillCells relies on this by
    /// looping until no free cell is left.
    /// </summary>
    private int selectCell(int rowIndex, int columnIndex, int toSelectCount, int fillNumber)
    {
        // This bounds and free-status check is the recursion's only guard. Stepping off the grid,
        // onto a hole or onto a claimed cell ends that branch and returns the budget unchanged, so
        // callers can pass neighbours without checking them.
        if (rowIndex >= 0 && rowIndex < BlocksAreaUtils.CELL_COUNT && columnIndex >= 0 && columnIndex < BlocksAreaUtils.CELL_COUNT && cellsStatus[rowIndex][columnIndex] == STATUS_NOT_TAKED)
        {
            cellsStatus[rowIndex][columnIndex] = fillNumber;
            toSelectCount -= 1;

            // Directions are collected before recursing, so a neighbour claimed by an earlier
            // branch is simply rejected by the check at the top of its own call.
            List<int> toSelectDirection = getCanMoveDirection(rowIndex, columnIndex);

            if (toSelectDirection.Count > 0)
            {
                // Picks how many directions to follow, from 1 up to all of them (the upper bound
                // is exclusive), then draws that many without repeats.
                int num = UnityEngine.Random.Range(1, toSelectDirection.Count + 1);
                List<int> selectedDirection = new List<int>();
                while (num > 0)
                {
                    int index = UnityEngine.Random.Range(0, toSelectDirection.Count);
                    int direction = toSelectDirection[index];
                    selectedDirection.Add(direction);
                    toSelectDirection.RemoveAt(index);
                    num--;
                }
                for (int i = 0; i < selectedDirection.Count; i++)
                {
                    int direction = selectedDirection[i];
                    // Once the budget reaches zero the remaining directions are skipped, and each
                    // branch's leftover budget flows into the next branch through the return
                    // value. For example, with a budget of 3 and two chosen directions, this cell
                    // uses 1, the first branch may use 2 and return 0, and the second branch is
                    // then skipped.
                    if (toSelectCount > 0)
                    {
                        if (direction == DIRECTION_LEFT)
                        {
                            toSelectCount = selectCell(rowIndex, columnIndex - 1, toSelectCount, fillNumber);
                        }
                        else if (direction == DIRECTION_BOTTOM)
                        {
                            toSelectCount = selectCell(rowIndex - 1, columnIndex, toSelectCount, fillNumber);
                        }
                        else if (direction == DIRECTION_RIGHT)
                        {
                            toSelectCount = selectCell(rowIndex, columnIndex + 1, toSelectCount, fillNumber);
                        }
                        else if (direction == DIRECTION_TOP)
                        {
                            toSelectCount = selectCell(rowIndex + 1, columnIndex, toSelectCount, fillNumber);
                        }
                    }
                    else
                    {
                        break;
                    }
                }

            }
        }
        return toSelectCount;
    }

    /// <summary>
    /// Gives each leftover free area a new piece number. It finds the first free cell in row-major
    /// order, grows from it with a budget equal to all remaining free cells, and recurses until
    /// getOneEmptyCell returns (-1, -1). Because selectCell follows random subsets of directions,
    /// one connected free area can end up split across several numbers, which
    /// mergeCellsIfPiecesExceed then folds together.
    /// </summary>
    private void fillCells()
    {
        Vector2 emptyPos = getOneEmptyCell(cellsStatus);
        if (emptyPos.x != -1)
        {
            // The counter is raised before growing, so each area gets a number one above the last.
            currentTakedIndex += 1;
            int toSelectCount = getCanSelectedCellsCount();
            selectCell((int)emptyPos.x, (int)emptyPos.y, toSelectCount, currentTakedIndex);
            fillCells();
        }
    }
    /// <summary>
    /// Reduces the pieces numbered oriPieceIndex+1 to newPieceEndIndex down to one. Nothing happens
    /// when there are zero or one of them. Otherwise the largest is kept, every other one is
    /// renamed to a random neighbouring piece number, and the kept one is renamed to
    /// oriPieceIndex+1, which becomes currentTakedIndex. Example: with oriPieceIndex 2 and new
    /// pieces 3, 4 and 5 holding 4, 10 and 2 cells, piece 4 is kept; 3 and 5 join neighbours, 4
    /// becomes 3, and the counter drops to 3.
    /// </summary>
    private void mergeCellsIfPiecesExceed(int oriPieceIndex, int newPieceEndIndex)
    {
        if (oriPieceIndex == currentTakedIndex || oriPieceIndex == newPieceEndIndex - 1)
        {
            return;
        }
        int startIndex = oriPieceIndex + 1;
        int noMergeIndex = startIndex;
        // The strict > keeps the lowest number among equally large new pieces.
        int maxCount = 0;
        for (int i = startIndex; i <= newPieceEndIndex; i++)
        {
            int cellCount = getPieceCellsCount(i);
            LogUtil.Log("==================index: " + i + "cellCount" + cellCount);
            if (cellCount > maxCount)
            {
                noMergeIndex = i;
                maxCount = cellCount;
            }
        }
        for (int i = startIndex; i <= newPieceEndIndex; i++)
        {
            if (i != noMergeIndex)
            {
                // Neighbours are read from the grid as it stands now, so a piece merged earlier in
                // this loop no longer appears. If the neighbour chosen is another new piece that
                // is merged later, these cells move on with it.
                List<int> nearbyNumbers = getNearbyNumbers(i);
                // Random.Range(int, int) excludes the upper bound, so every neighbour in the list
                // is a possible pick.
                int selectIndex = nearbyNumbers[UnityEngine.Random.Range(0, nearbyNumbers.Count)];
                replaceCellNumber(i, selectIndex);
            }
        }
        LogUtil.Log("==================noMergeCellIndex: " + noMergeIndex);
        // This rename is done last, so any piece merged into the kept piece during the loop is
        // renamed together with it.
        replaceCellNumber(noMergeIndex, startIndex);
        currentTakedIndex = startIndex;
    }
    /// <summary>
    /// Ranks piece numbers 1 to currentTakedIndex by cell count. A number with no cells counts as 0
    /// and is never chosen unless every piece is empty, in which case 1 is returned.
    /// </summary>
    private int getBiggestPieceIndex()
    {
        int maxPieceIndex = STATUS_TAKED_START;
        int maxPieceCount = 0;
        for (int i = STATUS_TAKED_START; i <= currentTakedIndex; i++)
        {
            int pieceCount = getPieceCellsCount(i);
            if (pieceCount > maxPieceCount)
            {
                maxPieceCount = pieceCount;
                maxPieceIndex = i;
            }
        }
        return maxPieceIndex;
    }
    private int getPieceCellsCount(int pieceIndex)
    {

        int count = 0;
        for (int i = 0; i < cellsStatus.Count; i++)
        {
            List<int> rows = cellsStatus[i];
            for (int j = 0; j < rows.Count; j++)
            {
                if (cellsStatus[i][j] == pieceIndex)
                {
                    count++;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Lists the orthogonal neighbours that are free (0), using the same direction codes that
    /// selectCell decodes. Holes, pieces and off-grid positions are left out.
    /// </summary>
    private List<int> getCanMoveDirection(int rowIndex, int columnIndex)
    {
        List<int> directions = new List<int>();
        if (rowIndex > 0 && cellsStatus[rowIndex - 1][columnIndex] == STATUS_NOT_TAKED)
        {
            directions.Add(DIRECTION_BOTTOM);
        }
        if (rowIndex < BlocksAreaUtils.CELL_COUNT - 1 && cellsStatus[rowIndex + 1][columnIndex] == STATUS_NOT_TAKED)
        {
            directions.Add(DIRECTION_TOP);
        }
        if (columnIndex > 0 && cellsStatus[rowIndex][columnIndex - 1] == STATUS_NOT_TAKED)
        {
            directions.Add(DIRECTION_LEFT);
        }
        if (columnIndex < BlocksAreaUtils.CELL_COUNT - 1 && cellsStatus[rowIndex][columnIndex + 1] == STATUS_NOT_TAKED)
        {
            directions.Add(DIRECTION_RIGHT);
        }
        return directions;
    }
    /// <summary>
    /// Counts free cells. Inside splitePiece this first equals the size of the freed piece, because
    /// every other cell is then a hole or a piece.
    /// </summary>
    private int getCanSelectedCellsCount()
    {
        int count = 0;
        for (int i = 0; i < cellsStatus.Count; i++)
        {
            List<int> rows = cellsStatus[i];
            for (int j = 0; j < rows.Count; j++)
            {
                if (cellsStatus[i][j] == STATUS_NOT_TAKED)
                {
                    count++;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Collects every free cell that lies on the grid border or has a non-free orthogonal
    /// neighbour, then returns one of them at random as (row, column) in a Vector2. The else-if
    /// chain only stops a cell being added twice; a cell qualifies if any one of the eight tests
    /// holds.
    /// </summary>
    private Vector2 selectOneCellOnEdge(List<List<int>> cellsStatus)
    {
        List<Vector2> emptyPositions = new List<Vector2>();
        for (int i = 0; i < cellsStatus.Count; i++)
        {
            List<int> rows = cellsStatus[i];
            for (int j = 0; j < rows.Count; j++)
            {
                if (cellsStatus[i][j] == STATUS_NOT_TAKED)
                {
                    if (i == 0 && cellsStatus[i][j] == STATUS_NOT_TAKED)
                    {
                        emptyPositions.Add(new Vector2(i, j));
                    }
                    else if (i > 0 && cellsStatus[i - 1][j] != STATUS_NOT_TAKED)
                    {
                        emptyPositions.Add(new Vector2(i, j));
                    }
                    else if (i == cellsStatus.Count - 1 && cellsStatus[i][j] == STATUS_NOT_TAKED)
                    {
                        emptyPositions.Add(new Vector2(i, j));
                    }
                    else if (i < cellsStatus.Count - 1 && cellsStatus[i + 1][j] != STATUS_NOT_TAKED)
                    {
                        emptyPositions.Add(new Vector2(i, j));
                    }
                    else if (j == 0 && cellsStatus[i][j] == STATUS_NOT_TAKED)
                    {
                        emptyPositions.Add(new Vector2(i, j));
                    }
                    else if (j > 0 && cellsStatus[i][j - 1] != STATUS_NOT_TAKED)
                    {
                        emptyPositions.Add(new Vector2(i, j));
                    }
                    else if (j == rows.Count - 1 && cellsStatus[i][j] == STATUS_NOT_TAKED)
                    {
                        emptyPositions.Add(new Vector2(i, j));
                    }
                    else if (j < rows.Count - 1 && cellsStatus[i][j + 1] != STATUS_NOT_TAKED)
                    {
                        emptyPositions.Add(new Vector2(i, j));
                    }
                }
            }
        }
        int index = UnityEngine.Random.Range(0, emptyPositions.Count);
        return emptyPositions[index];
    }
    /// <summary>
    /// Returns the first free cell in row-major order (lowest row, then lowest column) as (row,
    /// column). It returns (-1, -1) when no free cell is left, which is fillCells' stop signal.
    /// </summary>
    private Vector2 getOneEmptyCell(List<List<int>> cellsStatus)
    {
        for (int i = 0; i < cellsStatus.Count; i++)
        {
            List<int> rows = cellsStatus[i];
            for (int j = 0; j < rows.Count; j++)
            {
                if (cellsStatus[i][j] == STATUS_NOT_TAKED)
                {
                    return new Vector2(i, j);
                }
            }
        }
        return new Vector2(-1, -1);
    }
    /// <summary>
    /// Collects the distinct values found orthogonally next to any cell of pieceIndex. Holes, free
    /// cells and the piece's own number are removed after the scan, so only other piece numbers
    /// remain, in whatever order the HashSet enumerates them.
    /// </summary>
    private List<int> getNearbyNumbers(int pieceIndex)
    {
        List<int> nearbyNumbers = new List<int>();
        HashSet<int> hash = new HashSet<int>();
        for (int i = 0; i < cellsStatus.Count; i++)
        {
            List<int> rows = cellsStatus[i];
            for (int j = 0; j < rows.Count; j++)
            {
                if (cellsStatus[i][j] == pieceIndex)
                {
                    if (i > 0)
                    {
                        hash.Add(cellsStatus[i - 1][j]);
                    }
                    if (i < BlocksAreaUtils.CELL_COUNT - 1)
                    {
                        hash.Add(cellsStatus[i + 1][j]);
                    }
                    if (j > 0)
                    {
                        hash.Add(cellsStatus[i][j - 1]);
                    }
                    if (j < BlocksAreaUtils.CELL_COUNT - 1)
                    {
                        hash.Add(cellsStatus[i][j + 1]);
                    }
                }
            }
        }
        hash.Remove(STATUS_NO_CELL);
        hash.Remove(STATUS_NOT_TAKED);
        hash.Remove(pieceIndex);
        foreach (var item in hash)
        {
            nearbyNumbers.Add(item);
        }
        return nearbyNumbers;
    }
    /// <summary>
    /// Subtracts one from every cell whose value is at least startIndex. With startIndex above 0,
    /// holes and free cells are left untouched.
    /// </summary>
    private void decreaseOneForCells(int startIndex)
    {

        for (int i = 0; i < cellsStatus.Count; i++)
        {
            List<int> rows = cellsStatus[i];
            for (int j = 0; j < rows.Count; j++)
            {
                if (cellsStatus[i][j] >= startIndex)
                {
                    cellsStatus[i][j] = cellsStatus[i][j] - 1;
                }
            }
        }
    }

    /// <summary>
    /// Prints the grid highest row first, so the log shows row 0 at the bottom, matching the
    /// direction names.
    /// </summary>
    private void logCurrentCellsStatus()
    {
        string oneLine = string.Empty;

        for (int i = cellsStatus.Count - 1; i >= 0; i--)
        {
            List<int> rows = cellsStatus[i];
            string rowLine = string.Empty;
            for (int j = 0; j < rows.Count; j++)
            {
                rowLine = rowLine + " " + cellsStatus[i][j];
            }
            oneLine = oneLine + "\n" + rowLine;
        }

        LogUtil.Log(oneLine);
    }

    /// <summary>
    /// Tells whether a piece cell (value 1 or more) touches the outside. It does if it lies on the
    /// grid border, or if any of its eight neighbours, diagonals included, is a hole, a free cell
    /// or a negative marker. Cells below 1 always give false. Example: a taken cell whose only
    /// non-taken neighbour is the diagonal one at [row-1][column-1] still counts as an edge cell.
    /// </summary>
    public static bool isCellOnEdge(List<List<int>> cellsStatus, int rowIndex, int columnIndex)
    {
        if (cellsStatus[rowIndex][columnIndex] < STATUS_TAKED_START)
        {
            return false;
        }
        if (rowIndex == 0 && cellsStatus[rowIndex][columnIndex] >= STATUS_TAKED_START)
        {
            return true;
        }

        if (rowIndex > 0 && cellsStatus[rowIndex - 1][columnIndex] < STATUS_TAKED_START)
        {
            return true;
        }
        if (rowIndex == cellsStatus.Count - 1 && cellsStatus[rowIndex][columnIndex] >= STATUS_TAKED_START)
        {
            return true;
        }

        if (rowIndex < cellsStatus.Count - 1 && cellsStatus[rowIndex + 1][columnIndex] < STATUS_TAKED_START)
        {
            return true;
        }
        if (columnIndex == 0 && cellsStatus[rowIndex][columnIndex] >= STATUS_TAKED_START)
        {
            return true;
        }
        if (columnIndex > 0 && cellsStatus[rowIndex][columnIndex - 1] < STATUS_TAKED_START)
        {
            return true;
        }
        if (columnIndex == cellsStatus[0].Count - 1 && cellsStatus[rowIndex][columnIndex] >= STATUS_TAKED_START)
        {
            return true;
        }
        if (columnIndex < cellsStatus[0].Count - 1 && cellsStatus[rowIndex][columnIndex + 1] < STATUS_TAKED_START)
        {
            return true;
        }
        //在墙上的情况
        if (rowIndex > 0 && columnIndex > 0 && cellsStatus[rowIndex - 1][columnIndex - 1] < STATUS_TAKED_START)
        {
            return true;
        }
        if (rowIndex > 0 && columnIndex < cellsStatus[0].Count - 1 && cellsStatus[rowIndex - 1][columnIndex + 1] < STATUS_TAKED_START)
        {
            return true;
        }
        if (rowIndex < cellsStatus.Count - 1 && columnIndex < cellsStatus[0].Count - 1 && cellsStatus[rowIndex + 1][columnIndex + 1] < STATUS_TAKED_START)
        {
            return true;
        }
        if (rowIndex < cellsStatus.Count - 1 && columnIndex > 0 && cellsStatus[rowIndex + 1][columnIndex - 1] < STATUS_TAKED_START)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Splits a finished level into one BlocksPieceData per piece number. The first pass copies
    /// each piece's cells into its own CELL_COUNT grid of holes, at the same positions. The second
    /// pass crops that grid to the piece's bounding box and records the box's lower-left corner
    /// with setCorrectRowColumn. Example: a piece covering rows 2 to 3 and columns 5 to 7 gets
    /// corner (2, 5) and a 2 by 3 grid.
    /// </summary>
    public static List<BlocksPieceData> generatePieceData(BlocksLevelData levelData)
    {
        List<List<int>> levelCells = levelData.getCellsStatus();
        Dictionary<int, BlocksPieceData> map = new Dictionary<int, BlocksPieceData>();
        for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
        {
            for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++)
            {
                // Holes and free cells (below 1) belong to no piece.
                if (levelCells[i][j] >= STATUS_TAKED_START)
                {
                    BlocksPieceData data = null;
                    if (map.ContainsKey(levelCells[i][j]))
                    {
                        data = map[levelCells[i][j]];
                    }
                    else
                    {
                        data = new BlocksPieceData();
                        data.setCellsStatus(getInitCells());
                        data.setPieceIndex(levelCells[i][j]);
                        data.setRowCount(BlocksAreaUtils.CELL_COUNT);
                        data.setColumnCount(BlocksAreaUtils.CELL_COUNT);
                        map[levelCells[i][j]] = data;
                    }
                    // The write goes into the list returned by getCellsStatus, and the cropping
                    // below edits that same returned list in place.
                    data.getCellsStatus()[i][j] = levelCells[i][j];
                }
            }
        }
        foreach (var item in map)
        {
            BlocksPieceData pieceData = item.Value;
            // The bounds start inverted, so the first non-hole cell sets all four of them.
            int minRow = BlocksAreaUtils.CELL_COUNT;
            int minColumn = BlocksAreaUtils.CELL_COUNT;
            int maxRow = 0;
            int maxColumn = 0;
            List<List<int>> cellsStatus = pieceData.getCellsStatus();
            for (int i = 0; i < cellsStatus.Count; i++)
            {
                for (int j = 0; j < cellsStatus[i].Count; j++)
                {
                    if (cellsStatus[i][j] != STATUS_NO_CELL)
                    {
                        if (i < minRow)
                        {
                            minRow = i;
                        }
                        if (i > maxRow)
                        {
                            maxRow = i;
                        }
                        if (j < minColumn)
                        {
                            minColumn = j;
                        }
                        if (j > maxColumn)
                        {
                            maxColumn = j;
                        }
                    }
                }
            }
            pieceData.setCorrectRowColumn(minRow, minColumn);
            // Trailing rows and columns are cut before leading ones, so maxRow and maxColumn still
            // index correctly; cutting the leading part first would shift them.
            for (int k = cellsStatus.Count - 1; k > maxRow; k--)
            {
                cellsStatus.RemoveAt(k);
            }
            for (int k = 0; k < cellsStatus.Count; k++)
            {
                for (int j = cellsStatus[k].Count - 1; j > maxColumn; j--)
                {
                    cellsStatus[k].RemoveAt(j);
                }
            }
            // Removing index 0 minRow times drops rows 0 to minRow-1; the column loop below does
            // the same within each row.
            for (int k = 0; k < minRow; k++)
            {
                cellsStatus.RemoveAt(0);
            }
            for (int k = 0; k < cellsStatus.Count; k++)
            {
                for (int j = 0; j < minColumn; j++)
                {
                    cellsStatus[k].RemoveAt(0);
                }
            }
            pieceData.setRowCount(maxRow - minRow + 1);
            pieceData.setColumnCount(maxColumn - minColumn + 1);
        }


        List<BlocksPieceData> pieces = new List<BlocksPieceData>();
        foreach (var item in map)
        {
            BlocksPieceData pieceData = item.Value;
            logPieceData(pieceData);
            pieces.Add(pieceData);
        }
        // Dictionary order is not relied on, because the pieces are sorted by piece number before
        // returning.
        pieces.Sort((BlocksPieceData x, BlocksPieceData y) => { return x.getPieceIndex().CompareTo(y.getPieceIndex()); });
        return pieces;
    }
    /// <summary>
    /// Returns a CELL_COUNT square filled with STATUS_NO_CELL, used as the blank grid for one
    /// piece.
    /// </summary>
    private static List<List<int>> getInitCells()
    {
        List<List<int>> cellsStatus = new List<List<int>>();
        for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++)
        {
            List<int> rows = new List<int>();
            for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++)
            {
                rows.Add(STATUS_NO_CELL);
            }
            cellsStatus.Add(rows);
        }
        return cellsStatus;
    }
    /// <summary>
    /// Builds a text grid of the piece, top row first, in the same layout as logCurrentCellsStatus.
    /// </summary>
    private static void logPieceData(BlocksPieceData pieceData)
    {
        List<List<int>> cellsStatus = pieceData.getCellsStatus();
        string oneLine = string.Empty;

        for (int i = cellsStatus.Count - 1; i >= 0; i--)
        {
            List<int> rows = cellsStatus[i];
            string rowLine = string.Empty;
            for (int j = 0; j < rows.Count; j++)
            {
                rowLine = rowLine + " " + cellsStatus[i][j];
            }
            oneLine = oneLine + "\n" + rowLine;
        }
    }
    /// <summary>
    /// 获取玩家选中的边界，并自动补充完整，变成一个闭环的cell
    /// </summary>
    /// <returns></returns>
    public static List<Vector3> getSelectColliderPos(List<List<int>> cellStatus)
    {
        //正常选中的列表
        List<List<int>> cellStatusCopy = new List<List<int>>();
        // Works on a copy of int values, so the caller's grid never receives the marker values.
        // Every piece cell for which isCellOnEdge holds is marked statusEdge. findEdgeCollider
        // then walks from the first such cell in row-major order and collects two points per step.
        for (int i = 0; i < cellStatus.Count; i++)
        {
            List<int> rows = cellStatus[i];
            List<int> rows1 = new List<int>();
            for (int j = 0; j < rows.Count; j++)
            {
                rows1.Add(cellStatus[i][j]);
            }
            cellStatusCopy.Add(rows1);
        }
        LogUtil.Log("==========寻找边缘前");
        logCellStatus(cellStatusCopy);
        //补充选中的列表，找到边界
        List<int> edges = new List<int>();
        // Sentinel meaning no edge cell has been found yet; only the first hit replaces it.
        Vector2 startEdgeIndex = new Vector2(-1000, -1000);
        for (int i = 0; i < cellStatusCopy.Count; i++)
        {
            List<int> rows = cellStatusCopy[i];
            for (int j = 0; j < rows.Count; j++)
            {
                // All edge cells are gathered before any cell is marked. isCellOnEdge treats every
                // value below 1, statusEdge included, as outside, so marking during the scan would
                // make the following cells look like edges too.
                if (isCellOnEdge(cellStatusCopy, i, j))
                {
                    // Packs (row, column) into one int as row * CELL_COUNT + column. With a width
                    // of 9, cell (2, 5) becomes 23.
                    edges.Add(i * BlocksAreaUtils.CELL_COUNT + j);
                    if (startEdgeIndex.x == -1000 && startEdgeIndex.y == -1000)
                    {
                        startEdgeIndex = new Vector2(i, j);
                    }
                }

            }
        }
        for (int i = 0; i < edges.Count; i++)
        {
            // Unpacks the same encoding: with a width of 9, 23 / 9 = 2 and 23 % 9 = 5 give back
            // (2, 5).
            int rowIndex = edges[i] / BlocksAreaUtils.CELL_COUNT;
            int columnIndex = edges[i] % BlocksAreaUtils.CELL_COUNT;
            // findEdgeCollider follows statusEdge; piece cells that are not edges keep their
            // numbers and are never entered.
            cellStatusCopy[rowIndex][columnIndex] = statusEdge;
        }
        LogUtil.Log("==========寻找边缘后");
        logCellStatus(cellStatusCopy);

        //从一个边界走到下一个边界，走一遍存储 走到的坐标
        List<Vector3> edgeColliderPositions = new List<Vector3>();

        findEdgeCollider((int)startEdgeIndex.x, (int)startEdgeIndex.y, cellStatusCopy, edgeColliderPositions);
        return edgeColliderPositions;
    }
    /// <summary>
    /// Walks from a cell to an orthogonally adjacent cell still marked statusEdge, trying right,
    /// up, left, then down, and marks each cell it enters statusSelected so it is not entered
    /// again. Each step appends one side of the entered cell as two points, scaled by
    /// getGameAreaCellScale and then by 100. The walk never branches: it stops at the first cell
    /// with no unvisited edge neighbour, and edge cells off that single path get no points.
    /// </summary>
    private static void findEdgeCollider(int rowIndex, int columnIndex, List<List<int>> cellStatusCopy, List<Vector3> edgeColliderPositions)
    {
        int i = rowIndex;
        int j = columnIndex;
        if (j < cellStatusCopy[0].Count - 1 && cellStatusCopy[i][j + 1] == statusEdge)
        {
            //向右
            i = i;
            // Stepping right adds the bottom side of the new cell, from its lower-left corner to
            // its lower-right corner.
            j = j + 1;
            cellStatusCopy[i][j] = statusSelected;
            // Vector2(j, i) puts the column on x and the row on y, so points grow rightward and
            // upward with the grid.
            Vector2 startPixel = new Vector2(j, i) * BlocksAreaUtils.instance.getGameAreaCellScale();
            Vector2 endPixel = new Vector2(j + 1, i) * BlocksAreaUtils.instance.getGameAreaCellScale();
            // Each Vector2 becomes a Vector3 with z = 0 when added to this list.
            edgeColliderPositions.Add(startPixel * 100f);
            edgeColliderPositions.Add(endPixel * 100f);

            findEdgeCollider(i, j, cellStatusCopy, edgeColliderPositions);
        }
        else if (i < cellStatusCopy.Count - 1 && cellStatusCopy[i + 1][j] == statusEdge)
        {
            //向上
            i = i + 1;
            j = j;
            // Stepping up adds the right side of the new cell, bottom to top.
            cellStatusCopy[i][j] = statusSelected;
            Vector2 startPixel = new Vector2(j + 1, i) * BlocksAreaUtils.instance.getGameAreaCellScale();
            Vector2 endPixel = new Vector2(j + 1, i + 1) * BlocksAreaUtils.instance.getGameAreaCellScale();
            edgeColliderPositions.Add(startPixel * 100f);
            edgeColliderPositions.Add(endPixel * 100f);
            findEdgeCollider(i, j, cellStatusCopy, edgeColliderPositions);
        }
        else if (j > 0 && cellStatusCopy[i][j - 1] == statusEdge)
        {
            //向左
            i = i;
            // Stepping left adds the top side of the new cell, right to left.
            j = j - 1;
            cellStatusCopy[i][j] = statusSelected;
            Vector2 startPixel = new Vector2(j + 1, i + 1) * BlocksAreaUtils.instance.getGameAreaCellScale();
            Vector2 endPixel = new Vector2(j, i + 1) * BlocksAreaUtils.instance.getGameAreaCellScale();
            edgeColliderPositions.Add(startPixel * 100f);
            edgeColliderPositions.Add(endPixel * 100f);
            findEdgeCollider(i, j, cellStatusCopy, edgeColliderPositions);
        }
        else if (i > 0 && cellStatusCopy[i - 1][j] == statusEdge)
        {
            //向下
            i = i - 1;
            // Stepping down adds the left side of the new cell, top to bottom.
            j = j;
            cellStatusCopy[i][j] = statusSelected;
            Vector2 startPixel = new Vector2(j, i + 1) * BlocksAreaUtils.instance.getGameAreaCellScale();
            Vector2 endPixel = new Vector2(j, i) * BlocksAreaUtils.instance.getGameAreaCellScale();
            edgeColliderPositions.Add(startPixel * 100f);
            edgeColliderPositions.Add(endPixel * 100f);
            findEdgeCollider(i, j, cellStatusCopy, edgeColliderPositions);
        }
    }


    /// <summary>
    /// 获取玩家选中的边界，并自动补充完整，变成一个闭环的cell
    /// </summary>
    /// <returns></returns>
    public static List<List<Vector3>> getSelectColliderPos1(List<List<int>> cellStatus)
    {
        //正常选中的列表
        List<List<int>> cellStatusCopy = new List<List<int>>();
        // Traces the borders between taken cells (1 or more) and everything else as closed loops
        // of grid corners. Corners lie on a (CELL_COUNT + 1) square lattice; corner (r, c) is the
        // lower-left corner of cell (r, c) and is packed as r * (CELL_COUNT + 1) + c. The first
        // pass collects every corner that ends a border segment. Each loop is then traced by go
        // from the earliest corner left in the pool, converted to positions, and its corners
        // removed, giving one list per loop.
        for (int i = 0; i < cellStatus.Count; i++)
        {
            List<int> rows = cellStatus[i];
            List<int> rows1 = new List<int>();
            for (int j = 0; j < rows.Count; j++)
            {
                rows1.Add(cellStatus[i][j]);
            }
            cellStatusCopy.Add(rows1);
        }
        //补充选中的列表，找到边界
        List<int> edges = new List<int>();
        // The loops run to CELL_COUNT inclusive, because each side of the lattice has one more
        // corner than it has cells.
        for (int i = 0; i < BlocksAreaUtils.CELL_COUNT + 1; i++)
        {
            for (int j = 0; j < BlocksAreaUtils.CELL_COUNT + 1; j++)
            {
                // Requires a grid of CELL_COUNT rows: the stride here is cellStatusCopy.Count + 1,
                // while indexUp and the decoding below use CELL_COUNT + 1.
                int index = i * (cellStatusCopy.Count + 1) + j;
                if (j < cellStatusCopy.Count)
                {
                    // Horizontal segment from corner (i, j) to (i, j+1): it exists when cell (i,
                    // j) above and cell (i-1, j) below differ in being taken, with row 0 checked
                    // against the outside. Short-circuiting keeps row -1 from being read when i is
                    // 0. When i equals the row count no clause holds, so the top-border corners
                    // come in through the vertical test's indexUp.
                    if ((i == 0 && cellStatusCopy[i][j] >= STATUS_TAKED_START) || (i < cellStatusCopy.Count && i > 0 && cellStatusCopy[i][j] < STATUS_TAKED_START && cellStatusCopy[i - 1][j] >= STATUS_TAKED_START) || (i < cellStatusCopy.Count && cellStatusCopy[i][j] >= STATUS_TAKED_START && cellStatusCopy[i - 1][j] < STATUS_TAKED_START))
                    {
                        if (!edges.Contains(index))
                        {
                            edges.Add(index);
                        }
                        // Both ends of the segment are added, and Contains keeps each corner only
                        // once.
                        int indexRight = index + 1;
                        if (!edges.Contains(indexRight))
                        {
                            edges.Add(indexRight);
                        }
                    }
                }
                if (i < cellStatusCopy.Count)
                {
                    // Vertical segment from (i, j) to (i+1, j): it exists when cell (i, j) on the
                    // right and cell (i, j-1) on the left differ, with column 0 checked against
                    // the outside. When j equals the column count no clause holds, so the
                    // right-border corners come only from the horizontal test's indexRight.
                    if ((j == 0 && cellStatusCopy[i][j] >= STATUS_TAKED_START) || (j < cellStatusCopy.Count && j > 0 && cellStatusCopy[i][j] < STATUS_TAKED_START && cellStatusCopy[i][j - 1] >= STATUS_TAKED_START) || (j < cellStatusCopy.Count && cellStatusCopy[i][j] >= STATUS_TAKED_START && cellStatusCopy[i][j - 1] < STATUS_TAKED_START))
                    {
                        if (!edges.Contains(index))
                        {
                            edges.Add(index);
                        }
                        int indexUp = index + BlocksAreaUtils.CELL_COUNT + 1;
                        if (!edges.Contains(indexUp))
                        {
                            edges.Add(indexUp);
                        }
                    }
                }
            }
        }
        List<List<Vector3>> localPositions = new List<List<Vector3>>();
        // edges holds corners, not segments; each pass removes the corners of one traced loop.
        while (edges.Count > 0)
        {
            List<Vector3> lps = new List<Vector3>();
            localPositions.Add(lps);

            // Starts from the earliest-found corner still in the pool.
            int rowIndex = edges[0] / (BlocksAreaUtils.CELL_COUNT + 1);
            int columnIndex = edges[0] % (BlocksAreaUtils.CELL_COUNT + 1);
            List<int> positionIndex = new List<int>();
            positionIndex.Add(edges[0]);
            // -1 matches no direction code, so the first step may go any way.
            go(cellStatusCopy, rowIndex, columnIndex, -1, positionIndex);
            for (int i = 0; i < positionIndex.Count; i++)
            {
                int rIndex = positionIndex[i] / (BlocksAreaUtils.CELL_COUNT + 1);
                int cIndex = positionIndex[i] % (BlocksAreaUtils.CELL_COUNT + 1);
                // Corner (r, c) becomes x = c and y = r, scaled by the cell's pixel width and the
                // area scale. The closing corner repeats the first, so a loop's last point equals
                // its first.
                Vector3 pixelPos = new Vector3(cIndex, rIndex, 0) * BlocksAreaUtils.CELL_ORI_WIDTH_PIXEL * BlocksAreaUtils.instance.getGameAreaCellScale();
                lps.Add(pixelPos);
                // List.Remove drops one occurrence. Because the start corner appears twice in the
                // path, its second removal finds nothing and returns false.
                edges.Remove(positionIndex[i]);
            }
        }
        return localPositions;
    }

    /// <summary>
    /// Extends the path in positionIndex one corner at a time along border segments, trying right,
    /// up, left, then down. It never reverses the last step and skips any target hasGone rejects.
    /// It stops when the new corner equals the first one, or when no direction is allowed. Example:
    /// one taken cell at (0, 0) among free cells gives corners (0,0), (0,1), (1,1), (1,0) and back
    /// to (0,0), five entries traced counter-clockwise.
    /// </summary>
    private static void go(List<List<int>> cellStatus, int rowIndex, int columnIndex, int lastDirection, List<int> positionIndex)
    {
        if (lastDirection != DIRECTION_LEFT && canGoRight(cellStatus, rowIndex, columnIndex) && !hasGone(positionIndex, rowIndex * (BlocksAreaUtils.CELL_COUNT + 1) + columnIndex + 1))
        {
            columnIndex = columnIndex + 1;
            int index = rowIndex * (BlocksAreaUtils.CELL_COUNT + 1) + columnIndex;
            positionIndex.Add(index);
            // Reaching the start corner closes the loop and ends the trace without another call.
            if (positionIndex[positionIndex.Count - 1] == positionIndex[0])
            {
                return;
            }
            go(cellStatus, rowIndex, columnIndex, DIRECTION_RIGHT, positionIndex);
        }
        else if (lastDirection != DIRECTION_BOTTOM && canGoUp(cellStatus, rowIndex, columnIndex) && !hasGone(positionIndex, (rowIndex + 1) * (BlocksAreaUtils.CELL_COUNT + 1) + columnIndex))
        {
            rowIndex = rowIndex + 1;
            int index = rowIndex * (BlocksAreaUtils.CELL_COUNT + 1) + columnIndex;
            positionIndex.Add(index);
            if (positionIndex[positionIndex.Count - 1] == positionIndex[0])
            {
                return;
            }
            go(cellStatus, rowIndex, columnIndex, DIRECTION_TOP, positionIndex);
        }
        else if (lastDirection != DIRECTION_RIGHT && canGoLeft(cellStatus, rowIndex, columnIndex) && !hasGone(positionIndex, rowIndex * (BlocksAreaUtils.CELL_COUNT + 1) + columnIndex - 1))
        {
            columnIndex = columnIndex - 1;
            int index = rowIndex * (BlocksAreaUtils.CELL_COUNT + 1) + columnIndex;
            positionIndex.Add(index);
            if (positionIndex[positionIndex.Count - 1] == positionIndex[0])
            {
                return;
            }
            go(cellStatus, rowIndex, columnIndex, DIRECTION_LEFT, positionIndex);
        }
        else if (lastDirection != DIRECTION_TOP && canGoBottom(cellStatus, rowIndex, columnIndex) && !hasGone(positionIndex, (rowIndex - 1) * (BlocksAreaUtils.CELL_COUNT + 1) + columnIndex))
        {
            rowIndex = rowIndex - 1;
            int index = rowIndex * (BlocksAreaUtils.CELL_COUNT + 1) + columnIndex;
            positionIndex.Add(index);
            if (positionIndex[positionIndex.Count - 1] == positionIndex[0])
            {
                return;
            }
            go(cellStatus, rowIndex, columnIndex, DIRECTION_BOTTOM, positionIndex);
        }

    }
    /// <summary>
    /// Rejects a target corner only when it is already on the path and the current (last) corner
    /// itself occurs at least twice in the path. While the current corner is on its first visit,
    /// moving to an already visited corner is allowed, which is what lets go step back onto the
    /// start corner.
    /// </summary>
    private static bool hasGone(List<int> positionIndex, int index)
    {
        bool hasGone = false;
        if (positionIndex.Contains(index) && positionIndex.Count > 1)
        {
            List<int> cpi = positionIndex.FindAll((int x) => { return x == positionIndex[positionIndex.Count - 1]; });
            if (cpi != null && cpi.Count >= 2)
            {
                hasGone = true;
            }
        }

        return hasGone;
    }
    /// <summary>
    /// True when the segment from corner (row, column) to (row, column+1) separates a taken cell
    /// from a non-taken cell or from the outside. It compares the cell above, (row, column), with
    /// the cell below, (row-1, column). Row 0 and row CELL_COUNT compare against the outside, and
    /// corners in column CELL_COUNT have no segment to the right.
    /// </summary>
    private static bool canGoRight(List<List<int>> cellStatus, int rowIndex, int columnIndex)
    {
        if (columnIndex == BlocksAreaUtils.CELL_COUNT)
        {
            return false;
        }
        if ((rowIndex == 0 && cellStatus[rowIndex][columnIndex] >= STATUS_TAKED_START) || (rowIndex == BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex - 1][columnIndex] >= STATUS_TAKED_START) || (rowIndex > 0 && rowIndex < BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex][columnIndex] < STATUS_TAKED_START && cellStatus[rowIndex - 1][columnIndex] >= STATUS_TAKED_START) || (rowIndex > 0 && rowIndex < BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex][columnIndex] >= STATUS_TAKED_START && cellStatus[rowIndex - 1][columnIndex] < STATUS_TAKED_START))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Checks the segment from (row, column) to (row+1, column) by comparing cell (row, column) on
    /// its right with cell (row, column-1) on its left. Column 0 and column CELL_COUNT border the
    /// outside, and the top row of corners cannot go up.
    /// </summary>
    private static bool canGoUp(List<List<int>> cellStatus, int rowIndex, int columnIndex)
    {
        if (rowIndex == BlocksAreaUtils.CELL_COUNT)
        {
            return false;
        }
        if ((columnIndex == 0 && cellStatus[rowIndex][columnIndex] >= STATUS_TAKED_START) || (columnIndex == BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex][columnIndex - 1] >= STATUS_TAKED_START) || (columnIndex > 0 && columnIndex < BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex][columnIndex] < STATUS_TAKED_START && cellStatus[rowIndex][columnIndex - 1] >= STATUS_TAKED_START) || (columnIndex > 0 && columnIndex < BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex][columnIndex] >= STATUS_TAKED_START && cellStatus[rowIndex][columnIndex - 1] < STATUS_TAKED_START))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Checks the segment to (row, column-1) by comparing the cells above and below it, (row,
    /// column-1) and (row-1, column-1). The border rules match canGoRight.
    /// </summary>
    private static bool canGoLeft(List<List<int>> cellStatus, int rowIndex, int columnIndex)
    {
        if (columnIndex == 0)
        {
            return false;
        }
        if ((rowIndex == 0 && cellStatus[rowIndex][columnIndex - 1] >= STATUS_TAKED_START) || (rowIndex == BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex - 1][columnIndex - 1] >= STATUS_TAKED_START) || (rowIndex > 0 && rowIndex < BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex][columnIndex - 1] < STATUS_TAKED_START && cellStatus[rowIndex - 1][columnIndex - 1] >= STATUS_TAKED_START) || (rowIndex > 0 && rowIndex < BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex][columnIndex - 1] >= STATUS_TAKED_START && cellStatus[rowIndex - 1][columnIndex - 1] < STATUS_TAKED_START))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Checks the segment to (row-1, column) by comparing (row-1, column) on its right with (row-1,
    /// column-1) on its left. The border rules match canGoUp.
    /// </summary>
    private static bool canGoBottom(List<List<int>> cellStatus, int rowIndex, int columnIndex)
    {
        if (rowIndex == 0)
        {
            return false;
        }
        if ((columnIndex == 0 && cellStatus[rowIndex - 1][columnIndex] >= STATUS_TAKED_START) || (columnIndex == BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex - 1][columnIndex - 1] >= STATUS_TAKED_START) || (columnIndex > 0 && columnIndex < BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex - 1][columnIndex] < STATUS_TAKED_START && cellStatus[rowIndex - 1][columnIndex - 1] >= STATUS_TAKED_START) || (columnIndex > 0 && columnIndex < BlocksAreaUtils.CELL_COUNT && cellStatus[rowIndex - 1][columnIndex] >= STATUS_TAKED_START && cellStatus[rowIndex - 1][columnIndex - 1] < STATUS_TAKED_START))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Logs any grid in the same top-first layout as logCurrentCellsStatus; it shows the outline
    /// copy before and after edge marking.
    /// </summary>
    private static void logCellStatus(List<List<int>> cellsStatus)
    {
        string oneLine = string.Empty;
        for (int i = cellsStatus.Count - 1; i >= 0; i--)
        {
            List<int> rows = cellsStatus[i];
            string rowLine = string.Empty;
            for (int j = 0; j < rows.Count; j++)
            {
                rowLine = rowLine + " " + cellsStatus[i][j];
            }
            oneLine = oneLine + "\n" + rowLine;
        }

        LogUtil.Log(oneLine);
    }
}
