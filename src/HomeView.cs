/*
 * Holds per-game-type display data, two icon names and a background color, and the context that
 * opens the home screen.
 */
using UnityEngine;
using Pelvavik;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public struct GameTypeVewData
{
    public string IcoName;
    public string KtIcoName;  //克拉符类型
    public Color BgColor;
    public GameTypeVewData(string icoName,Color color,string ktIcoName)
    {
        IcoName = icoName;
        BgColor = color;
        KtIcoName = ktIcoName;
    }
}

public class HomeContext : BaseContext
{
    public List<ResponseGameInfo> gameInfos;
    public HomeContext() : base(UIType.HomeView)
    {
        // The game list is fetched once, when the context is built.
        InitGameInfo();
    }

    private void InitGameInfo()
    {
        gameInfos = GameConfig.GetGames();
    }
}
