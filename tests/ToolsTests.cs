/*
 * Runs two level tools with the engine hosted. The Sudoku generator scene's save button appends a
 * puzzle line to data.txt in the working directory. The sliding-block solver is driven through
 * Solve, which hands it a host component and waits for its callback. The constructor boots a fresh
 * data path, and Dispose deletes it only if it still exists.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The level tools: the Sudoku generator scene and the sliding-block solver.</summary>
[Collection("Engine")]
public class ToolsTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();

    public ToolsTests()
    {
        Boot.Fresh(dataPath);
    }

    public void Dispose()
    {
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }

    [Fact]
    public void SudokuToolSavesTheShownPuzzleWithItsSolution()
    {
        Host.LoadFirstScene("SudokuGen");
        Host.Step();
        SudokuGen gen = UnityEngine.Object.FindObjectOfType<SudokuGen>();
        string file = Path.Combine(Directory.GetCurrentDirectory(), "data.txt");
        // data.txt is deleted afterwards only if this test created it. A file that was already
        // there keeps its contents plus the appended line.
        bool existed = File.Exists(file);
        try
        {
            // The buttons, the count typed in its field before genStart.
            Boot.Tap(gen, "genEnd");
            Boot.Type(gen.emptyCellCount, "30");
            Boot.Tap(gen, "genStart");
            Boot.Tap(gen, "save");
            Host.Step();

            // The newest line is the one just saved: 81 cell values split on '|'.
            int[] saved = File.ReadAllLines(file).Last().Split('|').Select(int.Parse).ToArray();
            Assert.Equal(81, saved.Length);
            // Values above 10 mark the blanked cells. Exactly the 30 requested must be blanked,
            // and these show as empty text.
            Assert.Equal(30, saved.Count(v => v > 10));
            string[] shown = Enumerable.Range(0, 81).Select(i => gen.Grid.transform.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Text>().text).ToArray();
            Assert.Equal(saved.Select(v => v > 10 ? "" : v.ToString()), shown);
            // Modulo 10 recovers the digit for both kinds, e.g. 17 gives 7.
            int[] digits = saved.Select(v => v % 10).ToArray();
            for (int i = 0; i < 9; i++)
            {
                Assert.Equal(9, Enumerable.Range(0, 9).Select(k => digits[i * 9 + k]).Where(d => d > 0).Distinct().Count());
                Assert.Equal(9, Enumerable.Range(0, 9).Select(k => digits[k * 9 + i]).Where(d => d > 0).Distinct().Count());
                // Box i, element k: for i=4, k=5 this gives row 4 and column 5, so index 41.
                Assert.Equal(9, Enumerable.Range(0, 9).Select(k => digits[(i / 3 * 3 + k / 3) * 9 + i % 3 * 3 + k % 3]).Where(d => d > 0).Distinct().Count());
            }
        }
        finally
        {
            if (!existed) File.Delete(file);
        }
    }

    /// <summary>
    /// sovle takes a MonoBehaviour host. An empty component on a new GameObject supplies one.
    /// </summary>
    class SolverHost : MonoBehaviour { }

    static Board Solve(string level)
    {
        SolverHost host = new GameObject("solver").AddComponent<SolverHost>();
        Board result = null;
        bool done = false;
        // The callback fills result and sets done. The blocked-board test expects the result to be
        // null.
        new UmSolver().sovle(host, Board.fromString(level), b => { result = b; done = true; });
        // The solver finishes over later frames, so the engine is stepped for up to 30 until the
        // callback runs.
        Assert.True(Host.RunUntil(() => done, 30f));
        return result;
    }

    [Fact]
    public void SlidingBlockSolverFindsThePathToTheGoal()
    {
        // The target on row 2 is blocked by a vertical block that can only leave the row once the
        // horizontal block under it slides left.
        string level = "6,0|2|0|2,1|1|3|3,0|5|2|3";
        Board goal = Solve(level);

        Assert.True(goal.isGoal());
        // The goal board is two parent links away from the start.
        Assert.Equal(2, goal.getParentCount());
        Board first = goal;
        while (first.parent != null) first = first.parent;
        // Following the parent links to the root gives back the starting board, compared with a
        // freshly parsed one.
        Assert.Equal(Board.fromString(level), first);
    }

    [Fact]
    public void SlidingBlockSolverReportsNoneForABlockedBoard()
    {
        Assert.Null(Solve("6,0|2|0|2,1|0|3|6"));
    }
}
