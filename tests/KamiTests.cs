using System;
using System.Collections.Generic;
using System.IO;
using Kami;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The Kami board played from Home: its level, a tap that floods a region, level packing.</summary>
[Collection("Engine")]
public class KamiTests : IDisposable
{
    readonly string dataPath = Path.Combine(Path.GetTempPath(), "h11kami-" + Guid.NewGuid().ToString("N"));

    public KamiTests()
    {
        Host.Reset(dataPath);
    }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>Boots to Home, taps the Kami game (unlocked as the unlock dialog would) and waits for the
    /// board it opens: the first level of the first section, as a new player's first tap plays.</summary>
    static BaseKamiGame PlayFromHome()
    {
        Start.Scenes.Register();
        Host.LoadFirstScene("GameLauncher");
        Transform item = null;
        Assert.True(Host.RunUntil(() =>
        {
            HomeView home = UnityEngine.Object.FindObjectOfType<HomeView>();
            item = home == null ? null : home.group.transform.Find("KAMI");
            return item != null;
        }, 30));
        GameData.Instance.mGameUnlockData.DoUnlockGame("KAMI", enUnlockGameType.buy);
        item.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<KamiItem>().Length == 290, 30));
        return UnityEngine.Object.FindObjectOfType<BaseKamiGame>();
    }

    static KamiItem ItemAt(int x, int y)
    {
        return Array.Find(UnityEngine.Object.FindObjectsOfType<KamiItem>(), i => i.Point.Equals(new Kami.Point(x, y)));
    }

    [Fact]
    public void LevelPlayedFromHomeShowsItsPackedColours()
    {
        BaseKamiGame game = PlayFromHome();

        // kami_1 level 1: the left five columns in the palette's first colour, the rest in its second.
        Color[] palette = game.kamiConfigs.colorArrays[0].colors;
        List<Color> colors = game.GetItemColors();
        Assert.Equal(290, colors.Count);
        for (int i = 0; i < colors.Count; i++)
        {
            Assert.Equal(i / 29 < 5 ? palette[0] : palette[1], colors[i]);
        }
    }

    [Fact]
    public void TapFillsTheWholeSameColourRegionAndRecordsAStep()
    {
        BaseKamiGame game = PlayFromHome();
        Color[] palette = game.kamiConfigs.colorArrays[0].colors;
        game.CurrentColor = palette[2];

        Input.SetMousePosition(Camera.main.WorldToScreenPoint(ItemAt(2, 14).transform.position));
        Input.SetMouseButton(0, true);
        Host.Step();
        Input.SetMouseButton(0, false);
        Assert.True(Host.RunUntil(() => ItemAt(2, 14).OriginalColor == palette[2], 5));

        List<Color> colors = game.GetItemColors();
        for (int i = 0; i < colors.Count; i++)
        {
            Assert.Equal(i / 29 < 5 ? palette[2] : palette[1], colors[i]);
        }
        KamiUserStep step = Assert.Single(StepsOf(game));
        Assert.Equal(palette[2], step.color);
        Assert.Equal(new Kami.Point(2, 14), step.point);
    }

    /// <summary>The board's recorded steps (kept for its subclasses).</summary>
    static Stack<KamiUserStep> StepsOf(BaseKamiGame game)
    {
        var field = typeof(BaseKamiGame).GetField("userSteps", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        return (Stack<KamiUserStep>)field.GetValue(game);
    }

    [Fact]
    public void PackingAndUnpackingALevelGivesItBack()
    {
        BaseKamiGame game = PlayFromHome();
        KamiConfigs configs = game.kamiConfigs;
        // The board's level redrawn in palette 1 with holder cells, and one step.
        var level = new KamiLevel
        {
            colorArrayIndex = 1,
            itemColors = game.GetItemColors().ConvertAll(c => c == configs.colorArrays[0].colors[0] ? configs.holderColor : configs.colorArrays[1].colors[3]),
            userSteps = new List<KamiUserStep> { new KamiUserStep { color = configs.colorArrays[1].colors[0], point = new Kami.Point(9, 28) } }
        };

        KamiLevelZip zip = JsonUtility.FromJson<KamiLevelZip>(JsonUtility.ToJson(Kami.GameUtils.CompressKamiLevel(level, game)));
        KamiLevel back = Kami.GameUtils.DecompressKamiLevel(zip, game);

        Assert.Equal(1, back.colorArrayIndex);
        Assert.Equal(level.itemColors, back.itemColors);
        Assert.Single(back.userSteps);
        Assert.Equal(level.userSteps[0].color, back.userSteps[0].color);
        Assert.Equal(level.userSteps[0].point, back.userSteps[0].point);
    }
}
