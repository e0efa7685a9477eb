using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Pelvavik;
using Plumber;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Plumber played from Home: turning pipes, the win and its saved progress, the hint, and a
/// level made in the editor played in the game.</summary>
[Collection("Engine")]
public class PlumberTests : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "h10plumber-" + Guid.NewGuid().ToString("N"));

    /// <summary>A start of the program on a new data folder. GameData's loaded save and the list of
    /// cells live in statics that only a new process clears, so they are cleared as such a start would
    /// find them.</summary>
    public PlumberTests()
    {
        Host.Reset(dataPath);
        typeof(GameData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        PipePoint.PipePoints.Clear();
        Start.Scenes.Register();
    }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>Boots to Home and taps Plumber (unlocked as the unlock dialog would): a new player gets
    /// the guide level, the first of the first section.</summary>
    static LevelGenerator PlayFromHome()
    {
        Host.LoadFirstScene("GameLauncher");
        Transform item = null;
        Assert.True(Host.RunUntil(() =>
        {
            HomeView home = UnityEngine.Object.FindObjectOfType<HomeView>();
            item = home == null ? null : home.group.transform.Find("PLUMBER");
            return item != null;
        }, 30));
        GameData.Instance.mGameUnlockData.DoUnlockGame("PLUMBER", enUnlockGameType.buy);
        item.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        return Board(5);
    }

    /// <summary>Plays a level as a tap in the section list does, and waits for its board.</summary>
    static LevelGenerator Play(int sectionId, int level, int pipes)
    {
        LevelManager.playGame(GameType.PLUMBER, sectionId, level);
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

    static int Progress(int sectionId)
    {
        return GameData.GetCompletedSectionCount(GameType.PLUMBER, sectionId);
    }

    [Fact]
    public void TurningThePipesToTheirSolutionCompletesTheLevelAndSavesProgress()
    {
        LevelGenerator board = PlayFromHome();

        // The guide level unlocks its pipes one at a time in cell order, so tapping in that order works.
        Solve(board);

        Assert.True(Host.RunUntil(() => Progress(1) == 1, 5));
        // The next level follows in the scene once the settlement view's next is tapped.
        LevelManager.playNextLevel();
        Assert.Equal(11, Board(11).GetComponentsInChildren<PipeComponent>().Length);
    }

    [Fact]
    public void AWrongTurnLeavesTheLevelOpen()
    {
        Host.LoadFirstScene("GameLauncher");
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<HomeView>() != null, 30));
        LevelGenerator board = Play(1, 1, 11);
        // Every pipe set right but one corner still turned away.
        PipeComponent corner = board.GetComponentsInChildren<PipeComponent>().First(p => p.BasePipe.FrontCount == 4 && !p.BasePipe.IsFinished());

        Solve(board, corner);
        Host.Run(1);

        Assert.Equal(0, Progress(1));
        Assert.NotEqual(string.Empty, MainUi.Instance.TipText.text);
        Solve(board);
        Assert.True(Host.RunUntil(() => Progress(1) == 1, 5));
    }

    [Fact]
    public void TheHudHintSetsPipesRightAndLocksThemAndResetKeepsThem()
    {
        Host.LoadFirstScene("GameLauncher");
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<HomeView>() != null, 30));
        LevelGenerator board = Play(2, 0, 18);
        int wrong = board.GetComponentsInChildren<PipeComponent>().Count(p => !p.BasePipe.IsFinished());

        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Hint);

        PipeComponent[] hinted = board.GetComponentsInChildren<PipeComponent>().Where(p => !p.GetCanClick()).ToArray();
        Assert.True(hinted.Length >= 3);
        Assert.All(hinted, p => Assert.True(p.BasePipe.IsFinished()));
        Assert.Equal(wrong - hinted.Length, board.GetComponentsInChildren<PipeComponent>().Count(p => !p.BasePipe.IsFinished()));

        // The HUD's reset turns the other pipes back to their start and leaves the hinted ones set.
        EventSystem.SimulateClick(Cell(board, board.GetComponentsInChildren<PipeComponent>().First(p => p.GetCanClick() && p.BasePipe.IsNormal()).Vertex));
        Singleton<HUIEventManager>.Instance.DispatchUIEvent(enUIEventID.UI_Game_Reset);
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
    public void ALevelDrawnAndSavedInTheEditorLoadsInTheGameAndCompletes()
    {
        // The editor keeps its levels in LevelData/_PLUMBER_TEMP.txt under the working folder.
        string cache = Path.Combine(LevelEditor.FILE_ROOT, "_PLUMBER_TEMP.txt");
        if (Directory.Exists(LevelEditor.FILE_ROOT)) Directory.Delete(LevelEditor.FILE_ROOT, true);
        try
        {
            // A cache holding an empty entry, which the editor keeps.
            Directory.CreateDirectory(LevelEditor.FILE_ROOT);
            File.WriteAllText(cache, "{\"Id\":0,\"Levels\":[null]}");
            Host.LoadFirstScene("PlumberLevelEditor");
            Host.Run(0.1f);
            LevelEditor editor = UnityEngine.Object.FindObjectOfType<LevelEditor>();
            Draw(editor, 5, 6, 11, 12, 13);
            Place(editor, "Source", 5);
            Place(editor, "Destination", 13);
            editor.OnBtnMix();
            Assert.Equal(EEditorState.Save, editor.EditState);
            // Alt and a click turn a cell's pipes once the drawing is checked: the level's start.
            Input.SetKey(KeyCode.LeftAlt, true);
            EventSystem.SimulateClick(Cell(editor, 6));
            Input.SetKey(KeyCode.LeftAlt, false);
            editor.OnBtnSaveClicked();
            Ls_Pipe level = JsonHelper.DeserializeObject<Section>(File.ReadAllText(cache)).Levels.Single(l => l != null);
            Assert.Equal(5, level.Pipes.Count);

            Host.LoadFirstScene("GameLauncher");
            Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<HomeView>() != null, 30));
            LevelGenerator board = Play(1, 1, 11);
            Assert.Equal(ELevelStatu.Success, board.LoadLevel(level).eElevelStatu);
            Assert.Equal(1, board.GetComponentsInChildren<PipeComponent>().Count(p => !p.BasePipe.IsFinished()));
            Host.Run(1);
            Assert.Equal(0, Progress(1));
            Solve(board);
            Assert.True(Host.RunUntil(() => Progress(1) == 1, 5));
        }
        finally
        {
            if (Directory.Exists(LevelEditor.FILE_ROOT)) Directory.Delete(LevelEditor.FILE_ROOT, true);
        }
    }
}
