/*
 * These tests exercise the ad mediation against the stub engine. One test drives the scene's own
 * mediation through load, cooldown, show, reward and a restart, and the others build mediations by
 * hand with Mediation. Time passes only through play.Run("wait …") and Engine.Step, so each
 * assertion pins a timing edge, such as the 10-second show interval or the 5-second reload, and
 * checks both sides of it. Shown works out which adapters were used from those that are no longer
 * ready.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdsTests
{
    /// <summary>A mediation of interstitial adapters (weight, location), started.</summary>
    static (AdsMediation, AdmobInterstitial[]) Mediation(AdsShowType show, bool shutDown, params (int weight, string location)[] ads)
    {
        // The object stays inactive while the components are added and configured, so the
        // mediation and the adapters see the final weights, locations and config when
        // SetActive(true) wakes them. The single Engine.Step then runs their first frame.
        var go = new GameObject("Mediation");
        go.SetActive(false);
        var m = go.AddComponent<AdsMediation>();
        m.IsShutDownAll = shutDown;
        var list = ads.Select(a => { var ad = go.AddComponent<AdmobInterstitial>(); ad.Weight = a.weight; ad.AdsLocation = a.location; ad.AndroidInterstitialID = "unit"; return ad; }).ToArray();
        m.ListAdsConfig = new List<AdsConfigure> { new AdsConfigure { AdType = AdsType.Interstitial, ShowInterval = 10, ShowType = show, ListAds = list.ToList<AdsBase>() } };
        go.SetActive(true);
        Engine.Step();
        return (m, list);
    }

    /// <summary>
    /// An adapter counts as shown once it is no longer ready. For weights 1, 2 and 3 with the first
    /// two shown, this gives "1,2".
    /// </summary>
    static string Shown(AdmobInterstitial[] ads) => string.Join(",", ads.Where(a => !a.IsAdReady()).Select(a => a.Weight));

    [Fact]
    public void SceneAdsLoadWaitTheCooldownShowGrantTheRewardAndReload()
    {
        using var play = new Play();
        var ads = AdsMediation.Instance;
        var interstitial = Program.Find("AdmobInterstitial").GetComponent<AdmobInterstitial>();
        Assert.True(interstitial.IsAdReady());
        ads.RequestInterstitial();                                       // a ready ad is kept, not loaded again
        Assert.Single(play.Log, l => l.StartsWith("AdmobInterstitial OnAdLoaded"));
        // The scene adapter is already loaded, yet the mediation reports not ready until its
        // 30-second interval has run. Waiting 30.1 seconds crosses that interval.
        Assert.False(ads.IsInterstitialReady());
        play.Run("wait 30.1");
        Assert.True(ads.IsInterstitialReady());
        Assert.True(ads.IsRewardedVideoReady());

        var rewards = new List<(bool, string, float)>();
        ads.ShowRewardedVideo("Default", (ok, type, amount) => rewards.Add((ok, type, amount)));
        Assert.Equal(new[] { (true, "coins", 1f) }, rewards);
        Assert.False(ads.IsRewardedVideoReady());
        ads.ShowInterstitial();
        Assert.False(interstitial.IsAdReady());
        // A shown interstitial reloads five seconds later: it is not ready at 4.8 seconds and is
        // ready at 5.1.
        play.Run("wait 4.8");
        Assert.False(interstitial.IsAdReady());
        play.Run("wait 0.3");
        Assert.True(interstitial.IsAdReady());
        play.Run("wait 25");
        Assert.True(ads.IsInterstitialReady());
        Assert.True(ads.IsRewardedVideoReady());

        // A second Play runs over the same data folder. Its rewarded show must not call the first
        // run's callback, so rewards still holds one entry.
        using var restart = new Play(play.Dir);
        restart.Run("wait 30.1");
        AdsMediation.Instance.ShowRewardedVideo("Default", (ok, type, amount) => { });
        Assert.Single(rewards);
    }

    [Fact]
    public void AdaptersGoByAscendingWeightAndTurnModeRotatesTheStart()
    {
        using var play = new Play();
        var (turn, t) = Mediation(AdsShowType.Turn, false, (3, "Default"), (1, "Default"), (2, "Default"));
        // The adapters are listed as 3,1,2 but sorted by weight to 1,2,3.
        Assert.Equal(new[] { 1, 2, 3 }, turn.ListAdsConfig[0].ListAds.Select(a => a.Weight));
        var shown = new List<string>();
        // Each round, the 5.1-second wait reloads the shown adapter, so only one adapter is
        // unready at a time and Turn mode shows 1, then 2, then 3. ShowInterstitial shows here
        // even inside the 10-second interval that IsInterstitialReady waits for.
        for (int i = 0; i < 3; i++) { turn.ShowInterstitial(); shown.Add(Shown(t)); play.Run("wait 5.1"); }
        Assert.Equal(new[] { "1", "2", "3" }, shown);

        var (weight, w) = Mediation(AdsShowType.Weight, false, (3, "Default"), (1, "Default"), (2, "Default"));
        // Weight mode takes the ready adapter with the lowest weight. It takes 1, then 2 while 1
        // is used, and after both reload it takes 1 again.
        weight.ShowInterstitial();
        weight.ShowInterstitial();
        Assert.Equal("1,2", Shown(w));
        play.Run("wait 5.1");
        weight.ShowInterstitial();
        Assert.Equal("1", Shown(w));
    }

    [Fact]
    public void CooldownBlocksReadinessAndLocationsMatchExactly()
    {
        using var play = new Play();
        var (m, ads) = Mediation(AdsShowType.Turn, false, (1, "Default"), (2, "GameOver"));
        // A wait of 9.8 seconds sits below the ShowInterval of 10, and the further 0.3 takes it
        // above.
        play.Run("wait 9.8");
        Assert.False(m.IsInterstitialReady());
        play.Run("wait 0.3");
        Assert.True(m.IsInterstitialReady());
        Assert.True(m.IsInterstitialReady("GameOver"));
        Assert.False(m.IsInterstitialReady("Menu"));
        // No adapter has the location Menu, so nothing shows. GameOver uses only adapter 2, yet
        // the interval restarts for the whole mediation while adapter 1 stays loaded.
        m.ShowInterstitial("Menu");
        Assert.Equal("", Shown(ads));
        m.ShowInterstitial("GameOver");
        Assert.Equal("2", Shown(ads));
        Assert.False(m.IsInterstitialReady());
        Assert.True(ads[0].IsAdReady());
        play.Run("wait 10.1");
        Assert.True(m.IsInterstitialReady());
    }

    [Fact]
    public void ShutDownTurnsAdsOffAndAFailedLoadIsRequestedAgainAfterFiveSeconds()
    {
        using var play = new Play();
        // With IsShutDownAll set from the start, the adapter never loads.
        var (off, offAds) = Mediation(AdsShowType.Turn, true, (1, "Default"));
        play.Run("wait 10.1");
        Assert.False(offAds[0].IsAdReady());
        var (m, ads) = Mediation(AdsShowType.Turn, false, (1, "Default"));
        play.Run("wait 10.1");
        // Switching shut-down on after loading hides readiness and blocks ShowInterstitial, which
        // leaves the adapter loaded.
        m.IsShutDownAll = true;
        Assert.False(m.IsInterstitialReady());
        m.ShowInterstitial();
        Assert.True(ads[0].IsAdReady());

        ads[0].ShowAd();                                                // used up, so the next request builds a new ad
        ads[0].AndroidInterstitialID = "";
        // An empty unit ID makes the load fail. One failure is logged within 4.9 seconds, and the
        // retry five seconds on logs a second one.
        ads[0].Initialize();
        play.Run("wait 4.9");
        Assert.Single(play.Log, l => l.StartsWith("AdmobInterstitial OnAdFailedToLoad"));
        play.Run("wait 0.2");
        Assert.Equal(2, play.Log.Count(l => l.StartsWith("AdmobInterstitial OnAdFailedToLoad")));
    }
}
