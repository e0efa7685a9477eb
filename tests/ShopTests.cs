using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class ShopTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();
    readonly ITestOutputHelper output;
    public ShopTests(ITestOutputHelper o) { output = o; }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    static T Shown<T>(UIType type) where T : Component
    {
        GameObject ui = UIManager.Instance.GetSingleUI(type, false);
        return ui != null && ui.activeInHierarchy ? ui.GetComponent<T>() : null;
    }
    static object F(object o, string n) { for (Type t = o.GetType(); t != null; t = t.BaseType) { var f = t.GetField(n, BindingFlags.Instance|BindingFlags.NonPublic|BindingFlags.Public); if (f != null) return f.GetValue(o);} return null; }

    void Dump()
    {
        foreach (string l in Host.Log) if (l.StartsWith("Exception") || l.StartsWith("Error") || l.StartsWith("[UI]") || l.StartsWith("[Ads]")|| l.StartsWith("[IAP]")) output.WriteLine(l.Length > 1500 ? l.Substring(0, 1500) : l);
        Host.Log.Clear();
        output.WriteLine("   coin " + GameData.GetPlayerData().Coin + " stack " + string.Join(",", ((List<BaseContext>)F(ContextManager.Instance, "mContexts")).Select(c => c.ViewType.Name)));
    }

    string Landed(SlotComponent reel)
    {
        foreach (SlotCell c in reel.GetComponentsInChildren<SlotCell>())
            if (c.gameObject.activeInHierarchy && Math.Abs((float)F(c, "currentPosition") - 0.5f) < 0.01f) return ((Text)F(c, "txtName")).text;
        return null;
    }

    [Fact]
    public void Explore3()
    {
        HomeView home = Boot.ToHome(dataPath);
        Host.Run(3);
        Shown<NewPlayerRewardsView>(UIType.NewPlayerRewardsView).OnBtnClamClicked();
        Host.Run(3);
        int price = ServerConfig.Instance.ServerData.gameUnclock.GetUnlockGameCoin("NUMBERLINK");
        GameData.GetPlayerData().AddCoin(price, enCoinChangeType.unlock, true);
        Host.Run(3);
        Dump();
        Boot.GameItem(home, GameType.NUMBERLINK).GetComponent<Button>().onClick.Invoke();
        Host.Run(1);
        Dump();
        Shown<UnLockGameView>(UIType.UnLockGameView).OnBtnUnlockGameClicked();
        Host.Run(2);
        Dump();
        output.WriteLine("price " + price + " unlocked " + GameData.GetGameUnLockData().IsUnlock("NUMBERLINK") + " home gift icon " + ((Image)F(home, "statuImage").GetType().GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(typeof(Image)).Invoke(F(home, "statuImage"), null)).sprite?.name);
        Shown<UnLockNewGameView>(UIType.UnLockNewGameView).OnBtnPlayGameClicked();
        Assert.True(Host.RunUntil(() => Shown<GameView>(UIType.GameView) != null && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "NumberLinkGame", 10));
        Host.Run(2);
        Dump();
        GameView hud = Shown<GameView>(UIType.GameView);
        ((Button)F(hud, "btnVideo")).onClick.Invoke();
        Host.Run(2);
        Dump();
    }

    [Fact]
    public void Explore2()
    {
        HomeView home = Boot.ToHome(dataPath); typeof(LogUtil).GetField("showLog", BindingFlags.Static|BindingFlags.NonPublic|BindingFlags.Public).SetValue(null, true);
        Host.Run(3);
        Shown<NewPlayerRewardsView>(UIType.NewPlayerRewardsView).OnBtnClamClicked();
        Host.Run(3);
        Dump();
        output.WriteLine(string.Join(" ", ServerConfig.Instance.ServerData.timedReward.rewards.Select(r => r.rewardStr + ":" + r.weight)));
        home.OnBtnTimeRewardClicked();
        Host.Run(2);
        SlotView slot = Shown<SlotView>(UIType.SlotView);
        slot.OnBtnSpinClicked();
        for (int k = 0; k < 8; k++) { Host.Run(0.5f); output.WriteLine(k + " " + Landed((SlotComponent)F(slot,"s1")) + " " + Landed((SlotComponent)F(slot,"s2")) + " " + Landed((SlotComponent)F(slot,"s3")) + " coin " + GameData.GetPlayerData().Coin); }
        Dump();
        output.WriteLine("---- section");
        GameData.GetPlayerData().AddCoin(1000, enCoinChangeType.unlock, true);
        LevelManager.gameType = GameType.TANGRAM;
        for (int i = 0; i < 3; i++) GameData.SetLevelCompleted(GameType.TANGRAM, 1, i);
        ContextManager.Instance.Push(new SectionSelectContext());
        Host.Run(2);
        Dump();
        ContextManager.Instance.Push(new UnLockSectionContext(2));
        Host.Run(1);
        var us = Shown<UnLockSectionView>(UIType.UnLockSectionView);
        us.OnBtnWatchVideoClicked();
        Host.Run(3);
        Dump();
        output.WriteLine("sec trial " + GameData.GetTempSectionUnlockData().IsUnlock("2") + " lock " + GameLockData.Instance.IsLock(GameType.TANGRAM, 2));
        ContextManager.Instance.PopAll();
        ContextManager.Instance.Push(new HomeContext());
        ContextManager.Instance.Push(new UnLockSectionContext(2));
        Host.Run(1);
        us = Shown<UnLockSectionView>(UIType.UnLockSectionView);
        us.OnBtnUnlockSectionClicked();
        Host.Run(2);
        Dump();
        output.WriteLine("sec trial " + GameData.GetTempSectionUnlockData().IsUnlock("2") + " lock " + GameLockData.Instance.IsLock(GameType.TANGRAM, 2));
        output.WriteLine("---- dialogs");
        foreach (BaseContext c in new BaseContext[] { new HavingFunContext(), new DiscountContext(), new NewFeaturesContext(), new FaceboolFollowContext(), new RateusContext(), new VideoLoadingContext(() => output.WriteLine("loading closed")) })
        { ContextManager.Instance.Push(c); Host.Run(0.5f); }
        Dump();
        Shown<VideoLoadingView>(UIType.VideoLoadingView).OnClose();
        Shown<RateusView>(UIType.RateusView).OnBtnRateusClicked();
        Host.Run(1);
        Dump();
        output.WriteLine("---- promo");
        ContextManager.Instance.PopAll();
        ContextManager.Instance.Push(new HomeContext());
        ContextManager.Instance.Push(new VideoADPromoViewContext());
        Host.Run(1);
        int before = GameData.GetPlayerData().Coin;
        Shown<VideoADPromoView>(UIType.VideoADPromoView).WatchVideoAd();
        Host.Run(2);
        Dump();
        output.WriteLine("promo paid " + (GameData.GetPlayerData().Coin - before));
    }

    [Fact]
    public void Explore()
    {
        HomeView home = Boot.ToHome(dataPath); typeof(LogUtil).GetField("showLog", BindingFlags.Static|BindingFlags.NonPublic|BindingFlags.Public).SetValue(null, true);
        Host.Run(3);
        Dump();
        output.WriteLine("---- newplayer");
        var np = Shown<NewPlayerRewardsView>(UIType.NewPlayerRewardsView);
        output.WriteLine("days " + np.dayItems.Length + " " + NewPlayerRewardLogic.Instance.GetRewards());
        np.OnBtnWatchVideoClicked();
        Host.Run(5);
        Dump();
        output.WriteLine("---- shop");
        home.OnBtnGoldClicked();
        Host.Run(2);
        Dump();
        ShopView shop = Shown<ShopView>(UIType.ShopView);
        foreach (Transform t in shop.shopContent) output.WriteLine(" item " + t.name + " " + string.Join(",", t.GetComponents<Component>().Select(c => c.GetType().Name)) + " " + (t.GetComponent<ShopItem>() ? t.GetComponent<ShopItem>().title.text + " " + t.GetComponent<ShopItem>().price.text : ""));
        shop.shopContent.GetComponentsInChildren<ShopItem>()[1].OnBuyClick();
        Host.Run(2);
        Dump();
        output.WriteLine("---- video");
        shop.shopContent.GetComponentInChildren<VideoADButton>().videoButton.onClick.Invoke();
        Host.Run(3);
        Dump();
        output.WriteLine("---- slot");
        home.OnBtnTimeRewardClicked();
        Host.Run(2);
        Dump();
        SlotView slot = Shown<SlotView>(UIType.SlotView);
        output.WriteLine("same reels " + (F(slot,"s1") == F(slot,"s2")));
        slot.OnBtnSpinClicked();
        Host.Run(10);
        Dump();
        output.WriteLine("double " + ((GameObject)F(slot,"panelDouble")).activeInHierarchy + " slot shown " + (Shown<SlotView>(UIType.SlotView) != null));
        slot.OnBtnWatchVideoClicked();
        Host.Run(2);
        slot.OnBtnSpinClicked();
        Host.Run(10);
        Dump();
        output.WriteLine("---- unlock");
        GameData.GetPlayerData().AddCoin(-GameData.GetPlayerData().Coin + 10, enCoinChangeType.unlock, true);
        Host.Run(3);
        home.LocalteTheUnlockGameType(GameType.NUMBERLINK);
        Host.Run(2);
        Dump();
        var ug = Shown<UnLockGameView>(UIType.UnLockGameView);
        ug.OnBtnUnlockGameClicked();
        Host.Run(2);
        Dump();
        Shown<ShopView>(UIType.ShopView).OnBack();
        Host.Run(4);
        Dump();
        ug.OnBtnWatchVideoClicked();
        Host.Run(4);
        Dump();
        output.WriteLine("trial " + GameData.GetTempGameUnlockData().IsUnlock("NUMBERLINK") + " scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
