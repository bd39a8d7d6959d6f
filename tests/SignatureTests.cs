/*
 * Checks the start-up version query and network image loading against the server held by the
 * Served base class, whose recorded requests and configured version and update link drive each
 * case. Wait links real time to game time: it polls the recorded requests before advancing the
 * game clock, because the answer arrives outside the clock.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class SignatureTests : Served
{
    /// <summary>Game time, once the server stand-in has had the request for path (real time) and answered.</summary>
    void Wait(Play play, string path, string wait)
    {
        // Polls every 20 ms for up to 500 tries, about 10 seconds, and goes on without failing if
        // the request never shows; the extra 200 ms gives the response time to land before the
        // game steps.
        for (int i = 0; i < 500 && !server.Requests.Any(r => r.Contains(path)); i++) Thread.Sleep(20);
        Thread.Sleep(200);
        play.Run(wait);
    }

    [Fact]
    public void UnofficialBuildGetsTheDownloadPanelAfterItsCountdownAndANewerServerVersionTheUpdatePanel()
    {
        server.UpdateUrl = "http://src.example/tower-2.0.apk";
        using var play = new Play();
        Assert.Contains("\"Version:1.0\"", Program.Look("PanelStart/Version"));
        Wait(play, "/version", "wait 1");
        play.Run("click BtnUpdate");
        Assert.Equal(server.UpdateUrl, Application.LastOpenedURL);

        // At 58 seconds the download panel must still be hidden; the further 31 seconds run past
        // its countdown.
        play.Run("wait 58");
        Assert.Null(Program.Find("DownloadOfficial"));
        play.Run("wait 31", "click BtnDownload");
        Assert.Equal("http://src.example/tower.apk", Application.LastOpenedURL);
    }

    [Fact]
    public void NetSpriteGivesTheDownloadedImagesSizeAndKeepsItWhenADownloadFails()
    {
        using var play = new Play();
        var net = new GameObject("Net").AddComponent<NetSprite>();
        net.LoadNetSprite("http://src.example:8080/images/120x40.png");
        Wait(play, "120x40", "wait 0.1");
        var sprite = Assert.IsType<Sprite>(net.GetAsset());
        Assert.Equal(new Rect(0, 0, 120, 40), sprite.rect);
        net.LoadNetSprite("http://src.example:8080/images/missing.jpg");
        Wait(play, "missing", "wait 0.1");
        // A failed download leaves the earlier 120 by 40 sprite in place.
        Assert.Equal(new Rect(0, 0, 120, 40), ((Sprite)net.GetAsset()).rect);
    }

    [Fact]
    public void NoUpdatePanelWhenTheServerVersionIsNotAboveTheDevicesVersionName()
    {
        server.Version = 1.0f;
        using var play = new Play();
        Wait(play, "/version", "wait 1");
        Assert.Null(Program.Find("UpdateNewVersion"));
        // The query carries the device version 1.0, equal to the server's, so no update panel
        // appears.
        Assert.Contains(server.Requests, r => r.StartsWith("mt.example:8080/version?ver=1.0"));
    }
}
