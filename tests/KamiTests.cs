using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kami;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Kami played from Home: palette and board taps, the win and the next level, the HUD's hint,
/// reset and undo.</summary>
[Collection("Engine")]
public class KamiTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>Boots to Home, takes the daily gift, taps the locked Kami and takes the trial its unlock pop-up gives for a video:
    /// the board of the first level.</summary>
    KamiGame Enter()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.Enter(home, GameType.KAMI, "btnVideo");
        return Board(null);
    }

    /// <summary>Waits for a board other than the last one, with its palette and HUD.</summary>
    static KamiGame Board(KamiGame last)
    {
        KamiGame game = null;
        Assert.True(Host.RunUntil(() =>
        {
            game = UnityEngine.Object.FindObjectOfType<KamiGame>();
            return game != null && game != last && game.colorPanel.childCount > 0 && Boot.Shown<GameView>(UIType.GameView) != null;
        }, 10), "no Kami board");
        Host.Run(1);
        return game;
    }

    /// <summary>A tap on the palette's button of the color, then on the board's cell; the circle spreads.</summary>
    static void Play(KamiGame game, int color, int x, int y)
    {
        game.colorPanel.GetChild(color).GetComponent<Button>().onClick.Invoke();
        KamiItem item = Array.Find(UnityEngine.Object.FindObjectsOfType<KamiItem>(), i => i.Point.Equals(new Kami.Point(x, y)));
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(item.transform.position));
        Input.SetMouseButton(0, true);
        Host.Step();
        Input.SetMouseButton(0, false);
        Host.Run(1);
    }

    static void TapHud(string button)
    {
        Boot.Tap(Boot.Shown<GameView>(UIType.GameView), button);
        Host.Step();
    }

    /// <summary>The first level's board: its left five columns in one palette color, the rest in another.</summary>
    static List<Color> Halves(KamiGame game, int left, int right)
    {
        Color[] palette = game.kamiConfigs.colorArrays[0].colors;
        return Enumerable.Range(0, 290).Select(i => palette[i / 29 < 5 ? left : right]).ToList();
    }

    /// <summary>The second level's board: rows 0-9, 10-18 and 19-28 of every column in these palette colors.</summary>
    static List<Color> Rows(KamiGame game, int low, int middle, int high)
    {
        Color[] palette = game.kamiConfigs.colorArrays[0].colors;
        return Enumerable.Range(0, 290).Select(i => palette[i % 29 < 10 ? low : i % 29 < 19 ? middle : high]).ToList();
    }

    static Stack<KamiUserStep> Steps(KamiGame game)
    {
        return Boot.Field<Stack<KamiUserStep>>(game, "userSteps");
    }

    [Fact]
    public void ABoardOfOneColorWinsAndNextLoadsTheNextLevelsBoard()
    {
        KamiGame game = Enter();

        Play(game, 1, 0, 14);
        Boot.Tap(Boot.Result(), "nextBtn");

        Assert.Equal(1, GameData.GetAllCompletedLevelsCount(GameType.KAMI));
        KamiGame next = Board(game);
        Assert.Equal(1, LevelManager.currentLevel);
        Assert.Equal(Rows(next, 0, 1, 2), next.GetItemColors());
    }

    [Fact]
    public void AWrongColorLeavesTheLevelUnsolved()
    {
        KamiGame game = Enter();

        Play(game, 2, 0, 14);
        Host.Run(2);

        Assert.Equal(Halves(game, 2, 1), game.GetItemColors());
        Assert.Null(Boot.Shown<LevelSettleMentView>(UIType.LevelSettleMentView));
        Assert.Equal(0, GameData.GetAllCompletedLevelsCount(GameType.KAMI));
    }

    [Fact]
    public void HintPlaysTheSolutionsNextStepOrFromTheStartOnceThePlayersBoardLeftIt()
    {
        KamiGame game = Enter();
        Play(game, 1, 0, 14);
        Boot.Tap(Boot.Result(), "nextBtn");
        KamiGame next = Board(game);
        Play(next, 3, 0, 25);

        // The second level's solution: its middle rows, then its top rows, in the first color.
        TapHud("btnHint");
        Assert.Equal(Rows(next, 0, 0, 2), next.GetItemColors());
        // Its first step made by another cell of the middle rows than the solution's: the hint plays the second.
        TapHud("btnReset");
        Play(next, 0, 5, 12);
        TapHud("btnHint");
        Boot.Result();

        Assert.Equal(2, GameData.GetAllCompletedLevelsCount(GameType.KAMI));
    }

    [Fact]
    public void UndoTakesTheLastStepBackAndResetPutsTheLevelsColorsBack()
    {
        // Past the HUD's guide, the right half in the palette's third color, then the left half in its fourth.
        KamiGame game = Enter();
        TapHud("btnSkip");
        Play(game, 2, 9, 14);
        Play(game, 3, 0, 14);

        Assert.True(Boot.Field<GameObject>(Boot.Shown<GameView>(UIType.GameView), "goUndoButton").activeSelf);
        TapHud("btnUndo");
        Assert.Equal(Halves(game, 0, 2), game.GetItemColors());
        Assert.Single(Steps(game));

        TapHud("btnReset");
        Assert.Equal(Halves(game, 0, 1), game.GetItemColors());
        Assert.Empty(Steps(game));
    }
}
