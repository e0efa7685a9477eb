/*
 * Checks rules of the game code that run without the engine loop. It covers the Blendoku level
 * line parsing and serializing back to the same text, and the Sudoku generator blanking 40 cells
 * while the puzzle keeps exactly one solution. CountSolutions counts those solutions by
 * backtracking. It also covers Tangram segments that meet only at an end point not counting as
 * crossing, and OneStroke node links being used up once drawn.
 */
using UnityEngine;
using Xunit;

/// <summary>Rules of the project's own code that the puzzles rest on.</summary>
public class CoreRulesTests
{
    [Fact]
    public void BlendokuLevelLineParsesIntoItsTilesAndVariant()
    {
        // The line is the type, the item size and then tiles split by ';'. Each tile is index, x,
        // y, clone index, hex color and a 1/0 show flag, so "0,2,3,-1,FF0000,1" is tile 0 at
        // (2,3), with no clone source, red, and shown.
        var data = Blendoku.LevelData.ParseData("1|5|0,2,3,-1,FF0000,1;1,4,3,0,00FF00,0");
        Assert.Equal(Blendoku.GameType.GAME_TYPE_CLONE, data.getType());
        Assert.Equal(5, data.getItemSize());
        var tiles = data.getLevelList();
        Assert.Equal(2, tiles.Count);
        Assert.Equal((0, 2, 3, -1, "FF0000", true), (tiles[0].index, tiles[0].x, tiles[0].y, tiles[0].cloneIndex, tiles[0].color, tiles[0].defaultShow));
        Assert.False(tiles[1].defaultShow);
        // Serializing the parsed data must give back the exact input, so parsing and serializing
        // agree on field order, separators and the 1/0 flag.
        Assert.Equal("1|5|0,2,3,-1,FF0000,1;1,4,3,0,00FF00,0", Blendoku.LevelData.SerializeData(data));
    }

    [Fact]
    public void SudokuPuzzleKeepsAUniqueSolution()
    {
        int[,] full = new SudokuGenCore().gen();
        int[,] puzzle = new SudokuGenEmpty(full).empty(40);
        int blanks = 0;
        for (int i = 0; i < 81; i++)
        {
            if (puzzle[i / 9, i % 9] == 0) blanks++;
            else Assert.Equal(full[i / 9, i % 9], puzzle[i / 9, i % 9]);
        }
        Assert.Equal(40, blanks);
        // CountSolutions fills blank cells in place but puts each one back to 0, so the puzzle
        // grid is left as it was.
        Assert.Equal(1, CountSolutions(puzzle, 0));
    }

    /// <summary>
    /// Walks the cells in row-major order from the given index and returns 1 for each complete grid
    /// it reaches. It stops trying values in a cell once two solutions are found, so a count of 1
    /// means unique and any higher count means not unique.
    /// </summary>
    static int CountSolutions(int[,] g, int cell)
    {
        if (cell == 81) return 1;
        int r = cell / 9, c = cell % 9;
        if (g[r, c] != 0) return CountSolutions(g, cell + 1);
        int found = 0;
        for (int v = 1; v <= 9 && found < 2; v++)
        {
            bool ok = true;
            for (int k = 0; k < 9 && ok; k++)
                ok = g[r, k] != v && g[k, c] != v && g[r / 3 * 3 + k / 3, c / 3 * 3 + k % 3] != v;
            if (!ok) continue;
            g[r, c] = v;
            found += CountSolutions(g, cell + 1);
            // Clearing the cell before the next value keeps the row, column and box checks right
            // for later values and for the caller.
            g[r, c] = 0;
        }
        return found;
    }

    [Fact]
    public void TangramPiecesThatOnlyTouchDoNotOverlap()
    {
        Assert.True(TangramCheckCollision.IsIntersectingAlternative(new Vector3(0, 0), new Vector3(2, 2), new Vector3(0, 2), new Vector3(2, 0)));
        // These two segments share only the point (2,2), and that case must not count as an
        // overlap.
        Assert.False(TangramCheckCollision.IsIntersectingAlternative(new Vector3(0, 0), new Vector3(2, 2), new Vector3(2, 2), new Vector3(4, 0)));
    }

    [Fact]
    public void OneStrokeLineIsUsedUpOnceDrawn()
    {
        var node = new OneStrokeNode();
        node.addTwoWayNode(2);
        node.addOneWayNode(3);
        Assert.True(node.canGoToIndex(2) && node.canGoToIndex(3));
        node.deleteOneConnectIndex(2);
        Assert.False(node.canGoToIndex(2));
        Assert.True(node.canGoToIndex(3));
    }
}
