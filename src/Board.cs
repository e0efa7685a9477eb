/*
 * Holds one state of a square sliding-block puzzle and scores it for a best-first search. The
 * blocks list is the source of truth, and the mutating methods end in valueBoard, which restamps
 * the value grid with block IDs (0 for empty) and recomputes cost and nextClearStepCount from it.
 * blocks[0] is treated as the target: cost counts occupied cells to its right on its row, and the
 * board is solved when that count is zero. Grid indices are [x, y], with x the row and y the
 * column, so a horizontal block slides along y. CompareTo, Equals and GetHashCode read the cached
 * grid and scores, so block positions should change only through move, which restamps them.
 */
using Algorithms;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
//棋盘setting&计算type————> 
public class Board : IEquatable<Board>, IComparable<Board>
{
    //棋盘内数据定义
    public int length;//数组边长
    /// <summary>
    /// Order matters: index 0 is the target block whose row defines cost and the goal.
    /// </summary>
    public List<Block> blocks = new List<Block>();//方块队列
    /// <summary>
    /// Previous board in the search path, null on the starting board; getParentCount and print walk
    /// this chain.
    /// </summary>
    public Board parent;//树形结构
    /// <summary>
    /// Cell grid of block IDs indexed [x, y], 0 for empty; rebuilt from blocks by valueBoard.
    /// </summary>
    private int[,] value;
    //只用于优先队列
    private int cost;//无重叠方块到达终点还要几步
    /// <summary>
    /// Search heuristic: the sum of getStepCountToMakeCellClear over each blocking cell; CompareTo
    /// adds the path length to it.
    /// </summary>
    private int nextClearStepCount;//移动一步 或者把所有 挡道都移走，之和  越小越好
    /// <summary>
    /// Cells already visited during one estimate; a revisit returns -1, which stops cyclic
    /// recursion between blocks.
    /// </summary>
    private List<Vector2> stepCache = new List<Vector2>();//记录移走的步骤
    //初始化棋盘大小
    public Board()
    {
    }
    /// <summary>
    /// Allocates the grid but leaves blocks empty; fill it with addBlock.
    /// </summary>
    public Board(int length)
    {
        this.length = length;
        value = new int[this.length, this.length];
    }
    //给出一个array[]数组和棋盘大小
    public static Board build(int length, List<Block> blocks)
    {
        Board board = new Board();
        board.length = length;
        // The caller's list is kept by reference, so later changes to it reach this board.
        board.blocks = blocks;
        // The default constructor leaves value unallocated, so the grid is created here before
        // valueBoard stamps it.
        board.value = new int[length, length];
        board.valueBoard();
        return board;
    }
	//深拷贝
    public Board clone()
    {
        Board board = new Board();
        board.length = this.length;
        // The clone keeps this board's own parent link; the solver overwrites it when the clone
        // becomes a child.
        board.parent = parent;
        // Blocks are cloned so moving one in the copy leaves this board untouched; stepCache is
        // not copied and starts empty.
        foreach (Block block in blocks)
        {
            board.blocks.Add(block.clone());
        }
        board.value = new int[length, length];
        for (int i = 0; i < length; i++)
        {
            for (int j = 0; j < length; j++)
            {
                board.value[i, j] = this.value[i, j];
            }
        }
        // Scores are copied instead of recomputed, which holds because the grid copy is identical.
        board.cost = cost;
        board.nextClearStepCount = nextClearStepCount;
        return board;
    }
	//把方块添加到棋盘上
    public bool addBlock(Block block, int index = -1)
    {
        // Every cell must be on the board and empty before anything changes, so a rejected block
        // leaves the board as it was.
        foreach (Vector2 pos in block.allPosition)
        {
            if (!posInBoard(pos))
            {
                return false;
            }
            if (value[pos.getIntX(), pos.getIntY()] != 0)
            {
                return false;
            }
        }
        // Inserting at 0 would make this block the new target.
        if (index >= 0)
        {
            blocks.Insert(index, block);
        }
        else
        {
            blocks.Add(block);
        }
        valueBoard();
        return true;
    }
	//方块从棋盘移除
    public void removeBlock(Block block)
    {
        int i = -1;
        // Matches with Block.Equals and removes only the first match; if none matches, the grid is
        // not recomputed.
        for (int j = 0; j < blocks.Count; j++)
        {
            if (blocks[j].Equals(block))
            {
                i = j;
                break;
            }
        }
        if (i != -1)
        {
            blocks.RemoveAt(i);
            valueBoard();
        }
    }
	//获取方块可移动到的最远点
    public Vector2 getNearestFarMove(Block block)
    {
        // Counts the free cells on each side along the block's axis, assuming allPosition runs
        // from the lowest to the highest index, and returns the slide toward the side with fewer
        // free cells, preferring left or up on a tie. Example: 3 free on the left and 1 on the
        // right gives (0, 1); if the smaller side has no free cell the result is zero.
        if (block.orientation == Orientation.Horizontal)
        {
            //左边的空格子数量
            int step1 = 0;
            Vector2 move1 = Vector2.zero;
            // Scanning stops at the first occupied cell, so only the contiguous gap counts.
            for (int j = block.allPosition[0].getIntY() - 1; j >= 0; j--)
            {
                if (value[block.allPosition[0].getIntX(), j] == 0) //空
                {
                    step1 += 1;
                }
                else
                {
                    break;
                }
            }
            move1 = move1 - new Vector2(0, step1);//往左移，一个个格子的移动累加
            //右边的空格子数量
            int step2 = 0;
            //往右移动时，初始一个距离，方执行另一侧的遍历
            Vector2 move2 = Vector2.zero;
            for (int j = block.allPosition[block.allPosition.Count - 1].getIntY() + 1; j < length; j++)
            {
                if (value[block.allPosition[0].getIntX(), j] == 0)//空
                {
                    step2 += 1;
                }
                else
                {
                    break;
                }
            }
            move2 = move2 + new Vector2(0, step2);
            return step1 > step2 ? move2 : move1;
        }
        else
        {
            //上边的空格子数量， 一格一格的遍历
            int step1 = 0;
            Vector2 move1 = Vector2.zero;
            for (int i = block.allPosition[0].getIntX() - 1; i >= 0; i--)
            {
                if (value[i, block.allPosition[0].getIntY()] == 0)
                {
                    step1 += 1;
                }
                else
                {
                    break;
                }
            }
            // Up is toward lower x, so the step count is negated in x.
            move1 = move1 - new Vector2(step1, 0);
            //下边的空格子数量, 一格一格的遍历
            int step2 = 0;
            Vector2 move2 = Vector2.zero;
            for (int i = block.allPosition[block.allPosition.Count - 1].getIntX() + 1; i < length; i++)
            {
                if (value[i, block.allPosition[0].getIntY()] == 0)//空
                {
                    step2 += 1;
                }
                else
                {
                    break;
                }
            }
            move2 = move2 + new Vector2(step2, 0);
            return step1 > step2 ? move2 : move1;
        }
    }
    //移动方块
    public void move(Block block, Vector2 move)
    {
        // No legality check here; the caller tests with canMove first. The block must belong to
        // this board for the restamp to reflect the move.
        block.move(move);
        valueBoard();
    }
    public bool canMove(Block block, Vector2 move)
    {
        // A direction rejected by the block fails before any stepping.
        if (!block.isMoveDirectionValid(move))
        {
            return false;
        }
        // The move is tried one unit at a time so every intermediate cell is checked, not just the
        // destination. Example: (0, 3) becomes three steps of (0, 1).
        int moveValue = Mathf.RoundToInt(move.magnitude);
        bool outBound = false;
        int count = 0;
        // Vector2 is a struct, so normalizing changes only this local copy.
        move.Normalize();
        for (int i = 0; i < moveValue; i++)
        {
            block.move(move);
            count += 1;
            foreach (Vector2 pos in block.allPosition)
            {
                if (!posInBoard(pos))//c超出棋盘
                {
                    outBound = true;
                    break;
                }
                // The grid still holds the block's old cells under its own ID, so overlapping them
                // is allowed.
                int v = value[pos.getIntX(), pos.getIntY()];
                if (v != 0 && v != block.ID)
                {
                    outBound = true;
                    break;
                }
            }
            if (outBound)
            {
                break;
            }
        }
        // Every step taken is undone, so the block ends where it started whatever the outcome; the
        // grid is never restamped during the test.
        for (int i = 0; i < count; i++)
        {
            block.move(-1 * move);
        }
        if (outBound)
        {
            return false;
        }
        return true;
    }
    //获取方块的移动范围
    public Vector2 getBlockMoveRange(Block block)
    {
        // Returns free cells toward lower indices in x and toward higher indices in y, for either
        // orientation. Example: a horizontal block on columns 2..3 of a 6-wide row with the rest
        // empty gives (2, 2).
        if (block.orientation == Orientation.Horizontal)
        {
            //往上起点
            int leftEnd = block.allPosition[block.allPosition.Count - 1].getIntY();
            //往下起点
            int rightEnd = block.allPosition[0].getIntY();
            //column
            int column = block.allPosition[0].getIntX();
            //return矩阵中右的值初始化为0
            int right = 0;
            for (int y = leftEnd + 1; y < length; y++)
            {
                //往上右移找到了初始0，则右移值加一
                if (value[column, y] == 0)
                {
                    right += 1;
                }
                else
                {
                    break;
                }
            }
            //return矩阵中左的值初始化为0
            int left = 0;
            for (int y = rightEnd - 1; y >= 0; y--)
            {
                if (value[column, y] == 0)
                {
                    left += 1;
                }
                else
                {
                    break;
                }
            }
            return new Vector2(left, right);
        }
        //同横轴移动，换汤不换药
        int leftEnd2 = block.allPosition[block.allPosition.Count - 1].getIntX();
        int rightEnd2 = block.allPosition[0].getIntX();
        int row = block.allPosition[0].getIntY();
        int up = 0;
        for (int x = leftEnd2 + 1; x < length; x++)
        {
            if (value[x, row] == 0)
            {
                up += 1;
            }
            else
            {
                break;
            }
        }
        int down = 0;
        for (int x = rightEnd2 - 1; x >= 0; x--)
        {
            if (value[x, row] == 0)
            {
                down += 1;
            }
            else
            {
                break;
            }
        }
        return new Vector2(down, up);
    }
    /// <summary>
    /// Last cell of the target block, taken as its rightmost.
    /// </summary>
    private Vector2 getTargetRight()
    {
        return blocks[0].allPosition[blocks[0].allPosition.Count - 1];
    }
    private int getCurrentCost()
    {
        // Cost is the number of occupied cells between the target and the right edge.
        return getAllBlockPosOnPath().Count;
    }
	//获取到终点存在的方块数量
    private List<Vector2> getAllBlockPosOnPath()
    {
        List<Vector2> ps = new List<Vector2>();
        // Starts one column right of the target's last cell and collects every occupied cell up to
        // the board edge on that row.
        Vector2 end = getTargetRight() + Vector2Imp.Right;
        for (int i = end.getIntY(); i < length; i++)
        {
            if (value[end.getIntX(), i] != 0)
            {
                ps.Add(new Vector2(end.getIntX(), i));
            }
        }
        return ps;
    }
	//判断数是否在范围内
    private bool inRange(int a, int start, int end)
    {
        // Both bounds are inclusive.
        return a >= start && a <= end;
    }
	//数组初始化
    private int[,] valueBoard()
    {
        // Clears and restamps the whole grid; where blocks overlap, the later block's ID wins.
        for (int i = 0; i < length; i++)
        {
            for (int j = 0; j < length; j++)
            {
                value[i, j] = 0;
            }
        }
        foreach (Block block in blocks)
        {
            foreach (Vector2 pos in block.allPosition)
            {
                value[pos.getIntX(), pos.getIntY()] = block.ID;
            }
        }
        // With no blocks there is no target, so the scores keep their previous values.
        if (blocks.Count == 0)
        {
            return value;
        }
        cost = getCurrentCost();
        List<Vector2> ps = getAllBlockPosOnPath();
        if (ps.Count == 0)
        {
            nextClearStepCount = 0;
            return value;
        }
        nextClearStepCount = 0;
        foreach (Vector2 pos in ps)
        {
            // The cache is reset per blocking cell, so each estimate has its own cycle guard,
            // while visits inside one estimate are shared across both of its branches.
            stepCache.Clear();
            int temp = getStepCountToMakeCellClear(pos);
            nextClearStepCount += temp;
        }
        return value;
    }
    private int getStepCountToMakeCellClear(Vector2 pos)
    {
        // Returns -1 on a revisit, 0 for an empty cell, and otherwise the cheaper of pushing the
        // owning block just past pos in either direction along its axis.
        if (stepCache.Contains(pos))
        {
            return -1;
        }
        stepCache.Add(pos);
        Block block = getBlockByPosition(pos);
        if (block == null)
        {
            return 0;
        }
        // index is the position of pos within the block's cells.
        int index = 0;
        for (int i = 0; i < block.allPosition.Count; i++)
        {
            if (block.allPosition[i].getIntX() == pos.getIntX() && block.allPosition[i].getIntY() == pos.getIntY())
            {
                index = i;
                break;
            }
        }
        Vector2 move1 = Vector2.zero;
        Vector2 move2 = Vector2.zero;
        if (block.orientation == Orientation.Horizontal)
        {
            // Example: a horizontal block of three cells with pos at index 1 gets move1 = (0, 2),
            // putting its first cell just right of pos, and move2 = (0, -2), putting its last cell
            // just left of pos.
            move1 = new Vector2(0, index + 1);
            move2 = new Vector2(0, -(block.allPosition.Count - index));
        }
        else
        {
            move1 = new Vector2(index + 1, 0);
            move2 = new Vector2(-(block.allPosition.Count - index), 0);
        }
        int count1 = getBlockMoveStepCount(block, move1);
        int count2 = getBlockMoveStepCount(block, move2);
        // A -1 from one side means that shift leaves the board; if both sides are -1 the result is
        // -1.
        if (count1 == -1)
        {
            return count2;
        }
        if (count2 == -1)
        {
            return count1;
        }
        else
        {
            return Math.Min(count1, count2);
        }
    }
    private int getBlockMoveStepCount(Block block, Vector2 move)
    {
        // A shift is never longer than the block, so its destination cells together with its
        // current ones cover every cell it sweeps through, and only destination cells need
        // checking; cells the block already owns are skipped.
        List<Vector2> blockCells = new List<Vector2>();
        for (int i = 0; i < block.allPosition.Count; i++)
        {
            // Any destination cell off the board makes the whole shift impossible.
            if (!posInBoard(block.allPosition[i] + move))
            {
                return -1;
            }
            Vector2 newPos = block.allPosition[i] + move;
            int x = newPos.getIntX();
            int y = newPos.getIntY();
            int v = value[x, y];
            if (v != 0 && v != block.ID)
            {
                blockCells.Add(newPos);
            }
        }
        int count = 0;
        foreach (Vector2 pos in blockCells)
        {
            int temp = getStepCountToMakeCellClear(pos);
            if (temp == -1)
            {
                // A revisited cell makes the estimate return a flat 10 instead of recursing
                // further.
                return 10;
            }
            count += temp;
        }
        // The shift length is added as the block's own move cost; e.g. blockers costing 1 and 2
        // plus a shift of 3 give 6.
        count += Mathf.RoundToInt(move.magnitude);
        return count;
    }
    private Block getBlockByPosition(Vector2 pos)
    {
        // Looks up the block whose ID matches the grid cell; an empty cell gives null unless some
        // block uses ID 0.
        foreach (Block block in blocks)
        {
            if (block.ID == value[pos.getIntX(), pos.getIntY()])
            {
                return block;
            }
        }
        return null;
    }
    private bool posInBoard(Vector2 pos)
    {
        int x = pos.getIntX();
        int y = pos.getIntY();
        if (!inRange(x, 0, length - 1) || !inRange(y, 0, length - 1))
        {
            return false;
        }
        return true;
    }
	//判断是否已经无重叠方块到达终点
    public bool isGoal()
    {
        return cost == 0;
    }
	//获取父节点数量(获取解决方案长度)
    public int getParentCount()
    {
        // Counts ancestors, i.e. moves made from the start, walking the whole chain on each call.
        int count = 0;
        Board board = this;
        while (board.parent != null)
        {
            count += 1;
            board = board.parent;
        }
        return count;
    }
    public int CompareTo(Board other)
    {
        // Orders by path length plus heuristic; the result is negated so a smaller sum compares as
        // greater, and ties are broken the same way by lower cost.
        int a = getParentCount() + nextClearStepCount;
        int b = other.getParentCount() + other.nextClearStepCount;
        int i = (a.CompareTo(b)) * -1;
        if (i == 0)
        {
            i = (cost.CompareTo(other.cost)) * -1;
        }
        return i;
    }
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        Board board = obj as Board;
        if (board == null)
        {
            return false;
        }
        // Equality is by grid contents only, so boards reached by different paths compare equal.
        return value.deepEqual(board.value);
    }
    public override int GetHashCode()
    {
        // The hash uses the same cell values concatenated without separators, so equal grids hash
        // alike while different grids may collide.
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            for (int j = 0; j < length; j++)
            {
                stringBuilder.Append(value[i, j].ToString());
            }
        }
        return stringBuilder.ToString().GetHashCode();
    }
    public bool Equals(Board other)
    {
        if (other == null)
        {
            return false;
        }
        return value.deepEqual(other.value);
    }
    public void print()
    {
        // Ancestors are printed first, so a goal board logs the whole solution from the start.
        if (parent != null)
        {
            parent.print();
        }
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < length; i++)
        {
            for (int j = 0; j < length; j++)
            {
                // Values below 10 get a leading zero to keep the columns aligned.
                if (value[i, j] < 10)
                {
                    stringBuilder.Append("  0" + value[i, j]);
                }
                else
                {
                    stringBuilder.Append("  " + value[i, j]);
                }
            }
            stringBuilder.Append("\n");
        }
        stringBuilder.Append(nextClearStepCount);
        stringBuilder.Append("\n");
        LogUtil.Log(stringBuilder.ToString());
    }
    //把棋盘信息写到文件， 方便查看
    public void save(string file = null)
    {
        // Appends one ASCII line in toString format to the given file, or to the default path
        // under Assets/Resources.
        System.IO.TextWriter tw = new System.IO.StreamWriter(file != null ? file : "Assets/Resources/umlevel.txt", true, System.Text.Encoding.ASCII);
        tw.Write(toString() + "\n");
        tw.Flush();
        tw.Close();
    }
    private string toString()
    {
        // Format: length, then for each block its orientation (0 horizontal, 1 vertical), first
        // cell x and y, and cell count joined by '|', all separated by commas; e.g.
        // 6,0|2|0|2,1|0|3|3.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(length + ",");
        foreach (Block block in blocks)
        {
            stringBuilder.Append(block.orientation == Orientation.Horizontal ? "0" : "1");
            stringBuilder.Append("|");
            stringBuilder.Append(block.allPosition[0].getIntX());
            stringBuilder.Append("|");
            stringBuilder.Append(block.allPosition[0].getIntY());
            stringBuilder.Append("|");
            stringBuilder.Append(block.allPosition.Count);
            stringBuilder.Append(",");
        }
        // Drops the trailing comma; with no blocks this removes the comma after length.
        stringBuilder.Remove(stringBuilder.Length - 1, 1);
        return stringBuilder.ToString();
    }
    public static Board fromString(string boardStr)
    {
        // Parses the toString format; block IDs follow entry order from 1, so the first block
        // listed becomes blocks[0], the target.
        string[] tempArrs = boardStr.Split(',');
        Board board = new Board();
        board.length = int.Parse(tempArrs[0]);
        for (int i = 1; i < tempArrs.Length; i++)
        {
            string[] arrs = tempArrs[i].Split('|');
            Orientation orientation = arrs[0] == "0" ? Orientation.Horizontal : Orientation.Vertical;
            Vector2 pos = new Vector2(int.Parse(arrs[1]), int.Parse(arrs[2]));
            int length = int.Parse(arrs[3]);
            board.blocks.Add(new Block(orientation, pos, length, i));
        }
        // The grid is allocated only after length has been parsed.
        board.value = new int[board.length, board.length];
        board.valueBoard();
        return board;
    }
}
