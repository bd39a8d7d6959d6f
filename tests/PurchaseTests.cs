/*
 * Tests the in-game purchase flows end to end: the diamond shop, the promotion offer and the
 * beginner gift. Each is bought first while the channel reports unpaid, then after
 * ChannelPlugin.PayNext queues a paid order. The server inherited from Served records every
 * request and can mark an order paid. Each test can also set it to send a bad signature, an
 * expired offer or custom packages. Replies take real time, so Until sleeps and advances frames
 * until a condition holds. Stats and Plus compare the hero's money, attack, defense and key counts
 * before and after a grant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.max.channel.sdk;
using JalvaTia;
using MaxChannelSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests : Served
{
    /// <summary>Frames, with real time between them for the server stand-in's replies, until done.</summary>
    internal static void Until(Play play, Func<bool> done)
    {
        // Polls at most 200 times, each time sleeping 20 ms of wall time and then running 0.05 s
        // of game time, so a condition gets about 4 seconds of real time; the Assert.True after
        // the loop fails the test if the condition never became true.
        for (int i = 0; i < 200 && !done(); i++) { Thread.Sleep(20); play.Run("wait 0.05"); }
        Assert.True(done());
    }

    /// <summary>Money, attack, defense, yellow, blue and red keys.</summary>
    internal static int[] Stats(Play p) => new[] { p.Data.GetMoney(), p.Data.HeroAttack, p.Data.HeroDefense,
        p.Data.GetKeyCount(OpenDoor.KeyYellow), p.Data.GetKeyCount(OpenDoor.KeyBlue), p.Data.GetKeyCount(OpenDoor.KeyRed) };

    /// <summary>
    /// Adds b to a element by element; Zip stops at the shorter array, so callers pass six deltas
    /// in Stats order, e.g. Plus({100,10,10,0,0,0}, 1000,10,10,5,3,1) gives {1100,20,20,5,3,1}.
    /// </summary>
    internal static int[] Plus(int[] a, params int[] b) => a.Zip(b, (x, y) => x + y).ToArray();

    [Fact]
    public void J19_BuyingDiamondsUnpaidTellsTheBuyer_PaidIsValidatedGrantedAndTheOrderRemoved()
    {
        using var play = new Play();
        play.Run("click BtnShop", "click BtnRMB", "wait 0.1");
        // Splitting the tree dump on the cell name gives one more piece than there are cells, so
        // three cells give four pieces.
        Assert.Equal(3, Program.Look("RMB/Cells").Split("RMBCell(Clone)").Length - 1);
        // No order is queued with PayNext yet, so the channel answers unpaid: the charge request
        // is still logged, the buyer is told, and the balance stays at its starting 100.
        play.Run("click RMBCell(Clone)/BtnBuy");
        Assert.Contains(play.Log, l => l.StartsWith("TalkingData OnChargeRequest") && l.Contains("tower.diamond680"));
        Assert.Contains("Text (0,0) \"unpaid: ", Program.Look("Message"));
        Assert.Equal(100, play.Global.GetRMB());

        // Both steps are needed: PayNext makes the channel return this order id, and MarkPaid
        // makes the server confirm it during validation. The balance then reaches 100 + 680 = 780.
        ChannelPlugin.PayNext("paid-680");
        server.MarkPaid("paid-680");
        play.Run("click RMBCell(Clone)/BtnBuy");
        Until(play, () => play.Global.GetRMB() == 780);
        Assert.Contains("\"获得680钱币\"", Program.Look("Message"));
        Assert.Contains("\"780\"", Program.Look("RMB/TextRMB"));
        Assert.Contains("TalkingData OnChargeSuccess paid-680", play.Log);
        // After a validated grant, both the pending order list and the saved IAPOrder preference
        // are emptied, so nothing is left to revalidate at the next start.
        Assert.Empty(IAPManager.DefaultCenter.ListIAPData);
        Assert.Equal("", PlayerPrefs.GetString("IAPOrder"));

        // Keeps the balance text, destroys its panel as a scene change would, then changes the
        // balance. The change must neither fail on the destroyed panel nor rewrite the old text,
        // which still reads 780.
        var text = Program.Find("RMB/TextRMB").GetComponent<TMPro.TextMeshProUGUI>();
        UnityEngine.Object.Destroy(Program.Find("DiamondShop/RMB"));   // as on a scene change
        play.Run("wait 0.1");
        play.Global.ChangeRMB(-80);
        Assert.Equal("780", text.text);
    }

    [Fact]
    public void J20_TheOfferShowsItsButtonAndPanel_PaidGrantsEachPackageHidesItAndStaysBought()
    {
        using var play = new Play();
        play.NewGame();
        // The promotion button appears only after the server's activity reply has been handled,
        // hence Until rather than a fixed wait.
        Until(play, () => Program.Find("PromotionButton") != null);
        var button = Program.Find("PromotionButton").transform;
        Assert.Equal(96, Program.Find("PromotionButton/Btn").GetComponent<Image>().sprite.rect.width);
        play.Run("click PromotionButton/Btn");
        string panel = Program.Look("PromotionPanel");
        // The panel dump must show both prices and each package's icon and amount.
        foreach (var s in new[] { "OriginalPrice (0,0) \"30\"", "SalePrice (0,0) \"6\"", "[gold]", "\"+1000\"", "[key_red]", "\"X1\"" })
            Assert.Contains(s, panel);
        play.Run("click PromotionPanel/BtnBuy");
        Assert.Contains(play.Log, l => l.StartsWith("ChannelPlugin Pay promotion_test_001: unpaid"));

        // After the paid buy the deltas 1000, 10, 10, 5, 3, 1 apply to money, attack, defense and
        // yellow, blue and red keys, and the button and panel are removed.
        var before = Stats(play);
        ChannelPlugin.PayNext("promo-1");
        play.Run("click PromotionPanel/BtnBuy");
        Until(play, () => Program.Find("PromotionButton") == null);
        Assert.Equal(Plus(before, 1000, 10, 10, 5, 3, 1), Stats(play));
        Assert.Null(Program.Find("PromotionPanel"));
        play.Run("wait 0.5");
        Assert.Equal(1f, button.localScale.x);                          // its pulse stopped at scale 1

        // A restart on the same save folder must not show the bought offer again. It waits until
        // two /activity requests have been seen in all, then allows 300 ms and half a second of
        // frames for the reply to be handled.
        using var restart = new Play(play.Dir);
        Until(restart, () => server.Requests.Count(r => r.Contains("/activity")) == 2);
        Thread.Sleep(300);
        restart.Run("wait 0.5");
        Assert.Null(Program.Find("PromotionButton"));
    }

    [Fact]
    public void J21_TheGiftShowsItsCountsPulses_PaidGrantsItsContentsAndSendsPurchaseBeginnerGift()
    {
        using var play = new Play();
        play.NewGame();
        bool sent = false;
        // The listener sets sent when the PurchaseBeginnerGift notification is posted; Until waits
        // on it after the paid buy.
        NotificationDelegateCenter.DefaultCenter.addEventListener(UIBeginnerGift.PurchaseBeginnerGift, n => sent = true);
        play.Run("click BtnGift", "wait 0.4");
        string gift = Program.Look("BeginnerGift");
        foreach (var s in new[] { "Coin (0,0) \"+500\"", "Money (0,0) \"+60\"", "YellowKey (0,0) \"X5\"", "RedKey (0,0) \"X1\"" })
            Assert.Contains(s, gift);
        var buy = Program.Find("BeginnerGift/BtnBuy").transform;
        // A scale above 1.01 after 0.4 s open shows the buy button is pulsing.
        Assert.True(buy.localScale.x > 1.01f);
        play.Run("click BeginnerGift/BtnClose");
        float closed = buy.localScale.x;
        play.Run("wait 0.3");
        Assert.Equal(closed, buy.localScale.x);                         // the pulse stops while closed
        play.Run("click BtnGift", "wait 0.3");
        Assert.NotEqual(closed, buy.localScale.x);                      // and pulses again when reopened
        play.Run("click BeginnerGift/BtnBuy");
        Assert.Contains(play.Log, l => l.StartsWith("ChannelPlugin Pay tower.beginner: unpaid"));

        var before = Stats(play);
        ChannelPlugin.PayNext("gift-1");
        play.Run("click BeginnerGift/BtnBuy");
        Until(play, () => sent);
        // The paid gift adds 500 money, 10 attack, 10 defense, 5 yellow, 2 blue and 1 red keys,
        // and its 60 diamonds take the balance from 100 to 160.
        Assert.Equal(Plus(before, 500, 10, 10, 5, 2, 1), Stats(play));
        Assert.Equal(160, play.Global.GetRMB());
    }

    [Fact]
    public void J28_TheChargeConfigsChannelIsInitialisedAloneAndTheCallsReachTheChannelSdk()
    {
        using var play = new Play();
        var sdk = ChannelSDKPlugin.Instance;
        // The channel is initialised from the charge config with app id tower, and only that
        // config's channel object is created under ChannelSDK.
        Assert.Contains(play.Log, l => l.StartsWith("ChannelPlugin InitChannel {\"m_appid\":\"tower\""));
        Assert.NotNull(Program.Find("ChannelSDK/AiBei"));
        Assert.Null(Program.Find("ChannelSDK/WuFan"));
        Assert.Equal("渠道001", sdk.getChannelName());
        // Product prices are strings; an unknown product id gives null.
        Assert.Equal("68", sdk.getProductById("tower.diamond680").Money);
        Assert.Null(sdk.getProductById("tower.none"));
        sdk.Logout();
        Assert.False(sdk.IsLogin());
        sdk.Login();
        Assert.True(sdk.IsLogin());
        sdk.SetDebugLevel(DebugLevel.Debug);
        sdk.OnPause();
        sdk.OnResume();
        sdk.OnDestory();
        // TakeLast(4) checks that these four calls were the last logged, in this order, with
        // DebugLevel.Debug logged as 4.
        Assert.Equal(new[] { "ChannelPlugin SetDebugLevel 4", "ChannelPlugin OnPause", "ChannelPlugin OnResume", "ChannelPlugin OnDestory" }, play.Log.TakeLast(4));
    }

    [Fact]
    public void AnOrderPaidAtTheChannelIsStoredWhileTheServerSignDoesNotConfirmIt_AndRevalidatedAtTheNextStart()
    {
        // A unique temporary folder lets both Play instances below share one save and PlayerPrefs
        // store.
        string dir = Path.Combine(Path.GetTempPath(), "tower-buy-" + Guid.NewGuid().ToString("N"));
        try
        {
            using (var play = new Play(dir))
            {
                ChannelPlugin.PayNext("kept-1");
                play.Run("click BtnShop", "click BtnRMB", "wait 0.1", "click RMBCell(Clone)/BtnBuy");
                // Waits for at least two validation requests for kept-1. The server has not marked
                // it paid, so nothing is granted and the order stays stored in IAPOrder.
                Until(play, () => server.Requests.Count(r => r.Contains("order=kept-1")) >= 2);
                Assert.Equal(100, play.Global.GetRMB());
                Assert.NotEqual("", PlayerPrefs.GetString("IAPOrder"));
            }
            // Marking the order paid between runs lets the second start revalidate the stored
            // order, grant the 680 and clear IAPOrder.
            server.MarkPaid("kept-1");
            using (var play = new Play(dir))
            {
                Until(play, () => play.Global.GetRMB() == 780);
                Assert.Equal("", PlayerPrefs.GetString("IAPOrder"));
            }
        }
        finally { Directory.Delete(dir, true); }
    }

    [Theory]
    [InlineData("sign")]
    [InlineData("expired")]
    public void AnOfferWithABadSignOrPastItsEndIsNotShown(string fault)
    {
        // "sign" gives the server a different Md5Key, so its signature no longer matches;
        // otherwise the offer's end is moved back by 60.
        if (fault == "sign") server.Md5Key = "another key";
        else server.EndTimeOffset = -60;
        using var play = new Play();
        Until(play, () => server.Requests.Any(r => r.Contains("/activity")));
        Thread.Sleep(300);
        play.Run("wait 0.5");
        Assert.Null(Program.Find("PromotionButton"));
        // No /images/ request shows the offer was rejected before any of its images were fetched.
        Assert.DoesNotContain(server.Requests, r => r.Contains("/images/"));
    }

    [Fact]
    public void PromotionPackagesGiveTheFirstRewardTypeTheirNameIsPartOf_AndSkipNegativeCounts_AndALonePackageIsCentred()
    {
        // The server offers a single Coin package of 1000.
        server.Packages = new List<GameServer.Package> { new GameServer.Package { item = "Coin", name = "Coin", count = 1000 } };
        using var play = new Play();
        play.NewGame();
        Until(play, () => Program.Find("PromotionButton") != null);
        play.Run("click PromotionButton/Btn");
        // A lone package sits at x 0, and no second product cell is made.
        Assert.Equal(new Vector2(0, -201), Program.Find("Product0").GetComponent<RectTransform>().anchoredPosition);
        Assert.Null(Program.Find("Product1"));
        var before = Stats(play);
        // Calls PayPromotionSuccess directly. The expected deltas are 7 money from "Gem", 3
        // defense from "Def", 2 yellow keys from "Key" and 1 red key from "Red"; the "Attack"
        // package with -5 changes nothing.
        IAPManager.DefaultCenter.PayPromotionSuccess(new PromotionData { package = new List<PromotionPackage> {
            new PromotionPackage("", "Red", 1), new PromotionPackage("", "Key", 2), new PromotionPackage("", "Def", 3),
            new PromotionPackage("", "Gem", 7), new PromotionPackage("", "Attack", -5) } });
        Assert.Equal(Plus(before, 7, 0, 3, 2, 0, 1), Stats(play));
    }
}
