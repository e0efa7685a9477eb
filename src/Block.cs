using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sliding block of the solver board: its cells in a straight line, lowest index first.
/// </summary>
public class Block
{
    public Orientation orientation;
    /// <summary>
    /// Non-zero, since the board grid uses 0 for an empty cell.
    /// </summary>
    public int ID;
    public List<Vector2> allPosition = new List<Vector2>();

    public Block(Orientation orientation, Vector2 pos, int length, int id)
    {
        this.orientation = orientation;
        this.ID = id;
        Vector2 step = orientation == Orientation.Horizontal ? Vector2Imp.Right : Vector2Imp.Down;
        for (int i = 0; i < length; i++)
        {
            allPosition.Add(pos + step * i);
        }
    }

    public Block clone()
    {
        return new Block(orientation, allPosition[0], allPosition.Count, ID);
    }

    public void move(Vector2 move)
    {
        for (int i = 0; i < allPosition.Count; i++)
        {
            allPosition[i] += move;
        }
    }

    /// <summary>
    /// A block only slides along its own axis.
    /// </summary>
    public bool isMoveDirectionValid(Vector2 move)
    {
        return orientation == Orientation.Horizontal ? move.x == 0 : move.y == 0;
    }
}
