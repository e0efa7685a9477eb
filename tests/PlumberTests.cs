using System;
using System.IO;
using System.Linq;
using Pelvavik;
using Plumber;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Plumber played from Home: turning pipes, the win and its saved progress, the guide, the HUD's
/// hint and reset, and the level editor's check, save and load.</summary>
[Collection("Engine")]
public class PlumberTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>Boots to Home and taps Plumber, taking the trial its unlock pop-up gives for a video: a new
    /// player gets the guide level, the first of the first section.</summary>
    LevelGenerator PlayFromHome()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.Enter(home, GameType.PLUMBER, "btnVideo");
        return Board(5);
    }

    /// <summary>A level of the first section as the section list plays it in the trial.</summary>
    LevelGenerator Play(int level, int pipes)
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.PlayFromSections(home, GameType.PLUMBER, 0, level, "btnVideo");
        return Board(pipes);
    }

    static LevelGenerator Board(int pipes)
    {
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<PipeComponent>().Length == pipes, 30));
        Host.Run(0.1f);
        return LevelGenerator.Instance;
    }

    static GameObject Cell(LevelGenerator board, int vertex)
    {
        return board.GetComponentsInChildren<EmptyPipeComponent>().First(c => c.Vertex == vertex).gameObject;
    }

    /// <summary>Taps each cell (but the one of a pipe left out) until its pipes stand as in the solution.</summary>
    static void Solve(LevelGenerator board, PipeComponent leftOut = null)
    {
        foreach (PipeComponent pipe in board.GetComponentsInChildren<PipeComponent>())
        {
            if (pipe == leftOut) continue;
            for (int taps = 0; taps < 4 && !pipe.BasePipe.IsFinished(); taps++)
            {
                EventSystem.SimulateClick(Cell(board, pipe.Vertex));
            }
        }
    }

    static int Progress()
    {
        return GameData.GetCompletedSectionCount(GameType.PLUMBER, Boot.Section(GameType.PLUMBER, 0));
    }

    static void TapHud(string button)
    {
        Boot.Tap(Boot.Shown<GameView>(UIType.GameView), button);
    }

    [Fact]
    public void TurningThePipesToTheirSolutionCompletesTheLevelAndSavesProgress()
    {
        LevelGenerator board = PlayFromHome();

        // The guide level unlocks its pipes one at a time in cell order, so tapping in that order works.
        Solve(board);

        Assert.True(Host.RunUntil(() => Progress() == 1, 5));
        // The next level follows in the scene once the result screen's next is tapped.
        Boot.Tap(Boot.Result(), "nextBtn");
        Assert.Equal(11, Board(11).GetComponentsInChildren<PipeComponent>().Length);
    }

    [Fact]
    public void TheGuideFreesOnePipeAtATimeUntilSkipped()
    {
        LevelGenerator board = PlayFromHome();
        PipeComponent[] pipes = board.GetComponentsInChildren<PipeComponent>().Where(p => p.BasePipe.IsNormal()).ToArray();
        Assert.Single(pipes, p => p.GetCanClick());

        TapHud("btnSkip");

        Assert.All(pipes, p => Assert.True(p.GetCanClick()));
    }

    [Fact]
    public void AWrongTurnLeavesTheLevelOpen()
    {
        LevelGenerator board = Play(1, 11);
        // Every pipe set right but one corner still turned away.
        PipeComponent corner = board.GetComponentsInChildren<PipeComponent>().First(p => p.BasePipe.FrontCount == 4 && !p.BasePipe.IsFinished());

        Solve(board, corner);
        Host.Run(1);

        Assert.Equal(1, Progress());
        Assert.NotEqual(string.Empty, MainUi.Instance.TipText.text);
        Solve(board);
        Assert.True(Host.RunUntil(() => Progress() == 2, 5));
    }

    [Fact]
    public void TheHudHintSetsPipesRightAndLocksThemAndResetKeepsThem()
    {
        LevelGenerator board = Play(1, 11);
        int wrong = board.GetComponentsInChildren<PipeComponent>().Count(p => !p.BasePipe.IsFinished());

        TapHud("btnHint");

        PipeComponent[] hinted = board.GetComponentsInChildren<PipeComponent>().Where(p => !p.GetCanClick()).ToArray();
        Assert.True(hinted.Length >= 3);
        Assert.All(hinted, p => Assert.True(p.BasePipe.IsFinished()));
        Assert.Equal(wrong - hinted.Length, board.GetComponentsInChildren<PipeComponent>().Count(p => !p.BasePipe.IsFinished()));

        // The HUD's reset turns the other pipes back to their start and leaves the hinted ones set.
        EventSystem.SimulateClick(Cell(board, board.GetComponentsInChildren<PipeComponent>().First(p => p.GetCanClick() && p.BasePipe.IsNormal()).Vertex));
        TapHud("btnReset");
        Assert.All(board.GetComponentsInChildren<PipeComponent>(), p => Assert.Equal(p.GetCanClick() ? p.BasePipe.StartFront : p.BasePipe.TargetFront, p.BasePipe.CurrentFront));
    }

    /// <summary>Presses on the first cell and drags the finger over the others.</summary>
    static void Draw(LevelGenerator board, params int[] path)
    {
        EventSystem.SimulatePointerDown(Cell(board, path[0]), Vector2.zero);
        for (int i = 1; i < path.Length; i++)
        {
            EventSystem.SimulateDrag(Cell(board, path[i]), new Vector2(i * 20, 0));
        }
        EventSystem.SimulatePointerUp(Cell(board, path[path.Length - 1]), new Vector2(path.Length * 20, 0));
    }

    /// <summary>Drags a palette item ("Source" or "Destination") onto a cell.</summary>
    static void Place(LevelGenerator board, string item, int vertex)
    {
        EventSystem.SimulatePointerDown(GameObject.Find("Canvas/Palette/" + item), Vector2.zero);
        EventSystem.SimulateDrag(Cell(board, vertex), new Vector2(50, 50));
        EventSystem.SimulatePointerUp(Cell(board, vertex), new Vector2(50, 50));
    }

    [Fact]
    public void ALevelDrawnAndSavedInTheEditorLoadsWhenTheEditorStartsAgain()
    {
        // The editor keeps its levels in LevelData/_PLUMBER_TEMP.txt under the working folder.
        string cache = Path.Combine(LevelEditor.FILE_ROOT, "_PLUMBER_TEMP.txt");
        if (Directory.Exists(LevelEditor.FILE_ROOT)) Directory.Delete(LevelEditor.FILE_ROOT, true);
        try
        {
            // A cache holding an empty entry, which the editor keeps.
            Directory.CreateDirectory(LevelEditor.FILE_ROOT);
            File.WriteAllText(cache, "{\"Id\":0,\"Levels\":[null]}");
            LevelEditor editor = Editor();
            Draw(editor, 5, 6, 11, 12, 13);
            Place(editor, "Source", 5);
            Place(editor, "Destination", 13);
            Boot.Tap(editor.transform.parent, "Mix");
            Assert.Equal(EEditorState.Save, editor.EditState);
            // Alt and a click turn a cell's pipes once the drawing is checked: the level's start.
            Input.SetKey(KeyCode.LeftAlt, true);
            EventSystem.SimulateClick(Cell(editor, 6));
            Input.SetKey(KeyCode.LeftAlt, false);
            Boot.Tap(editor.transform.parent, "Save");
            Ls_Pipe level = JsonHelper.DeserializeObject<Section>(File.ReadAllText(cache)).Levels.Single(l => l != null);
            Assert.Equal(5, level.Pipes.Count);

            // Started again, the editor shows the saved level as it was saved, ready to save.
            editor = Editor();
            Assert.Equal(EEditorState.Save, editor.EditState);
            Assert.Equal(5, editor.GetComponentsInChildren<PipeComponent>().Length);
            Assert.Equal(1, editor.GetComponentsInChildren<PipeComponent>().Count(p => !p.BasePipe.IsFinished()));
        }
        finally
        {
            if (Directory.Exists(LevelEditor.FILE_ROOT)) Directory.Delete(LevelEditor.FILE_ROOT, true);
        }
    }

    /// <summary>The level editor as a new process starts it.</summary>
    LevelEditor Editor()
    {
        Boot.Fresh(dataPath);
        Host.LoadFirstScene("PlumberLevelEditor");
        Host.Run(0.1f);
        return UnityEngine.Object.FindObjectOfType<LevelEditor>();
    }
}
