using System;
using System.IO;
using System.Linq;
using Blendoku;
using Pelvavik;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Blendoku played from Home: the guide level, filling cells, hints, reset, clones and the
/// variants of the bundled levels (blendoku_1: plain guide row, clone, unorder; blendoku_2: chaos,
/// trap, plain square).</summary>
[Collection("Engine")]
public class BlendokuTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    HomeView Home()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        return home;
    }

    /// <summary>A new player's tap on the game in Home and the trial its unlock pop-up gives for a video:
    /// its guide level, the first of the first section.</summary>
    void PlayGuideLevel()
    {
        Boot.Enter(Home(), GameType.BLENDOKU, "btnVideo");
        Assert.True(Host.RunUntil(() => Cells().Length > 0, 10), "no level");
    }

    /// <summary>A level as the section list plays it, the game bought in its unlock pop-up (the coins topped
    /// up as many levels would).</summary>
    void Play(int section, int level)
    {
        HomeView home = Home();
        GameData.GetPlayerData().AddCoin(200, enCoinChangeType.shop, false);
        Boot.PlayFromSections(home, GameType.BLENDOKU, section, level, "unlockObject");
        Assert.True(Host.RunUntil(() => Cells().Length > 0, 10), "no level");
    }

    /// <summary>The result screen's next button.</summary>
    static void Next()
    {
        Boot.Tap(Boot.Result(), "nextBtn");
    }

    static GameItemController[] Tiles()
    {
        return UnityEngine.Object.FindObjectsOfType<GameItemController>();
    }

    static GameItemController[] Cells()
    {
        return Tiles().Where(t => t.getType() == ItemType.ANSWER).ToArray();
    }

    static GameItemController[] Options()
    {
        return Tiles().Where(t => t.getType() == ItemType.SELECT).ToArray();
    }

    static void Tap(GameItemController tile)
    {
        EventSystem.SimulateClick(tile.gameObject);
        Host.Step();
    }

    /// <summary>Where the cell's colour is: an option tile or a cell that does not want it.</summary>
    static GameItemController Holder(GameItemController cell)
    {
        return Tiles().First(t => t != cell && t.getFilledColor() == cell.getColor() && !(t.getType() == ItemType.ANSWER && t.isCorrect()));
    }

    /// <summary>Taps the tile holding each wrong cell's colour, then the cell.</summary>
    static void FillAll(System.Collections.Generic.IEnumerable<GameItemController> cells)
    {
        foreach (GameItemController cell in cells)
            if (!cell.isCorrect())
            {
                Tap(Holder(cell));
                Tap(cell);
            }
    }

    static int Completed(int section)
    {
        return GameData.GetCompletedSectionCount(GameType.BLENDOKU, Boot.Section(GameType.BLENDOKU, section));
    }

    static bool GuideViewOpen()
    {
        return ContextManager.Instance.IsTargetContext(new BlendokuGuideContext());
    }

    [Fact]
    public void GuideLevelFromHomeWithTheHandThenFilledCompletesAndSavesProgress()
    {
        PlayGuideLevel();
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<GuideHand>() != null, 8), "no guide hand");
        GameItemController start = Options()[0];
        GameItemController end = Cells().First(c => c.getColor() == start.getFilledColor());
        string color = start.getFilledColor();

        // Only the guide's two tiles answer: another option and another cell stay as they are.
        GameItemController cell = Cells().First(c => c != end && !c.isFixed());
        Tap(Options()[1]);
        Tap(cell);
        Assert.Equal(string.Empty, cell.getFilledColor());

        // The finger drags the tile the hand shows onto its cell.
        EventSystem.SimulatePointerDown(start.gameObject, start.transform.position);
        Host.Run(0.2f);
        EventSystem.SimulateDrag(end.gameObject, end.transform.position);
        EventSystem.SimulatePointerUp(end.gameObject, end.transform.position);
        Host.Step();
        Assert.Equal(color, end.getFilledColor());
        Assert.Null(UnityEngine.Object.FindObjectOfType<GuideHand>());
        Assert.Equal(0, Completed(0));

        FillAll(Cells());
        Assert.True(Host.RunUntil(() => Completed(0) == 1, 5), "level not completed");
        Assert.False(GuideViewOpen()); // the plain guide level has no variant guide

        // The result screen's next button: level 2 (clone) in the same scene.
        Next();
        Assert.True(Host.RunUntil(() => Cells().Any(c => c.getData().cloneIndex != -1), 5), "next level not shown");
    }

    [Fact]
    public void SkipRightAwayEndsTheGuideAndLeavesTheTilesFree()
    {
        Boot.Enter(Home(), GameType.BLENDOKU, "btnVideo");
        Assert.True(Host.RunUntil(() => BlendokuController.Instance != null, 10), "no game scene");
        Host.Step();
        Boot.Tap(UnityEngine.Object.FindObjectOfType<GameView>(), "btnSkip");
        Assert.True(Host.RunUntil(() => Cells().Length > 0, 10), "no level");
        Host.Run(6);
        Assert.Null(UnityEngine.Object.FindObjectOfType<GuideHand>());

        // Nothing was picked for the player: the first tap selects, the second swaps.
        GameItemController option = Options()[1];
        string color = option.getFilledColor();
        GameItemController cell = Cells().First(c => !c.isFixed());
        Tap(option);
        Tap(cell);
        Assert.Equal(color, cell.getFilledColor());
    }

    [Fact]
    public void ADecoyInACellDoesNotCompleteItsColourDoes()
    {
        Play(1, 1); // trap: two decoy options besides the cells' colours
        GameItemController[] cells = Cells();
        GameItemController[] decoys = Options().Where(o => !cells.Any(c => c.getColor() == o.getFilledColor())).ToArray();
        Assert.Equal(2, decoys.Length);
        GameItemController last = cells.Last(c => !c.isFixed());
        Tap(decoys[0]);
        Tap(last);
        FillAll(cells.Where(c => c != last));
        Host.Run(3);
        Assert.Equal(1, Completed(1));

        Tap(Holder(last));
        Tap(last);
        Assert.True(Host.RunUntil(() => Completed(1) == 2, 5), "level not completed");
    }

    [Fact]
    public void EachVariantLoadsAsItsDataSaysAndIsSolved()
    {
        Play(0, 1);
        // Clone: one option for the two linked cells.
        Assert.Equal(Cells().Where(c => !c.isFixed()).Select(c => c.getColor()).Distinct().Count(), Options().Length);
        FillAll(Cells());
        Assert.True(Host.RunUntil(() => Completed(0) == 2, 5));

        Next();
        Assert.True(Host.RunUntil(() => LevelManager.currentLevel == 2 && Cells().Length > 0, 5), "no next level");
        // Unorder: no cell shown, every colour an option.
        Assert.All(Cells(), c => Assert.Equal(string.Empty, c.getFilledColor()));
        Assert.Equal(Cells().Length, Options().Length);
        FillAll(Cells());
        Assert.True(Host.RunUntil(() => Completed(0) == 3, 5));

        // The section done, next goes to the section list, where the second section is open now.
        Next();
        Boot.TapSection(1);
        Assert.True(Host.RunUntil(() => BlendokuController.Instance != null && Cells().Length > 0, 10), "no second section");
        // Chaos: the cells hold their own colours shuffled; the option tiles are empty.
        AssertCellsHoldTheirColours();
        Assert.All(Options(), o => Assert.Equal(string.Empty, o.getFilledColor()));
        // A random shuffle that left every cell in place: a swap takes two out of place first.
        GameItemController[] free = Cells().Where(c => !c.isFixed()).ToArray();
        if (free.All(c => c.isCorrect()))
        {
            Tap(free[0]);
            Tap(free[1]);
        }
        FillAll(Cells());
        Assert.True(Host.RunUntil(() => Completed(1) == 1, 5));
    }

    [Fact]
    public void ManyOptionsFitTheWidthOfTheirArea()
    {
        Play(1, 1);
        FillAll(Cells());
        Assert.True(Host.RunUntil(() => Completed(1) == 2, 5), "level not completed");
        Next();
        // 12 options in 2 rows of 6 on a 4 x 4 board.
        Assert.True(Host.RunUntil(() => LevelManager.currentLevel == 2 && Cells().Length == 16, 5), "no next level");
        float width = BlendokuController.Instance.selectArea.GetComponent<RectTransform>().rect.width;
        Assert.All(Options(), o =>
        {
            float half = o.GetComponent<RectTransform>().sizeDelta.x / 2;
            Assert.InRange(o.transform.localPosition.x, half, width - half);
        });
    }

    /// <summary>The cells' colours are their targets in some order (a chaos level can be solved).</summary>
    static void AssertCellsHoldTheirColours()
    {
        Assert.Equal(Cells().Select(c => c.getColor()).OrderBy(x => x), Cells().Select(c => c.getFilledColor()).OrderBy(x => x));
    }

    [Fact]
    public void AChaosResetAfterAHintKeepsTheLevelSolvable()
    {
        Play(1, 0);
        GameView view = UnityEngine.Object.FindObjectOfType<GameView>();
        Boot.Tap(view, "btnHint");
        // A misplaced cell, or a placed one when the level's random shuffle left them all in place.
        GameItemController cell = Cells().Where(c => !c.isFixed()).OrderBy(c => c.isCorrect()).First();
        Tap(cell);
        Assert.True(cell.isFixed() && cell.isCorrect());

        Boot.Tap(view, "btnReset");
        Host.Step();
        Assert.True(Cells().First(c => c.getData().index == cell.getData().index).isFixed());
        AssertCellsHoldTheirColours();
    }

    [Fact]
    public void HintArmedThenTappedFixesThatCellAndResetKeepsIt()
    {
        Play(0, 1);
        Host.Run(1);
        // The first clone level shows the clone guide once.
        Assert.True(GuideViewOpen());
        Boot.Tap(Boot.Shown<BlendokuGuideView>(UIType.BlendokuGuideView), "OnBtnCloseClicked");
        Host.Run(0.5f);

        GameView view = UnityEngine.Object.FindObjectOfType<GameView>();
        Boot.Tap(view, "btnHint");
        Assert.Equal(1, PlayerPrefs.GetInt("KEY_BLENDOKU_HINT_SHOW_TIMES"));
        GameItemController cell = Cells().First(c => !c.isFixed() && c.getData().cloneIndex == -1);
        Tap(cell);
        Assert.True(cell.isCorrect());
        Assert.True(cell.isFixed());
        Assert.Equal(1, Cells().Count(c => c.isFixed() && !c.getData().defaultShow));

        Boot.Tap(view, "btnReset");
        Host.Step();
        GameItemController again = Cells().First(c => c.getData().index == cell.getData().index);
        Assert.True(again.isFixed());
        Assert.True(again.isCorrect());
        Host.Run(0.5f);
        Assert.False(GuideViewOpen()); // a variant's guide shows only the first time
        Assert.DoesNotContain(Options(), o => o.getFilledColor() == again.getColor());
    }

    [Fact]
    public void AClonePartnerFollowsItsCell()
    {
        Play(0, 1);
        GameItemController cell = Cells().First(c => c.getData().cloneIndex != -1);
        GameItemController partner = Cells().First(c => c.getData().index == cell.getData().cloneIndex);
        Tap(Holder(cell));
        Tap(cell);
        Assert.True(cell.isCorrect());
        Assert.Equal(cell.getFilledColor(), partner.getFilledColor());

        // Moving the colour on empties both.
        GameItemController empty = Cells().First(c => c.getFilledColor() == string.Empty);
        Tap(cell);
        Tap(empty);
        Assert.Equal(string.Empty, cell.getFilledColor());
        Assert.Equal(string.Empty, partner.getFilledColor());
    }
}
