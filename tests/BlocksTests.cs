using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Blocks played from Home with the finger (EasyTouch from the mouse): the guide level, a level from
/// the section list, refused drops, hint, reset, the guide's skip; and the level design tool.
/// </summary>
[Collection("Engine")]
public class BlocksTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>A new player's first tap on Blocks: the guide level (section 1, level 1, 5x5, pieces 3, 2, 1 taught in that order).</summary>
    GameView PlayGuideLevel()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.Enter(home, GameType.BLOCKS);
        return WaitForBoard(0);
    }

    /// <summary>With the guide level done, Blocks opens its section list; the first section plays level 2:
    /// 9x9, piece 1 at (0,2) (3x7), 2 at (3,0), 3 at (4,0) (3x3), 4 at (0,0).</summary>
    GameView PlayFromSectionList()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.PlayFromSections(home, GameType.BLOCKS, 0, 1);
        return WaitForBoard(1);
    }

    static GameView WaitForBoard(int level)
    {
        Assert.True(Host.RunUntil(() => BlocksLevelLoader.instance != null && Pieces().Length > 0 && UnityEngine.Object.FindObjectOfType<GameView>() != null, 30), "no board");
        Host.Run(1);
        Assert.Equal(level, LevelManager.currentLevel);
        return UnityEngine.Object.FindObjectOfType<GameView>();
    }

    static BlocksPieceController[] Pieces()
    {
        return UnityEngine.Object.FindObjectsOfType<BlocksPieceController>();
    }

    static BlocksPieceController Piece(int index)
    {
        return Array.Find(Pieces(), p => p.getPieceData().getPieceIndex() == index);
    }

    static bool InTray(BlocksPieceController piece)
    {
        return piece.transform.localPosition == piece.getSelectAreaStartPos();
    }

    static int Progress()
    {
        return GameData.GetCompletedSectionCount(GameType.BLOCKS, Boot.Section(GameType.BLOCKS, 0));
    }

    /// <summary>
    /// Presses on one of the piece's cells, drags until the piece's lower-left cell is over the board
    /// cell (row, column) and lifts the finger (unless told not to). The board's units are screen
    /// pixels here.
    /// </summary>
    static void Drop(BlocksPieceController piece, int row, int column, bool lift = true)
    {
        Vector3 grab = Camera.main.WorldToScreenPoint(Cell(piece).transform.position);
        Input.SetMousePosition(grab);
        Input.SetMouseButton(0, true);
        Host.Step();
        BlocksAreaUtils area = BlocksAreaUtils.instance;
        float w = area.getOneCellWidth();
        Vector3 target = new Vector3(area.getGameAreaStartPos().x + (column + piece.getPieceData().getColumnCount() / 2f) * w,
                                     area.getGameAreaStartPos().y + row * w, 0);
        Vector3 end = grab + (target - piece.transform.localPosition);
        for (int i = 1; i <= 4; i++)
        {
            Input.SetMousePosition(Vector3.Lerp(grab, end, i / 4f));
            Host.Step();
        }
        if (lift) Lift();
    }

    static void Lift()
    {
        Input.SetMouseButton(0, false);
        Host.Step();
    }

    static List<GameObject> ShadowCells(BlocksPieceController piece)
    {
        var cells = new List<GameObject>();
        foreach (List<GameObject> row in piece.getShadowCells()) cells.AddRange(row.FindAll(c => c != null));
        return cells;
    }

    /// <summary>One of the piece's own cells (not its shadow's).</summary>
    static BlocksCellController Cell(BlocksPieceController piece)
    {
        BlocksCellController cell = null;
        foreach (Transform child in piece.transform)
            if (cell == null) cell = child.GetComponent<BlocksCellController>();
        return cell;
    }

    static void DropOnItsCells(BlocksPieceController piece)
    {
        Drop(piece, piece.getPieceData().getCorrectRow(), piece.getPieceData().getCorrectColumn());
        Assert.True(piece.checkPositionCorrect(), piece.name + " not placed");
    }

    [Fact]
    public void TheGuideLevelFromHomeIsSolvedByDroppingEachPieceOnItsCells()
    {
        PlayGuideLevel();
        Assert.Equal(5, BlocksAreaUtils.CELL_COUNT);
        Assert.Equal(3, Pieces().Length);

        DropOnItsCells(Piece(3));
        DropOnItsCells(Piece(2));
        Assert.Equal(0, Progress());
        DropOnItsCells(Piece(1));

        Assert.Equal(1, Progress());
        Assert.True(Host.RunUntil(() => Boot.Shown<LevelSettleMentView>(Pelvavik.UIType.LevelSettleMentView) != null, 5), "no result screen");
    }

    [Fact]
    public void TheGuideTeachesOnePieceAtATimeUntilItIsSkipped()
    {
        GameView hud = PlayGuideLevel();
        Assert.True(BlocksGuideManager.instance.isCurrentPiece(3));

        Drop(Piece(1), 0, 0);
        Assert.True(InTray(Piece(1)));
        DropOnItsCells(Piece(3));
        Assert.True(BlocksGuideManager.instance.isCurrentPiece(2));

        Boot.Tap(hud, "btnSkip");
        DropOnItsCells(Piece(1));
        DropOnItsCells(Piece(2));
        Assert.Equal(1, Progress());
    }

    [Fact]
    public void OnTheGuideLevelHintMovesTheGuideOnAndResetStartsItOver()
    {
        GameView hud = PlayGuideLevel();
        DropOnItsCells(Piece(3));
        Boot.Tap(hud, "btnHint");
        Assert.True(Piece(2).checkPositionCorrect());
        Assert.True(BlocksGuideManager.instance.isCurrentPiece(1));

        Boot.Tap(hud, "btnReset");
        Host.Step();
        Assert.True(InTray(Piece(3)));
        Assert.True(Piece(2).checkPositionCorrect());
        Assert.True(BlocksGuideManager.instance.isCurrentPiece(3));
        DropOnItsCells(Piece(3));
        Assert.True(BlocksGuideManager.instance.isCurrentPiece(1));
        DropOnItsCells(Piece(1));
        Assert.Equal(1, Progress());
    }

    [Fact]
    public void DropsOverAnotherPieceOrOffTheBoardAreRefusedAndTheTrayTakesAPieceBack()
    {
        PlayFromSectionList();
        Assert.Equal(9, BlocksAreaUtils.CELL_COUNT);
        Assert.Equal(4, Pieces().Length);
        DropOnItsCells(Piece(1));
        DropOnItsCells(Piece(3));

        // Held with its lower-left cell at (0,2), piece 3's shadow shows its cells over free cells (piece
        // 4's) and hides the three over piece 1's; let go there, it goes back to where the drag
        // began. The same off the top edge.
        Drop(Piece(3), 0, 2, false);
        Assert.Equal(new[] { true, false, false, false, false, true, true, true }, ShadowCells(Piece(3)).ConvertAll(c => c.activeSelf));
        Lift();
        Assert.True(Piece(3).checkPositionCorrect());
        Drop(Piece(3), 7, 0);
        Assert.True(Piece(3).checkPositionCorrect());
        // Taken off the board and let go over the tray: back in its slot, its cells free again.
        Drop(Piece(1), -4, 3);
        Assert.True(InTray(Piece(1)));

        for (int i = 1; i <= 4; i++) DropOnItsCells(Piece(i));
        Assert.Equal(2, Progress());
    }

    [Fact]
    public void HintPlacesTheFirstMisplacedPieceAndLocksItAndResetKeepsIt()
    {
        GameView hud = PlayFromSectionList();
        int coins = GameData.GetPlayerData().Coin;

        Boot.Tap(hud, "btnHint");

        BlocksPieceController hinted = Assert.Single(Array.FindAll(Pieces(), p => p.checkPositionCorrect()));
        int hintedIndex = hinted.getPieceData().getPieceIndex();
        Assert.Contains(hintedIndex, BlocksLevelLoader.instance.hintedIndex);
        Assert.True(Cell(hinted).hintedImage.enabled);
        Assert.True(GameData.GetPlayerData().Coin < coins);
        // Locked where it is.
        Vector3 at = hinted.transform.localPosition;
        Drop(hinted, 0, 0);
        Assert.Equal(at, hinted.transform.localPosition);

        // Reset sends a dropped piece back to the tray and keeps the hinted one.
        int dropped = Array.Find(Pieces(), p => p != hinted).getPieceData().getPieceIndex();
        DropOnItsCells(Piece(dropped));
        Boot.Tap(hud, "btnReset");
        Host.Step();
        Assert.Equal(4, Pieces().Length);
        Assert.True(Piece(hintedIndex).checkPositionCorrect());
        Assert.True(InTray(Piece(dropped)));
        foreach (BlocksPieceController piece in Pieces())
            if (piece.getPieceData().getPieceIndex() != hintedIndex) DropOnItsCells(piece);
        Assert.Equal(2, Progress());
    }

    [Fact]
    public void FocusReturningFinishesACutOffDragButDoesNotCompleteASolvedLevelAgain()
    {
        PlayFromSectionList();
        for (int i = 1; i <= 3; i++) DropOnItsCells(Piece(i));
        int completions = LevelManager.currentlevelCompleteCount;

        // The last piece is held over its cells when the app loses focus; the lift is never seen.
        Drop(Piece(4), 0, 0, false);
        Host.Focus(true);
        Lift();
        Assert.True(Piece(4).checkPositionCorrect());
        Assert.Equal(2, Progress());
        Assert.Equal(completions + 1, LevelManager.currentlevelCompleteCount);

        Host.Focus(true);
        Assert.Equal(completions + 1, LevelManager.currentlevelCompleteCount);
    }

    [Fact]
    public void APositionOverTheLowerLeftEdgeFallsInTheNearestCell()
    {
        PlayFromSectionList();
        BlocksAreaUtils area = BlocksAreaUtils.instance;
        float w = area.getOneCellWidth();
        Vector2 start = area.getGameAreaStartPos();

        Assert.Equal(new Vector2(-1, -1), area.getPositionCellIndex(new Vector3(start.x - 1.2f * w, start.y - 1.2f * w, 0)));
        Assert.Equal(new Vector2(-2, -2), area.getPositionCellIndex(new Vector3(start.x - 1.7f * w, start.y - 1.7f * w, 0)));
    }

    /// <summary>The level design tool as a new process starts it (the board size at its 9).</summary>
    BlocksLevelSelector OpenTool()
    {
        Boot.Fresh(dataPath);
        BlocksAreaUtils.CELL_COUNT = 9;
        Host.LoadFirstScene("BlocksLevelSelector");
        Host.Step();
        return BlocksLevelSelector.instance;
    }

    static BlocksLevelSelector Generate(BlocksLevelSelector tool, int pieces)
    {
        Boot.Type(tool.pieceCount, pieces.ToString());
        Boot.Tap(tool, "generateNewData");
        Host.Step();
        return tool;
    }

    [Fact]
    public void TheGeneratorMakesLevelsWhosePiecesCoverTheBoard()
    {
        BlocksLevelSelector tool = Generate(OpenTool(), 5);

        Assert.Equal(50, tool.levels.Count);
        foreach (BlocksLevelData level in tool.levels)
        {
            var numbers = new HashSet<int>();
            int board = 0;
            foreach (List<int> row in level.getCellsStatus())
                foreach (int cell in row)
                {
                    Assert.NotEqual(BlocksLevelGenerator.STATUS_NOT_TAKED, cell);
                    if (cell >= BlocksLevelGenerator.STATUS_TAKED_START) { numbers.Add(cell); board++; }
                }
            Assert.Equal(new HashSet<int> { 1, 2, 3, 4, 5 }, numbers);
            int covered = 0;
            foreach (BlocksPieceData piece in BlocksLevelGenerator.generatePieceData(level))
                foreach (List<int> row in piece.getCellsStatus())
                    covered += row.FindAll(c => c == piece.getPieceIndex()).Count;
            Assert.Equal(board, covered);
        }
        Assert.True(tool.ScrollList.content.childCount > 0);
    }

    [Fact]
    public void SavingFiftySelectedLevelsWritesTheChapterFileThatLoadingReadsBack()
    {
        BlocksLevelSelector tool = Generate(OpenTool(), 4);
        Generate(tool, 6);
        string file = Path.Combine(Directory.GetCurrentDirectory(), "Blocks", "BlocksChapterData_97.json");
        try
        {
            Boot.Type(tool.chapterCount, "97");
            Boot.Tap(tool, "save");
            Assert.False(File.Exists(file));

            // Fifty ticked, then the first row's tick taken off and put back.
            Boot.Tap(tool, "selectFront50");
            Toggle tick = tool.ScrollList.content.GetChild(0).GetComponent<BlocksLevelSelectorItem>().toggle;
            tick.isOn = false;
            Assert.Equal("49", tool.selectedCount.text);
            tick.isOn = true;
            Boot.Tap(tool, "save");
            Assert.True(File.Exists(file));

            Boot.Tap(tool, "clear");
            Boot.Tap(tool, "loadData");
            Assert.Equal(50, tool.levels.Count);
            Assert.Equal(50, tool.selectedIndex.Count);
            Assert.Equal(JsonUtility.ToJson(BlocksLevelManager.LoadChapterDataFromGenerator(97).getLevels()[49]), JsonUtility.ToJson(tool.levels[49]));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void ExchangeAndInsertMoveLevelsInTheList()
    {
        BlocksLevelSelector tool = Generate(OpenTool(), 4);
        BlocksLevelData a = tool.levels[0], b = tool.levels[1], c = tool.levels[2];
        Boot.Type(tool.oriIndexText, "1");
        Boot.Type(tool.newIndexText, "3");

        Boot.Tap(tool, "exchange");
        Assert.Same(c, tool.levels[0]);
        Assert.Same(a, tool.levels[2]);

        Boot.Tap(tool, "insert");
        Assert.Equal(new[] { b, a, c }, tool.levels.GetRange(0, 3));
    }

    [Fact]
    public void EditingALevelPaintsItsCellsAndSetsItsSize()
    {
        BlocksLevelSelector tool = Generate(OpenTool(), 4);
        Boot.Tap(tool.ScrollList.content.GetChild(0), "modifyItem");
        Host.Step();
        BlocksLevelModify modify = BlocksLevelModify.instance;
        Assert.True(modify.gameObject.activeInHierarchy);
        Assert.Equal(81, modify.grid.transform.childCount);

        // The border brush (last in the palette) on the first cell.
        Transform colors = modify.pieceColors.transform;
        colors.GetChild(colors.childCount - 1).GetComponent<BlocksLevelModifyColorItem>().toggle.isOn = true;
        Boot.Tap(modify.grid.transform.GetChild(0), "onClicked");
        Boot.Tap(modify, "save");
        Assert.Equal(BlocksLevelGenerator.STATUS_NO_CELL, tool.levels[0].getCellsStatus()[0][0]);

        Boot.Type(modify.cellCountView, "7");
        Boot.Type(modify.colorCountView, "3");
        Boot.Tap(modify, "setCellCount");
        Host.Step();
        Assert.Equal(49, modify.grid.transform.childCount);
        colors.GetChild(1).GetComponent<BlocksLevelModifyColorItem>().toggle.isOn = true;
        Boot.Tap(modify.grid.transform.GetChild(7 * 2 + 3), "onClicked");
        Boot.Tap(modify, "save");
        Boot.Tap(modify, "back");
        Assert.Equal(7, tool.levels[0].getCellsStatus().Count);
        Assert.Equal(2, tool.levels[0].getCellsStatus()[2][3]);
        Assert.True(tool.panelSelector.activeInHierarchy);
    }
}
