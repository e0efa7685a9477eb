using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnrollBall;
using Xunit;

/// <summary>UnrollBall played from Home with a finger (mouse) drag per slide: the guide level, a bundled
/// level, locks, hint and reset; the level generator and its preview.</summary>
[Collection("Engine")]
public class UnrollBallTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>The cell values in level order (index = x * size + y).</summary>
    static int[] Values(UnrollBallBaseGame game)
    {
        int[,] values = Boot.Field<int[,]>(game, "itemValueArray");
        int size = game.cellSize;
        int[] result = new int[size * size];
        for (int i = 0; i < result.Length; i++) result[i] = values[i / size, i % size];
        return result;
    }

    /// <summary>Home, the tap on UnrollBall and the trial its unlock pop-up gives for a video: a new player's
    /// tap plays the guide level.</summary>
    UnrollBallGame PlayFromHome()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.Enter(home, GameType.UNROLLBALL, "btnVideo");
        return WaitForBoard();
    }

    static int Progress()
    {
        return GameData.GetCompletedSectionCount(GameType.UNROLLBALL, Boot.Section(GameType.UNROLLBALL, 0));
    }

    static UnrollBallGame WaitForBoard()
    {
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "UnrollBallGame" && UnityEngine.Object.FindObjectOfType<GameView>() != null, 10), "no game scene");
        Host.Run(1f);
        return UnityEngine.Object.FindObjectOfType<UnrollBallGame>();
    }

    /// <summary>A finger pressed on the tile at index from (right of its middle by pressRight), dragged
    /// to the cell at index to, lifted.</summary>
    static void Drag(UnrollBallBaseGame game, int from, int to, float pressRight = 0)
    {
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(game.PointPosition(game.IndexToPoint(from)) + Vector3.right * pressRight));
        Input.SetMouseButton(0, true);
        Host.Step();
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(game.PointPosition(game.IndexToPoint(to))));
        Host.Step();
        Input.SetMouseButton(0, false);
        Host.Step();
        Host.Run(0.3f);
    }

    static bool Completed()
    {
        LevelSettleMentView result = UnityEngine.Object.FindObjectOfType<LevelSettleMentView>();
        return result != null && result.gameObject.activeInHierarchy;
    }

    [Fact]
    public void TheGuideLevelLetsOnlyTheTaughtTilesMoveAndCompletes()
    {
        UnrollBallGame game = PlayFromHome();
        Assert.Equal(UnrollBallLevelManager.GetGuideLevel().items, Values(game));

        Drag(game, 13, 14); // not taught yet: the cell is invisibly locked
        Assert.Equal(0, Values(game)[14]);
        Drag(game, 9, 8);
        Drag(game, 10, 14);

        Assert.True(Host.RunUntil(Completed, 10), "no result screen");
        Assert.Equal(1, Progress());
    }

    [Fact]
    public void SkipFreesTheTilesTheGuideHolds()
    {
        UnrollBallGame game = PlayFromHome();
        Boot.Tap(UnityEngine.Object.FindObjectOfType<GameView>(), "btnSkip");

        Drag(game, 13, 14); // invisibly locked by the guide before the skip

        Assert.NotEqual(0, Values(game)[14]);
    }

    /// <summary>Home, with the guide level done, opens the section list (in the trial); Novice plays its level 2.</summary>
    UnrollBallGame PlaySecondLevel()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.PlayFromSections(home, GameType.UNROLLBALL, 0, 1, "btnVideo");
        UnrollBallGame game = WaitForBoard();
        Assert.Equal(1, LevelManager.currentLevel);
        return game;
    }

    [Fact]
    public void SlidingABundledLevelIntoItsSolutionCompletesItAndSavesProgress()
    {
        UnrollBallGame game = PlaySecondLevel();

        // The first tile, in the last column, is pressed by the right edge of its cell.
        Drag(game, 14, 15, Boot.Field<float>(game, "itemWidth") / 2 - 0.02f);
        foreach (int[] move in new[] { new[] { 13, 14 }, new[] { 9, 13 }, new[] { 5, 9 }, new[] { 1, 5 } })
        {
            Assert.False(Completed());
            Drag(game, move[0], move[1]);
        }

        Assert.True(Host.RunUntil(Completed, 10), "no result screen");
        Assert.Equal(2, Progress());
    }

    [Fact]
    public void ALockedTileDoesNotMove()
    {
        UnrollBallGame game = PlaySecondLevel();
        int[] before = Values(game);

        Drag(game, 10, 11); // the end tile, beside an empty cell

        Assert.Equal(before, Values(game));
        Drag(game, 14, 15); // an unlocked tile does
        Assert.Equal(1, Values(game)[15]);
    }

    [Fact]
    public void AHintShowsTheSolvedTilesUntilTheNextSlideAndResetPutsTheTilesBack()
    {
        UnrollBallGame game = PlaySecondLevel();
        int[] before = Values(game);
        int tiles = UnityEngine.Object.FindObjectsOfType<SquareItem>().Length;
        GameView hud = UnityEngine.Object.FindObjectOfType<GameView>();

        Boot.Tap(hud, "btnHint");
        Host.Step();
        Assert.Equal(tiles + 8, UnityEngine.Object.FindObjectsOfType<SquareItem>().Length); // level 2 has 8 solved cells

        Drag(game, 14, 15);
        Assert.Equal(tiles, UnityEngine.Object.FindObjectsOfType<SquareItem>().Length);
        Assert.NotEqual(before, Values(game));

        Boot.Tap(hud, "btnReset");
        Host.Step();
        Assert.Equal(before, Values(game));
    }

    /// <summary>Boots the generator scene on a 4x4 board with a 7-cell path, 3 blanks and a decoy, and
    /// generates and fills a level.</summary>
    LevelGeneratorController GeneratedLevel()
    {
        Boot.Fresh(dataPath);
        Host.LoadFirstScene("UnrollBallLevelGenerator");
        Host.Run(0.5f);
        LevelGeneratorController tool = UnityEngine.Object.FindObjectOfType<LevelGeneratorController>();
        tool.blankDropdown.value = 1;
        tool.pathPointDropdown.value = 3;
        tool.distractionDropdown.value = 1;
        Boot.Tap(tool, "GenerateLevel");
        Boot.Tap(tool, "FindPath");
        Assert.True(Host.RunUntil(() => Boot.Field<List<int>>(tool.levelGenerator, "pathHints").Count > 0, 10));
        Boot.Tap(tool, "FillEmptyCell");
        return tool;
    }

    [Fact]
    public void TheGeneratorsButtonsWaitForARunningShuffle()
    {
        LevelGeneratorController tool = GeneratedLevel();
        Boot.Tap(tool, "ShufflePointsOnPath");
        Host.Step();
        int[] during = Values(tool.levelGenerator);
        Boot.Tap(tool, "GenerateLevel");
        Boot.Tap(tool, "FindPath");
        Boot.Tap(tool, "FillEmptyCell");
        Assert.Equal(during, Values(tool.levelGenerator));
    }

    [Fact]
    public void TheGeneratorsSavedLevelIsSolvableByItsHintsInThePreview()
    {
        LevelGeneratorController tool = GeneratedLevel();
        // The shuffle's slides, seen frame by frame as (from, to) of the tile that moved.
        List<int[]> slides = new List<int[]>();
        int[] last = Values(tool.levelGenerator);
        Boot.Tap(tool, "ShufflePointsOnPath");
        do
        {
            int[] now = Values(tool.levelGenerator);
            int from = -1, to = -1;
            for (int i = 0; i < now.Length; i++)
            {
                if (now[i] == 0 && last[i] != 0) from = i;
                if (now[i] != 0 && last[i] == 0) to = i;
            }
            if (to >= 0) slides.Add(new[] { from, to });
            last = now;
            Host.Step();
        } while (Boot.Field<bool>(tool.levelGenerator, "isShuffling"));
        Assert.NotEmpty(slides);
        Boot.Tap(tool, "SaveLevel");
        Boot.Tap(tool, "PreviewLevel");
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "UnrollBallLevelPreview", 5));
        Host.Run(0.5f);

        UnrollBallGame game = UnityEngine.Object.FindObjectOfType<UnrollBallGame>();
        UnrollBallLevel level = Boot.Field<UnrollBallLevel>(game, "levelData");
        Assert.Equal(last, level.items);
        for (int i = slides.Count - 1; i >= 0 && Boot.Field<GameState>(game, "gameState") == GameState.Started; i--)
        {
            Drag(game, slides[i][1], slides[i][0]);
        }

        int[] solved = Values(game);
        for (int i = 0; i < solved.Length; i++)
        {
            if (level.hints[i] != 0) Assert.Equal(level.hints[i], solved[i]);
        }
        Assert.Equal(GameState.Ended, Boot.Field<GameState>(game, "gameState"));
    }

    [Fact]
    public void ARightClickLocksAGeneratedTileForTheSavedLevel()
    {
        LevelGeneratorController tool = GeneratedLevel();
        LevelGenerator generator = tool.levelGenerator;
        int[] values = Values(generator);
        int start = generator.PointToIndex(Boot.Field<UnrollBall.Point>(generator, "startPoint"));
        int end = generator.PointToIndex(Boot.Field<UnrollBall.Point>(generator, "endPoint"));
        int tile = Array.FindIndex(values, v => v != 0);
        while (tile == start || tile == end || values[tile] == 0) tile++;

        Input.SetMousePosition(Camera.main.WorldToScreenPoint(generator.PointPosition(generator.IndexToPoint(tile))));
        Input.SetMouseButton(1, true);
        Host.Step();
        Input.SetMouseButton(1, false);
        Host.Step();

        Boot.Tap(tool, "SaveLevel");
        Assert.Contains(tile, Boot.Field<UnrollBallLevel>(tool, "lastLevelData").locked);
    }
}
