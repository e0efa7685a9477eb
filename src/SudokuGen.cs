/*
 * Drives a Unity UI sudoku generator. genEnd asks SudokuGenCore for a full solved grid, and
 * genStart blanks cells of that grid through SudokuGenEmpty, using the count typed into
 * emptyCellCount. save then appends both boards, encoded together, as one text line. genStart does
 * nothing until genEnd has run, and save does nothing until genStart has run. Each board is shown
 * through valueBoard, which rebuilds the 81 cell objects under Grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Text;

public class SudokuGen : MonoBehaviour
{
    public GameObject cell;
    public GameObject Grid;
    public Text emptyCellCount;

    /// <summary>
    /// Solved grid from the last genEnd; start is the puzzle made from it, with 0 marking a blank
    /// cell.
    /// </summary>
    private int[,] end;
    private int[,] start;
    List<GameObject> cellCache = new List<GameObject>();
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Row-major order matters here: the nth child under Grid shows board[n / 9, n % 9], and 0 is
    /// shown as empty text.
    /// </summary>
    void valueBoard(int[,] board)
    {
        foreach (GameObject cell in cellCache)
        {
            Destroy(cell);
        }
        cellCache.Clear();
        for (var i = 0; i < 9; i++)
        {
            for (var j = 0; j < 9; j++)
            {
                GameObject cell = GameObject.Instantiate<GameObject>(this.cell);
                cell.transform.SetParent(Grid.transform);
                cell.transform.localScale = Vector3.one;
                cellCache.Add(cell);
                var t = cell.transform.GetChild(0).GetComponent<Text>();
                t.text = board[i, j] != 0 ? board[i, j] + string.Empty : string.Empty;
            }
        }
    }
    public void genEnd()
    {
        // Cleared so that save cannot write a puzzle that belongs to an older solution.
        start = null;
        end = new SudokuGenCore().gen();
        valueBoard(end);
    }
    public void genStart()
    {
        if (end == null)
            return;
        var count = 0;
        if (!int.TryParse(emptyCellCount.text, out count))
            return;
        start = new SudokuGenEmpty(end).empty(count);
        valueBoard(start);
    }
    public void save()
    {
        if (start == null)
            return;
        // Writes 81 values split by '|'. Each is the solution digit, plus 10 when that cell is
        // blank in the puzzle, so a blank 7 is written as 17 and a given 7 as 7.
        string str = string.Empty;
        for (var i = 0; i < 9; i++)
        {
            for (var k = 0; k < 9; k++)
            {
                bool isEmpty = false;
                if (start[i, k] == 0)
                    isEmpty = true;
                if (i == 0 && k == 0)
                {
                    str += isEmpty ? end[i, k] + 10 : end[i, k];
                    continue;
                }
                str += "|";
                str += isEmpty ? end[i, k] + 10 : end[i, k];
            }
        }
        TextWriter twData = new StreamWriter(Directory.GetCurrentDirectory() + "/data.txt", true, Encoding.ASCII);
        twData.Write(str + "\n");
        twData.Flush();
        twData.Close();
    }
}
