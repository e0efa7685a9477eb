using System;
using System.Linq;
using FancyScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>The scene table's shop, slot machine, unlock and reward views: what their prefabs hold
    /// that no code looks up, and their own parts where filling would hand them another view's
    /// (see Scenes.cs).</summary>
    public static partial class Scenes
    {
        static void ShopViews()
        {
            // The shop's rows are prefabs of their own (not children of the view, which would wake and
            // answer the videos too); the video row is the shop's rewarded-video button. The tag
            // sprites carry the names the row reads. Added to the coin-pack pictures of Scenes.Game.cs.
            Action<GameObject> packs = Host.Prefabs["View/ShopView"];
            Host.Prefabs["View/ShopView"] = go =>
            {
                packs(go);
                ShopView view = go.GetComponent<ShopView>();
                view.shopItemPrefab = Resources.Load<GameObject>("View/ShopItem");
                view.shopPoroItemPrefab = Resources.Load<GameObject>("View/ShopPoroItem");
                view.shopVideoItemPrefab = Resources.Load<GameObject>("View/ShopVideoItem");
                view.spriteHot = Resources.Load<Sprite>("Shop/shop_item_hot");
                view.spriteBest = Resources.Load<Sprite>("Shop/shop_item_best");
                Bind(view, view.OnBack, "btnBack");
                // Restore has two listeners: the view's and the store's.
                Bind(view, view.OnRestoreClick, "btnRestore").onClick.AddListener(IAPManager.instance.RestoreButtonClick);
            };
            Host.Prefabs["View/ShopItem"] = go =>
            {
                ShopItem item = go.AddComponent<ShopItem>();
                Bind(item, item.OnBuyClick);
            };
            Host.Prefabs["View/ShopPoroItem"] = go =>
            {
                ShopPoroItem item = go.AddComponent<ShopPoroItem>();
                Bind(item, item.OnBuyClick);
            };
            Host.Prefabs["View/ShopMessageView"] = go =>
            {
                ShopMessageView view = go.AddComponent<ShopMessageView>();
                Bind(view, view.OnOK);
                Bind(view, view.OnClose);
            };
            Host.Prefabs["View/VideoADPromoView"] = go =>
            {
                VideoADPromoView view = go.AddComponent<VideoADPromoView>();
                Bind(view, view.WatchVideoAd);
                Bind(view, view.Close);
            };
            Host.Prefabs["View/VideoLoadingView"] = go =>
            {
                VideoLoadingView view = go.AddComponent<VideoLoadingView>();
                Bind(view, view.OnClose);
            };
            Host.Prefabs["View/ShopVideoItem"] = go =>
            {
                go.AddComponent<ShopVideoADItem>();
                go.AddComponent<VideoADButton>().videoFrom = VideoClickFrom.shop;
            };

            // The game page's video button, which gives a free hint.
            Action<GameObject> hud = Host.Prefabs["View/GameView"];
            Host.Prefabs["View/GameView"] = go =>
            {
                hud(go);
                VideoADButton video = ViewChild<VideoADButton>(go, "btnVideo");
                video.videoFrom = VideoClickFrom.gamepage;
                video.videoButton = video.gameObject.AddComponent<Button>();
                video.gameObject.AddComponent<Image>();
                Set(go.GetComponent<GameView>(), "btnVideo", video.videoButton);
            };

            // The slot machine: three reels of its own, its own coin counter and reward icon.
            Host.Prefabs["View/SlotView"] = go =>
            {
                SlotView view = go.AddComponent<SlotView>();
                Set(view, "s1", Reel(go, "s1"));
                Set(view, "s2", Reel(go, "s2"));
                Set(view, "s3", Reel(go, "s3"));
                Set(view, "goldInfoUI", ViewChild<GoldInfoUI>(go, "goldInfoUI"));
                Set(view, "oneSprite", Icon(go, "oneSprite"));
                Bind(view, view.OnBtnSpinClicked, "btnSpinAnimator");
                Bind(view, view.OnBtnWatchVideoClicked);
                Bind(view, view.OnBtnNoClicked);
                Bind(view, view.OnBtnCoinClicked);
            };

            // The unlock pop-ups' game icons and the daily gift's reward icon and days (one per reward,
            // with the small reward pictures by name).
            // The unlock pop-ups' coin unlock is their unlockObject.
            Host.Prefabs["View/UnLockGameView"] = go =>
            {
                UnLockGameView view = go.AddComponent<UnLockGameView>();
                Set(view, "statuImage", Icon(go, "statuImage"));
                Bind(view, view.OnBtnUnlockGameClicked, "unlockObject");
                Bind(view, view.OnBtnWatchVideoClicked, "btnVideo");
                Bind(view, view.OnBtnEnterClicked, "btnEnter");
                Bind(view, view.OnBtnCloseClicked);
            };
            Host.Prefabs["View/UnLockSectionView"] = go =>
            {
                UnLockSectionView view = go.AddComponent<UnLockSectionView>();
                Set(view, "statuImage", Icon(go, "statuImage"));
                Bind(view, view.OnBtnUnlockSectionClicked, "unlockObject");
                Bind(view, view.OnBtnWatchVideoClicked, "btnVideo");
                Bind(view, view.OnBtnEnterClicked, "btnEnter");
                Bind(view, view.OnBtnCloseClicked);
            };
            Host.Prefabs["View/UnLockNewGameView"] = go =>
            {
                UnLockNewGameView view = go.AddComponent<UnLockNewGameView>();
                Set(view, "StatuImage", Icon(go, "StatuImage"));
                Bind(view, view.OnBtnPlayGameClicked);
                Bind(view, view.OnBtnCloseClicked);
            };
            Host.Prefabs["View/NewPlayerRewardsView"] = go =>
            {
                NewPlayerRewardsView view = go.AddComponent<NewPlayerRewardsView>();
                Bind(view, view.OnBtnClamClicked);
                Bind(view, view.OnBtnWatchVideoClicked);
                Bind(view, view.OnBtnCoinClicked);
                view.oneSprite = Icon(go, "oneSprite");
                int days = MonoSingleton<ServerConfig>.Instance.GetServerData().newPlayerReward.GetRewards().Count;
                view.dayItems = Enumerable.Range(0, days).Select(i => ViewChild<NewPlayerDayItem>(go, "day" + i)).ToArray();
                view.rewardSprites = LocalGlobalSetting.UIRewardsIco.Values.Select(Resources.Load<Sprite>).ToArray();
            };
        }

        /// <summary>A slot reel: its scroll view and the controller both move, and the cell the view
        /// copies (a SlotCell with its reward icon).</summary>
        static SlotComponent Reel(GameObject view, string name)
        {
            SlotComponent reel = ViewChild<SlotComponent>(view, name);
            SlotScrollView scroll = ViewChild<SlotScrollView>(reel.gameObject, "scrollView");
            ScrollPositionController controller = scroll.gameObject.AddComponent<ScrollPositionController>();
            SlotCell cell = ViewChild<SlotCell>(scroll.gameObject, "cell");
            Set(cell, "imgRewardIco", Icon(cell.gameObject, "imgRewardIco"));
            Set(scroll, "scrollPositionController", controller);
            Set(scroll, "cellBase", cell.gameObject);
            Set(reel, "scrollView", scroll);
            Set(reel, "scrollPositionController", controller);
            return reel;
        }

        /// <summary>A child image that switches sprites by name.</summary>
        static StatuImage Icon(GameObject parent, string name)
        {
            StatuImage icon = ViewChild<StatuImage>(parent, name);
            icon.gameObject.AddComponent<Image>();
            return icon;
        }
    }
}
