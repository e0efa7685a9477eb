using System;
using System.IO;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Pelvavik;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>OneStroke played from Home with a finger over the nodes, and its level tool.</summary>
[Collection("Engine")]
public class OneStrokeTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>Boots to Home and taps OneStroke: a new player's tap plays the guide level, the first level of
    /// the first section.</summary>
    void PlayFromHome()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.Enter(home, GameType.ONESTROKE);
        WaitBoard(4);
    }

    /// <summary>A level of a section as the section list plays it.</summary>
    void PlayFromSections(int section, int level, int nodes)
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.PlayFromSections(home, GameType.ONESTROKE, section, level);
        WaitBoard(nodes);
        Assert.Equal(level, LevelManager.currentLevel);
    }

    static int Completed(int section)
    {
        return GameData.GetCompletedSectionCount(GameType.ONESTROKE, Boot.Section(GameType.ONESTROKE, section));
    }

    /// <summary>Closes the rules guide that a level with a new rule opens over the HUD, page by page.</summary>
    static void CloseRulesGuide()
    {
        OnestrokeUserGuideView guide;
        while ((guide = Boot.Shown<OnestrokeUserGuideView>(UIType.OnestrokeUserGuideView)) != null)
        {
            Boot.Tap(guide, "onCloseClicked");
            Host.Run(1);
        }
    }

    static void WaitBoard(int nodes)
    {
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<OneStrokeNodeController>().Length == nodes
            && UnityEngine.Object.FindObjectOfType<GameView>() != null, 30), "board did not open");
    }

    static GameObject Node(int index)
    {
        return Array.Find(UnityEngine.Object.FindObjectsOfType<OneStrokeNodeController>(), n => n.name == "node" + index).gameObject;
    }

    static Vector2 ScreenPos(GameObject node)
    {
        return Camera.main.WorldToScreenPoint(node.transform.position);
    }

    /// <summary>A finger put down on the first node and drawn over the others, then lifted.</summary>
    static void Draw(params int[] path)
    {
        EventSystem.SimulatePointerDown(Node(path[0]), ScreenPos(Node(path[0])));
        Host.Step();
        for (int i = 1; i < path.Length; i++)
        {
            EventSystem.SimulateDrag(Node(path[i]), ScreenPos(Node(path[i])));
            Host.Step();
        }
        EventSystem.SimulatePointerUp(Node(path[path.Length - 1]), ScreenPos(Node(path[path.Length - 1])));
        Host.Step();
    }

    /// <summary>The node the stroke ends on, -1 before the first.</summary>
    static int Current()
    {
        OneStrokeNodeController current = OneStrokeLevelLoader.instance.getCurrentFingerNodeController();
        return current == null ? -1 : current.getNode().getNodeIndex();
    }

    static GameView Game()
    {
        return UnityEngine.Object.FindObjectOfType<GameView>();
    }

    [Fact]
    public void TheTutorialTakesOnlyTheNextSolutionNodeUntilSkipped()
    {
        PlayFromHome();

        Draw(24);
        Assert.Equal(-1, Current());
        Boot.Tap(Game(), "btnSkip");
        Draw(24, 60);
        Assert.Equal(60, Current());
    }

    [Fact]
    public void AMoveAlongNoLineOrAUsedLineIsRefusedAndUndoGivesTheLineBack()
    {
        PlayFromHome();
        Boot.Tap(Game(), "btnSkip");
        Draw(24, 56);
        Assert.Equal(24, Current());

        Draw(24, 20, 24);
        Assert.Equal(20, Current());
        Boot.Tap(Game(), "btnUndo");
        Assert.Equal(24, Current());
        Draw(24, 20);
        Assert.Equal(20, Current());
    }

    [Fact]
    public void ResetOnTheGuideLevelStartsTheStrokeAndTheGuideAgain()
    {
        PlayFromHome();
        Draw(20, 24, 60);

        Boot.Tap(Game(), "btnReset");
        Host.Step();

        Assert.Equal(-1, Current());
        // The guide's finger is back on the first node.
        Assert.Equal(OneStrokeAreaUtils.instance.getNodePosition(20), OneStrokeGuideManager.instance.fingerIns.transform.localPosition);
        Draw(20, 24, 60, 56, 20, 60);
        Assert.Equal(1, Completed(0));
    }

    [Fact]
    public void TheRulesGuideShowsEachNewRulesPageThenCloses()
    {
        PlayFromSections(0, 1, 3);
        OnestrokeUserGuideView guide = UIManager.Instance.GetSingleUI(UIType.OnestrokeUserGuideView, false).GetComponent<OnestrokeUserGuideView>();
        ScrollRect pages = guide.pageView.GetComponent<ScrollRect>();
        Assert.Equal(0f, pages.horizontalNormalizedPosition);

        Boot.Tap(guide, "onCloseClicked");
        Host.Run(1);
        Assert.Equal(1f / 3, pages.horizontalNormalizedPosition, 3);
        Boot.Tap(guide, "onCloseClicked");
        Host.Run(1);

        Assert.True(guide == null);
        Assert.True(HPrefs.GetValue<bool>(OnestrokeUserGuideView.KEY_GUIDE_SHOWN_DIRECTION));
        // The double line walked back and forth, then the one-way lines round the triangle.
        Draw(25, 19, 25, 67, 19);
        Assert.Equal(2, Completed(0));
    }

    [Fact]
    public void WalkingTheGuideLevelsSolutionCompletesItAndNextOpensTheRulesGuideOfTheNextLevel()
    {
        PlayFromHome();
        Draw(20, 24, 60, 56, 20, 60);
        Assert.Equal(1, Completed(0));
        LevelSettleMentView result = null;
        Assert.True(Host.RunUntil(() => (result = Boot.Shown<LevelSettleMentView>(UIType.LevelSettleMentView)) != null, 10));
        Host.Run(3);

        Boot.Tap(result, "nextBtn");
        WaitBoard(3);
        Host.Run(1);

        Assert.NotNull(Boot.Shown<OnestrokeUserGuideView>(UIType.OnestrokeUserGuideView));
    }

    [Fact]
    public void ATriggerNodeReversesTheOneWayLines()
    {
        PlayFromSections(0, 2, 5);
        CloseRulesGuide();
        // The one-way line runs from 10 into the trigger 64.
        Draw(64, 10);
        Assert.Equal(64, Current());
        Boot.Tap(Game(), "btnReset");

        // Through the wormhole 14 to 68, into the trigger, and back along the line it turned round.
        Draw(10, 14, 64, 10);
        Assert.Equal(10, Current());
        Draw(10, 40);
        Assert.Equal(3, Completed(0));
    }

    [Fact]
    public void AHintTakesOnlyTheSolutionAndItsWinEndsIt()
    {
        PlayFromSections(0, 1, 3);
        CloseRulesGuide();
        Boot.Tap(Game(), "btnHint");
        Draw(19);
        Assert.Equal(-1, Current());

        Draw(25, 19, 25, 67, 19);
        Assert.Equal(2, Completed(0));
        int logged = Host.Log.Count;
        Draw(25);
        Assert.DoesNotContain(Host.Log.GetRange(logged, Host.Log.Count - logged), l => l.StartsWith("Exception"));
    }

    [Fact]
    public void TheGeneratorSavesALevelThatTheGameThenLoads()
    {
        Boot.Fresh(dataPath);
        Host.LoadFirstScene("OneStrokeLevelGenerator");
        Host.Step();
        OneStrokeLevelGenerator generator = OneStrokeLevelGenerator.instance;
        generator.chapterIndex = 2; // the chapter and the one-way mode are the tool's inspector settings
        // A triangle: two-way 30-34, 34-58, then one-way 58 to 30.
        foreach (int node in new[] { 30, 34, 58 }) Press(node);
        generator.oneWay = true;
        Press(30);
        Boot.Tap(generator, "save");
        string file = Path.Combine("OneStroke", "OneStrokeChapterData_2.json");
        string text = File.ReadAllText(file);
        File.Delete(file);

        // The chapter as the game downloads the second section (a new process: no section read yet).
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        string cached = PathHelper.GetCacheFullNameFromUrl(GameConfig.GetSections(GameType.ONESTROKE)[1].Url);
        Directory.CreateDirectory(Path.GetDirectoryName(cached));
        File.WriteAllText(cached, Encrypt(text));
        Boot.PlayFromSections(home, GameType.ONESTROKE, 1, 0);
        WaitBoard(3);
        Draw(30, 58);
        Assert.Equal(30, Current());
        Draw(30, 34, 58, 30);
        Assert.Equal(1, Completed(1));
    }

    static void Press(int node)
    {
        GameObject go = Array.Find(UnityEngine.Object.FindObjectsOfType<OnstrokeGeneratorNodeController>(), n => n.name == "node" + node).gameObject;
        EventSystem.SimulatePointerDown(go, Vector2.zero);
        EventSystem.SimulatePointerUp(go, Vector2.zero);
    }

    /// <summary>Base64 of Blowfish-CBC, NUL-padded, with the launcher's key and iv: a section's file.</summary>
    static string Encrypt(string text)
    {
        byte[] data = Encoding.UTF8.GetBytes(text);
        Array.Resize(ref data, (data.Length + 7) / 8 * 8);
        var cipher = new CbcBlockCipher(new BlowfishEngine());
        cipher.Init(true, new ParametersWithIV(new KeyParameter(Encoding.ASCII.GetBytes(Start.Scenes.LevelKey)), Encoding.ASCII.GetBytes(Start.Scenes.LevelIv)));
        for (int i = 0; i < data.Length; i += 8) cipher.ProcessBlock(data, i, data, i);
        return Convert.ToBase64String(data);
    }
}
