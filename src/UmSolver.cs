/*
 * Runs a best-first search over Board states inside a Unity coroutine and reports the first goal
 * board popped, or null once the queue empties. Each popped board is expanded by trying every
 * block with every direction step; moves that pass canMove are applied to a clone, checked against
 * the explored list by grid equality and pushed with their parent link set. Queue order comes from
 * Board.CompareTo, and the solution path is the result's parent chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UmSolver
{
    private PriorityQueue<Board> queue;
    private List<Board> explored;
    private List<Vector2> directions = new List<Vector2>();
    //解决问题后的回调
    public delegate void onSovleFinish(Board result);
    //暴露给外部的接口
    public void sovle(MonoBehaviour monoBehaviour, Board board, onSovleFinish listener)
    {
        // Returns at once; the result arrives later through listener.
        monoBehaviour.StartCoroutine(sovle(board, listener));
    }
    private IEnumerator sovle(Board board, onSovleFinish listener)
    {
        yield return 0;
        queue = new PriorityQueue<Board>();
        explored = new List<Board>();
        directions.Add(Vector2Imp.Right);
        directions.Add(Vector2Imp.Left);
        directions.Add(Vector2Imp.Up);
        directions.Add(Vector2Imp.Down);
        List<Vector2> addition = new List<Vector2>();
        //移动范围扩大，的数组定义
        foreach (Vector2 direction in directions)
        {
            // Adds multiples 2 through length - 1 of each unit direction; e.g. length 6 gives 4 +
            // 16 = 20 candidate moves per block.
            for (int i = 0; i < board.length - 2; i++)
            {
                addition.Add(direction * (i + 2));
            }
        }
        directions.AddRange(addition);
        queue.Push(board);
        bool success = false;
        int count = 0;
        //堆优先级算法求解
        while (!queue.Empty())
        {
            count += 1;
            Board b = queue.Top();
            queue.Pop();
            if (b.isGoal())
            {
                if (listener != null)
                {
                    listener(b);
                }
                success = true;
                break;
            }
            possibleMoves(b);
            // Yields a frame every 100 pops so the search does not stall the game.
            if (count % 100 == 0)
            {
                yield return 0;
            }
        }
        if (!success && listener != null)
        {
            listener(null);
        }
    }
	//遍历方块可走的路线
    private void possibleMoves(Board b)
    {
        foreach (Block block in b.blocks)
        {
            foreach (Vector2 direction in directions)
            {
                if (b.canMove(block, direction))
                {
                    move(b, block, direction);
                }
            }
        }
    }
    private void addtoQueue(Board board)
    {
        queue.Push(board);
    }
    private void move(Board parent, Block block, Vector2 move)
    {
        Board child = parent.clone();
        // The block is looked up by ID because the clone holds its own block copies.
        Block blockClone = child.blocks.Find(x => x.ID == block.ID);
        child.move(blockClone, move);
        if (!explored.Contains(child))
        {
            child.parent = parent;
            addtoQueue(child);
            explored.Add(child);
        }
    }
}
