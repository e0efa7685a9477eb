/*
 * Constant scene and layer names, timer values, outside links and lookup tables for the UI:
 * per-game view data, a game item palette, reward icon names and section colors keyed by tier name
 * and index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Blendoku;

public class LocalGlobalSetting
{
    public const string SCENE_HOME = "Home";
    public const string SCENE_LAUNCHER = "GameLauncher";
    public const string SCENE_LOADING = "Loading";

    public const string LAYER_FORWARD_UI = "ForwardUI";
    public const string DIALOG_UI = "DialogUI";

    /// <summary>
    /// These evaluate to 3600 and to 900; the first is a double and the other two are ints.
    /// </summary>
    public const double HALF_OFF_OVERTIME = 1 * 60 * 60;
    public const int DISCOUNT_INTERVAL_TIME = 15 * 60;
	public const int RATEUS_INTERVAL_TIME = 15 * 60;

    /// <summary>
    /// Each getter returns the same fixed string on every call; this one points to the app's Google
    /// Play listing.
    /// </summary>
    public static String RATEUS_URL
    {
        get { return "https://play.google.com/store/apps/details?id=com.solvario.puzzlebox.puzzles"; }
    }
    /// <summary>
    /// Link used for sharing.
    /// </summary>
    public static String SHARE_URL // 分享地址
    {
        get { return "http://www.games-site.example/to/puzzlebox"; }
    }
    /// <summary>
    /// Link to the game's social media page.
    /// </summary>
    public static String FACEBOOK_URL
    {
        get { return "https://www.facebook.com/example-puzzle-page"; }
    }

    /// <summary>
    /// Each of the 13 game types maps to view data made of a name key, a theme color parsed from an
    /// RGBA hex string and a third name string; reading a type absent from this table with the
    /// indexer throws KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<GameType, GameTypeVewData> UIGameInfo = new Dictionary<GameType, GameTypeVewData>
    {
		{ GameType.FLOW, new GameTypeVewData("connect", ColorUtil.HexToColor("55c052ff"), "katong-connect") },
		{ GameType.TANGRAM, new GameTypeVewData("tangram",  ColorUtil.HexToColor("e6477fff"), "katong-tangram") },
		{ GameType.PLUMBER, new GameTypeVewData("plumber",  ColorUtil.HexToColor("ec8349ff"), "katong-plumber") },
		{ GameType.ESCAPE, new GameTypeVewData("escape",  ColorUtil.HexToColor("1eb4d4ff"), "katong-escape") },
		{ GameType.UNROLLBALL, new GameTypeVewData("rolling-ball", ColorUtil.HexToColor("dd58ccff"), "katong-rolling-ball") },
		{ GameType.BLOCKS, new GameTypeVewData("blocks",  ColorUtil.HexToColor("f2b512ff"), "katong-blocks") },
		{ GameType.ONESTROKE, new GameTypeVewData("onestroke",  ColorUtil.HexToColor("a24ed2ff"), "katong-onestroke") },
		{ GameType.FILL, new GameTypeVewData("fill",  ColorUtil.HexToColor("f165a0ff"), "katong-fill") },
		{ GameType.NUMBERLINK, new GameTypeVewData("number-link",  ColorUtil.HexToColor("646fdfff"), "katong-number-link") },
		{ GameType.BLENDOKU, new GameTypeVewData("huedoku", ColorUtil.HexToColor("99c835ff"), "katong-huedoku") },
		{ GameType.DOTLINE, new GameTypeVewData("waveline",  ColorUtil.HexToColor("27b491ff"), "katong-waveline") },
		{ GameType.SUDOKU, new GameTypeVewData("sudoku",  ColorUtil.HexToColor("725dcbff"), "katong-sudoku") },
		{ GameType.KAMI, new GameTypeVewData("kami",  ColorUtil.HexToColor("4194dbff"), "katong-kami") },

    };

    /// <summary>
    /// The same 13 colors used in UIGameInfo, arranged in a different order for indexing by
    /// position.
    /// </summary>
    private static readonly List<Color> GameItemColor = new List<Color>
    {
       ColorUtil.HexToColor("e6477fff"),
       ColorUtil.HexToColor("ec8349ff"),
       ColorUtil.HexToColor("f2b512ff"),
       ColorUtil.HexToColor("99c835ff"),
       ColorUtil.HexToColor("55c052ff"),
       ColorUtil.HexToColor("f165a0ff"),
       ColorUtil.HexToColor("dd58ccff"),
       ColorUtil.HexToColor("a24ed2ff"),
       ColorUtil.HexToColor("725dcbff"),
       ColorUtil.HexToColor("646fdfff"),
       ColorUtil.HexToColor("4194dbff"),
       ColorUtil.HexToColor("1eb4d4ff"),
       ColorUtil.HexToColor("27b491ff")
    };

    public static Color GetGameItemColor(int index)
    {
        // An index past the end falls back to the first color: with 13 entries, index 12 gets the
        // last color and index 13 gets the first.
        return GameItemColor.Count > index ? GameItemColor[index] : GameItemColor[0];
    }


    /// <summary>
    /// Reward keys map to icon names; "coin3" appears only in this table, so a lookup of it in the
    /// big icon table below fails.
    /// </summary>
    public static readonly Dictionary<string, string> UIRewardsIco = new Dictionary<string, string>
    {
        { "coin0", "gift-coins-1" },
        { "coin1", "gift-coins-2" },
        { "coin2", "gift-coins-3" },
        { "coin3", "commodity3" },
        { "halfOff", "gift-free50" },
        { "oneMore", "gift-palyagain-coins" },
        { "xp", "gift-xp" }
      
    };
    /// <summary>
    /// Larger icons for the same reward keys, without "coin3".
    /// </summary>
    public static readonly Dictionary<string, string> UIRewardsBigIco = new Dictionary<string, string>
    {
        { "coin0", "gift-big-coins-1" },
        { "coin1", "gift-big-coins-2" },
        { "coin2", "gift-big-coins-3" },
        { "halfOff", "gift-big-free50" },
        { "oneMore", "gift-big-palyagain-coins" },
        { "xp", "gift-big-xp" }
    };

    /// <summary>
    /// Keys join a tier name and an index from 0 to 2, giving 15 entries over five tiers; lookups
    /// need the exact uppercase text and the single space.
    /// </summary>
    public static readonly Dictionary<string, Color> sectionItemColor = new Dictionary<string, Color>
    {
        { "NOVICE 0", ColorUtil.HexToColor("99c835ff")},
        { "NOVICE 1", ColorUtil.HexToColor("55c052ff")},
        { "NOVICE 2", ColorUtil.HexToColor("27b491ff")},
        { "REGULAR 0", ColorUtil.HexToColor("1eb4d4ff")},
        { "REGULAR 1", ColorUtil.HexToColor("4194dbff")},
        { "REGULAR 2", ColorUtil.HexToColor("2b7cd8ff")},
        { "ADVANCED 0", ColorUtil.HexToColor("f2b512ff")},
        { "ADVANCED 1", ColorUtil.HexToColor("f6921dff")},
        { "ADVANCED 2", ColorUtil.HexToColor("ec7534ff")},
        { "EXPERT 0", ColorUtil.HexToColor("f165a0ff")},
        { "EXPERT 1", ColorUtil.HexToColor("dd58ccff")},
        { "EXPERT 2", ColorUtil.HexToColor("e6477fff")},
        { "MASTER 0", ColorUtil.HexToColor("a24ed2ff")},
        { "MASTER 1", ColorUtil.HexToColor("725dcbff")},
        { "MASTER 2", ColorUtil.HexToColor("646fdfff")},
    };
}
