/*
 * Drives the shop, the game unlock pop-up and the slot machine through taps from Home, stepping
 * the engine with Host after each tap. ShopFromHome boots, claims the daily gift and taps the coin
 * button. Shop then waits a step and returns the shown ShopView, and Pack picks one of its items
 * by product id. Purchases go through IAPManager, and the static
 * StandardPurchasingModule.AnswerPaidForTests flag decides whether they are paid. Balances come
 * from the saved player data through Coins, so they can be compared before and after a tap.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Pelvavik;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>The shop with its store and video, the game unlock pop-up and the slot machine, from Home.</summary>
[Collection("Engine")]
public class ShopTests : IDisposable
{
    readonly string dataPath = Boot.NewDataPath();

    public void Dispose()
    {
        // Static and shared by every test, so it is reset to unpaid. The unpaid test relies on
        // that default because it never sets the flag.
        StandardPurchasingModule.AnswerPaidForTests = false;
        Directory.Delete(dataPath, true);
    }

    static int Coins
    {
        // Read fresh from GameData on each access, so a value taken before a tap still compares
        // with the balance after it.
        get { return GameData.GetPlayerData().Coin; }
    }

    /// <summary>Home after the daily gift, then its coin button: the shop.</summary>
    ShopView ShopFromHome()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        Boot.Tap(home, "OnBtnGoldClicked");
        return Shop();
    }

    static ShopView Shop()
    {
        // Gives the view opened by the previous tap one unit of engine time before Boot.Shown
        // looks it up.
        Host.Run(1);
        ShopView shop = Boot.Shown<ShopView>(UIType.ShopView);
        Assert.NotNull(shop);
        return shop;
    }

    static ShopItem Pack(ShopView shop, string id)
    {
        // Single fails the test if no item, or more than one item, sells the id.
        return shop.shopContent.GetComponentsInChildren<ShopItem>().Single(item => item.HasProduct(id));
    }

    /// <summary>Taps a locked game on Home; returns its unlock pop-up.</summary>
    static UnLockGameView Unlock(HomeView home, GameType type)
    {
        // Fires the Button's onClick directly, the way a tap on the game tile would.
        Boot.GameItem(home, type).GetComponent<Button>().onClick.Invoke();
        Host.Run(1);
        UnLockGameView unlock = Boot.Shown<UnLockGameView>(UIType.UnLockGameView);
        Assert.NotNull(unlock);
        return unlock;
    }

    [Fact]
    public void APurchaseIsAnsweredUnpaidGrantsNothingAndReportsTheFailure()
    {
        ShopView shop = ShopFromHome();
        Assert.Equal(new[] { "$1.99", "$1.99", "$4.99", "$9.99", "$19.99" }, shop.shopContent.GetComponentsInChildren<ShopItem>().Select(item => item.price.text));
        PurchaseFailureReason? failure = null;
        // Only the failure callback records anything. With two purchases it ends up holding the
        // reason of the later one.
        IAPManager.instance.RegisterPurchaseEvent(product => { }, reason => failure = reason);
        int coins = Coins;

        // Both taps go in before the engine runs, so neither answer can close the shop before the
        // second tap.
        Boot.Tap(Pack(shop, IAPConfig.ID_240_COIN), "OnBuyClick");
        Boot.Tap(Pack(shop, IAPConfig.ID_REMOVE_AD), "OnBuyClick");
        Host.Run(1);

        Assert.Equal(PurchaseFailureReason.PaymentDeclined, failure);
        Assert.Equal(coins, Coins);
        Assert.False(GameData.HasBoughtNoAd());
        // After a declined answer the loading view is gone and the shop stays open.
        Assert.Null(Boot.Shown<ShopLoadingView>(UIType.ShopLoadingView));
        Assert.NotNull(Boot.Shown<ShopView>(UIType.ShopView));
    }

    [Fact]
    public void APaidPurchaseAddsItsCoinsAndClosesTheShop()
    {
        ShopView shop = ShopFromHome();
        int coins = Coins;
        // Set after the shop opens, so only this purchase is answered paid.
        StandardPurchasingModule.AnswerPaidForTests = true;

        Boot.Tap(Pack(shop, IAPConfig.ID_660_COIN), "OnBuyClick");
        Host.Run(2);

        Assert.Equal(coins + 660, Coins);
        Assert.Null(Boot.Shown<ShopView>(UIType.ShopView));
    }

    [Fact]
    public void AShopVideoPaysItsRewardOnceAndClosesTheShop()
    {
        ShopView shop = ShopFromHome();
        int coins = Coins, videos = GameData.GetVideoADCountForToday();

        shop.shopContent.GetComponentInChildren<VideoADButton>().videoButton.onClick.Invoke();
        Host.Run(2);

        Assert.Equal(coins + ServerConfig.Instance.ServerData.adsettings.videoReward, Coins);
        // Each rewarded shop video uses up one of today's video count.
        Assert.Equal(videos - 1, GameData.GetVideoADCountForToday());
        Assert.Null(Boot.Shown<ShopView>(UIType.ShopView));
    }

    [Fact]
    public void UnlockingAGameTakesItsPriceOrWithTooFewCoinsOpensTheShopThatReportsPurchasesFromThere()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        // The balance expected after paying NUMBERLINK's price. Say 300 coins less a price of 200
        // leaves 100. It is reused below to show that the failed KAMI unlock costs nothing.
        int coins = Coins - ServerConfig.Instance.ServerData.gameUnclock.GetUnlockGameCoin("NUMBERLINK");

        Boot.Tap(Unlock(home, GameType.NUMBERLINK), "unlockObject");
        Host.Run(1);
        Assert.Equal(coins, Coins);
        Assert.True(GameData.GetGameUnLockData().IsUnlock("NUMBERLINK"));
        // The new-game pop-up has to close before the next game tile is tapped.
        Boot.Tap(Boot.Shown<UnLockNewGameView>(UIType.UnLockNewGameView), "OnBtnCloseClicked");
        Host.Run(1);

        // The balance left here is below KAMI's price, so its unlock button opens the shop
        // instead.
        UnLockGameView unlock = Unlock(home, GameType.KAMI);
        Boot.Tap(unlock, "unlockObject");
        Boot.Tap(Shop(), "btnBack");
        // Leaving the shop brings up a video offer, which has to be closed before the balance is
        // checked.
        Assert.True(Host.RunUntil(() => Boot.Shown<VideoADPromoView>(UIType.VideoADPromoView) != null, 5), "no video offer after the shop");
        Boot.Tap(Boot.Shown<VideoADPromoView>(UIType.VideoADPromoView), "Close");
        Host.Run(1);
        Assert.Equal(coins, Coins);
        Assert.False(GameData.GetGameUnLockData().IsUnlock("KAMI"));

        Boot.Tap(unlock, "unlockObject");
        Boot.Tap(Pack(Shop(), IAPConfig.ID_240_COIN), "OnBuyClick");
        // A purchase started from a shop that was opened by the unlock pop-up is tagged with
        // IAPFrom.other.
        Assert.Equal(IAPFrom.other, Boot.Field<IAPFrom>(IAPManager.instance, "iAPFrom"));
    }

    /// <summary>The reward string of the cell a reel has stopped on (the one at the middle).</summary>
    static string Landed(SlotComponent reel)
    {
        // A cell counts as landed when it is active and its currentPosition is within float
        // tolerance of 0.5. Single fails if no cell or several cells qualify.
        SlotCell cell = reel.GetComponentsInChildren<SlotCell>().Single(c => c.gameObject.activeInHierarchy && Mathf.Approximately(Boot.Field<float>(c, "currentPosition"), 0.5f));
        return Boot.Field<Text>(cell, "txtName").text;
    }

    [Fact]
    public void TheSlotPaysTheRewardItLandsOnAndOnceMoreAfterAVideo()
    {
        HomeView home = Boot.ToHome(dataPath);
        Boot.ClaimDailyGift();
        // Weight 1 for coin50 and 0 for every other reward forces every reel onto coin50. This
        // edits the shared server config in place.
        foreach (TimeRewardItem reward in ServerConfig.Instance.ServerData.timedReward.GetRewards())
            reward.weight = reward.rewardStr == "coin50" ? 1 : 0;
        Boot.Tap(home, "OnBtnTimeRewardClicked");
        Host.Run(1);
        SlotView slot = Boot.Shown<SlotView>(UIType.SlotView);
        // The extra-spin panel becomes active once the first spin has paid out.
        GameObject extraSpin = Boot.Field<GameObject>(slot, "panelDouble");
        int coins = Coins;

        Boot.Tap(slot, "btnSpinAnimator");
        Assert.True(Host.RunUntil(() => extraSpin.activeSelf, 10), "no extra spin offered");
        Assert.Equal(new[] { "coin50", "coin50", "coin50" }, new[] { "s1", "s2", "s3" }.Select(reel => Landed(Boot.Field<SlotComponent>(slot, reel))));
        Assert.Equal(coins + 50, Coins);

        // The video grants a second spin, and its panel opens at full scale.
        Boot.Tap(slot, "OnBtnWatchVideoClicked");
        Host.Run(1);
        Assert.Equal(Vector3.one, Boot.Field<GameObject>(slot, "panelNewPlayer").transform.localScale);
        Boot.Tap(slot, "btnSpinAnimator");
        Assert.True(Host.RunUntil(() => Boot.Shown<SlotView>(UIType.SlotView) == null, 10), "the slot stayed open");
        // 50 coins per spin over the two spins.
        Assert.Equal(coins + 100, Coins);
    }
}
