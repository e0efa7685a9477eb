/*
 * Tests that boot the game to Home, open NumberLink and play its board by setting the mouse
 * position and button and stepping the host one frame at a time. Cell turns grid points into
 * screen points, and Drag and Tap build presses from them. Count, Lines, Message and Completed
 * read back the board values, line objects, hint text and saved section progress that the tests
 * assert on. Each test instance gets its own data folder, which Dispose deletes. The "Engine"
 * collection keeps xUnit from running these tests in parallel with others in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NumberLink;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>NumberLink played from Home with a finger (the mouse the board polls), and its level tools.</summary>
[Collection("Engine")]
public class NumberLinkTests : IDisposable
{
    /// <summary>
    /// A fresh folder per test instance, so saved progress and unlocks from one test never reach
    /// another.
    /// </summary>
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>Boots to Home and plays a level as the section list does, NumberLink bought with the new
    /// player's coins in its unlock pop-up.</summary>
    NumberLinkGame Play(int section, int level)
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        // "unlockObject" is the button tapped in the unlock pop-up, which buys the game with the
        // new player's coins.
        Boot.PlayFromSections(home, GameType.NUMBERLINK, section, level, "unlockObject");
        return Board("NumberLinkGame");
    }

    /// <summary>Waits for the scene's board to show its level's numbers.</summary>
    static NumberLinkGame Board(string scene)
    {
        NumberLinkGame game = null;
        // The lambda stores the board it finds in game, so the value returned is the one seen when
        // the scene name and numbers first matched, within a limit of 30.
        Assert.True(Host.RunUntil(() =>
        {
            game = UnityEngine.Object.FindObjectOfType<NumberLinkGame>();
            return SceneManager.GetActiveScene().name == scene && game != null && UnityEngine.Object.FindObjectsOfType<NumberItem>().Length > 0;
        }, 30), "no board");
        // A short extra run gives the board time to settle before the first press.
        Host.Run(0.2f);
        return game;
    }

    /// <summary>
    /// The board polls the mouse in screen coordinates, so a grid point goes to world space through
    /// the level and then through the main camera.
    /// </summary>
    static Vector3 Cell(BaseGameLevel board, int x, int y)
    {
        return Camera.main.WorldToScreenPoint(board.PointPosition(new NumberLink.Point(x, y)));
    }

    static Vector3 Cell(BaseGameLevel board, int index)
    {
        NumberLink.Point p = board.IndexToPoint(index);
        return Cell(board, p.x, p.y);
    }

    /// <summary>A finger pressed at from, slid to to over a few frames, and lifted.</summary>
    static void Drag(Vector3 from, Vector3 to)
    {
        // The button goes down at the start point and stays down for one frame before any
        // movement, so the board sees a press before a drag.
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        Host.Step();
        // There are six moves, each at i/6 of the way. From (0,0) to (60,0) the mouse stands at
        // 10, 20 and so on up to exactly 60, where the button is released.
        for (int i = 1; i <= 6; i++)
        {
            Input.SetMousePosition(from + (to - from) * (i / 6f));
            Host.Step();
        }
        Input.SetMouseButton(0, false);
        Host.Step();
    }

    static void Tap(Vector3 at)
    {
        Input.SetMousePosition(at);
        Input.SetMouseButton(0, true);
        Host.Step();
        Input.SetMouseButton(0, false);
        Host.Step();
    }

    /// <summary>Draws a level's solution: each number's lines to its right and downward neighbours.</summary>
    static void DrawSolution(BaseGameLevel board, NumberLinkLevel level)
    {
        // A set of the hint indices, so each neighbour check is a lookup.
        var numbers = new HashSet<int>();
        foreach (NumberValue hint in level.hints) numbers.Add(hint.index);
        foreach (NumberValue hint in level.hints)
        {
            // Indices are column-major here, index = x * size + y. On size 5, index 12 gives x =
            // 2, y = 2, and its right neighbour two columns on is 12 + 2 * 5 = 22.
            int x = hint.index / level.size, y = hint.index % level.size;
            // Offsets go up in twos, and the first number found in the row is the one linked. Each
            // pair is drawn only once, from its left or top number, with one drag for each line
            // the hint holds in that direction.
            for (int step = 2; x + step < level.size; step += 2)
            {
                if (!numbers.Contains(hint.index + step * level.size)) continue;
                for (int i = 0; i < hint.GetValue(Direction.Right); i++) Drag(Cell(board, x, y), Cell(board, x + step, y));
                break;
            }
            for (int step = 2; y + step < level.size; step += 2)
            {
                if (!numbers.Contains(hint.index + step)) continue;
                for (int i = 0; i < hint.GetValue(Direction.Bottom); i++) Drag(Cell(board, x, y), Cell(board, x, y + step));
                break;
            }
        }
    }

    static int Count(NumberLinkGame game, int x, int y)
    {
        return game.GetPointItemValue(new NumberLink.Point(x, y));
    }

    static int Lines()
    {
        return UnityEngine.Object.FindObjectsOfType<LineItem>().Length;
    }

    static int Completed(int section)
    {
        return GameData.GetCompletedSectionCount(GameType.NUMBERLINK, Boot.Section(GameType.NUMBERLINK, section));
    }

    static string Message()
    {
        return UnityEngine.Object.FindObjectOfType<NumberLinkGameController>().textMessage.text;
    }

    [Fact]
    public void DrawingTheBundledSolutionCompletesTheLevelAndSavesProgress()
    {
        NumberLinkGame game = Play(1, 0);

        DrawSolution(game, NumberLinkLevelManager.GetLevelData());

        Assert.True(Host.RunUntil(() => Completed(1) == 1, 5), "level not completed");
        // Twelve lines make up the bundled solution of this level.
        Assert.Equal(12, Lines());
        Assert.True(Host.RunUntil(() => Boot.Shown<LevelSettleMentView>(Pelvavik.UIType.LevelSettleMentView) != null, 5), "no result screen");
    }

    [Fact]
    public void DragAddsALineAndATapOnItRemovesIt()
    {
        NumberLinkGame game = Play(1, 0);
        Assert.Equal(3, Count(game, 0, 0));
        Boot.Tap(UnityEngine.Object.FindObjectOfType<GameView>(), "btnSkip"); // harmless on a normal level

        // A number shows how many lines it still needs. (0,0) drops from 3 to 2 and (2,0) from 6
        // to 5 after one line.
        Drag(Cell(game, 0, 0), Cell(game, 2, 0));
        Assert.Equal(2, Count(game, 0, 0));
        Assert.Equal(5, Count(game, 2, 0));
        Assert.Equal(1, Lines());

        // (1,0) is the middle of the line just drawn. The extra step lets the removal take effect
        // before both counts are checked.
        Tap(Cell(game, 1, 0));
        Host.Step();
        Assert.Equal(3, Count(game, 0, 0));
        Assert.Equal(6, Count(game, 2, 0));
        Assert.Equal(0, Lines());
    }

    [Fact]
    public void ALineAcrossAnotherIsRefused()
    {
        // Level 2-1 has no number in the middle: (2,0)-(2,4) and (0,2)-(4,2) would cross there.
        NumberLinkGame game = Play(1, 0);
        // The vertical line goes in first, so the horizontal drags in either direction would cross
        // it.
        Drag(Cell(game, 2, 0), Cell(game, 2, 4));

        Drag(Cell(game, 0, 2), Cell(game, 4, 2));
        Drag(Cell(game, 4, 2), Cell(game, 0, 2));

        // Only the first line exists, and (0,2) and (4,2) keep their starting counts.
        Assert.Equal(1, Lines());
        Assert.Equal(2, Count(game, 0, 2));
        Assert.Equal(2, Count(game, 4, 2));
    }

    [Fact]
    public void AThirdLineOnAPairRemovesBothAndTooManyLinesAreToldOf()
    {
        NumberLinkGame game = Play(1, 0);
        Drag(Cell(game, 2, 4), Cell(game, 4, 4));
        Drag(Cell(game, 4, 4), Cell(game, 2, 4));
        Assert.Equal(2, Lines());
        // Two lines on a pair whose number at (4,4) wants one leave it at -1, one line too many,
        // which brings up the message.
        Assert.Equal(-1, Count(game, 4, 4));
        Assert.Equal("Tap over a line to remove it, then draw it again", Message());

        // A third drag on the same pair takes both lines away. Both numbers go back to their
        // start, 1 and 4, and the message clears.
        Drag(Cell(game, 2, 4), Cell(game, 4, 4));

        Assert.Equal(0, Lines());
        Assert.Equal(1, Count(game, 4, 4));
        Assert.Equal(4, Count(game, 2, 4));
        Assert.Equal("", Message());
    }

    [Fact]
    public void HintDrawsSolutionLinesThatResetKeeps()
    {
        NumberLinkGame game = Play(1, 0);
        // The player's own lines come before the hint, so the reset below has lines of both kinds
        // to sort.
        Drag(Cell(game, 0, 0), Cell(game, 2, 0));
        Drag(Cell(game, 0, 0), Cell(game, 2, 0));
        Drag(Cell(game, 2, 0), Cell(game, 2, 4));
        GameView hud = UnityEngine.Object.FindObjectOfType<GameView>();

        Boot.Tap(hud, "btnHint");
        int hinted = HintLines(game);
        Assert.InRange(hinted, 1, 4);

        // The reset removes every line the player drew and keeps the hint's, so all the lines left
        // carry the hint colour.
        Boot.Tap(hud, "btnReset");
        Host.Step();
        Assert.Equal(hinted, HintLines(game));
        Assert.Equal(hinted, Lines());
    }

    /// <summary>
    /// Hint lines are told apart from the player's only by their colour.
    /// </summary>
    static int HintLines(NumberLinkGame game)
    {
        int n = 0;
        foreach (LineItem line in UnityEngine.Object.FindObjectsOfType<LineItem>())
            if (line.HasSameColor(game.lineHintColor)) n++;
        return n;
    }

    [Fact]
    public void FirstTapOnHomePlaysTheSlideGuideAndItsLinkCompletesIt()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.Enter(home, GameType.NUMBERLINK, "btnVideo");
        NumberLinkGame game = Board("NumberLinkGame");
        // The first guide has two numbers, linked by a single drag between board indices 1 and 7.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<NumberItem>().Length);
        Assert.Equal("Slide to link two equal numbers", Message());

        Drag(Cell(game, 1), Cell(game, 7));

        Assert.True(Host.RunUntil(() => Completed(0) == 1, 5), "guide not completed");
        Assert.True(GameData.IsNumberGuideLevelDone(0));
    }

    [Fact]
    public void SecondGuideLocksItsNumbersUntilTheTapThenTheDragCompletesIt()
    {
        // The second guide opens with three lines drawn, and (0,2) is already one line over.
        NumberLinkGame game = Play(0, 1);
        Assert.Equal(3, Lines());
        Assert.Equal(-1, Count(game, 0, 2));
        Assert.Equal("Tap over a line to remove it", Message());

        Drag(Cell(game, 12), Cell(game, 22)); // locked yet
        Assert.Equal(3, Lines());
        // Removing a line at index 7 brings (0,2) to 0, and that unlocks the guide's numbers for
        // the drag.
        Tap(Cell(game, 7));
        Assert.Equal(0, Count(game, 0, 2));
        Drag(Cell(game, 12), Cell(game, 22));

        Assert.True(Host.RunUntil(() => Completed(0) == 1, 5), "guide not completed");
        Assert.True(GameData.IsNumberGuideLevelDone(1));
    }

    [Fact]
    public void SkipUnlocksTheGuideBoard()
    {
        NumberLinkGame game = Play(0, 1);
        GameView hud = UnityEngine.Object.FindObjectOfType<GameView>();
        Boot.Tap(hud, "btnSkip");
        Drag(Cell(game, 12), Cell(game, 22));
        // After the skip the drag is taken at once, with no tap needed first.
        Assert.Equal(0, Count(game, 4, 2));

        // A reset after the skip clears the board without drawing the guide's lines again.
        Boot.Tap(hud, "btnReset");
        Host.Step();
        Assert.Equal(0, Lines());
    }

    [Fact]
    public void GeneratorSavesLevelsThePreviewShows()
    {
        Boot.Fresh(dataPath);
        Host.LoadFirstScene("NumberLinkLevelGenerator");
        Host.Run(0.5f);
        LevelGenerator generator = UnityEngine.Object.FindObjectOfType<LevelGenerator>();
        GeneratorController tool = UnityEngine.Object.FindObjectOfType<GeneratorController>();

        Boot.Tap(tool, "SaveLevel"); // an empty board
        Assert.Equal("所有的点必须相连", tool.toastText.text);

        tool.pointDropdown.value = 8; // 9 numbers: the whole 5x5 lattice, every neighbour double-linked
        Host.Run(0.5f);
        Boot.Tap(tool, "SaveLevel");
        Assert.Equal("关卡保存成功", tool.toastText.text);
        // In the full lattice the corner (0,0) holds 4 lines, two to each of its two neighbours.
        // Tapping (1,0) removes one of them, which leaves 3 and is saved as a second level.
        Tap(Cell(generator, 1, 0)); // one line fewer: a new level, the first one kept
        Boot.Tap(tool, "SaveLevel");
        Assert.Equal("关卡保存成功", tool.toastText.text);

        Boot.Tap(tool, "PreviewLevel");
        NumberLinkGame game = Board("NumberLinkLevelPreview");
        NumberLinkPreviewController preview = UnityEngine.Object.FindObjectOfType<NumberLinkPreviewController>();
        // The preview opens on the last level saved, and tapping PreviewLevel goes back to the
        // first, whose corner still needs 4.
        Assert.Equal("Level:2/2", preview.textLevel.text);
        Assert.Equal(3, Count(game, 0, 0));
        Boot.Tap(preview, "PreviewLevel");
        Assert.Equal("Level:1/2", preview.textLevel.text);
        Assert.Equal(4, Count(game, 0, 0));

        for (int i = 0; i < 3; i++) Boot.Tap(preview, "ShowLevelHint");
        // The 9 numbers form a 3x3 grid with 12 neighbouring pairs, and at two lines a pair that
        // gives 24 solution lines at most.
        Assert.InRange(HintLines(game), 1, 24);
    }
}
