using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using JalvaTia;
using UnityEngine;

/// <summary>A run of the player in a test: a fresh save folder, the player's scene, its commands, the log.</summary>
public sealed class Play : IDisposable
{
    public readonly string Dir;
    public readonly List<string> Log = new List<string>();
    readonly bool keep;

    /// <summary>Starts the player; with dir, on the save folder of an earlier run (a restart).</summary>
    public Play(string dir = null, bool floorSpawn = false)
    {
        keep = dir != null;
        Dir = dir ?? Path.Combine(Path.GetTempPath(), "tower-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Dir);
        Engine.Reset();
        var listeners = (System.Collections.IList)typeof(NotificationDelegateCenter)
            .GetField("ListListener", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NotificationDelegateCenter.DefaultCenter);
        listeners.Clear();
        Application.persistentDataPath = Dir;
        Debug.Output = s => Log.Add(s);
        if (floorSpawn) Scene.BuildFloorSpawn(); else Scene.Build();
        Engine.Step();
    }

    public GlobalManager Global => GlobalManager.DefaultCenter;
    public IGameManager Game => IGameManager.DefaultCenter;
    public SData Data => Global.CurrentSaveData;
    public (int, int) Hero => (Game.uHero.row, Game.uHero.col);

    /// <summary>Player commands, one a line.</summary>
    public void Run(params string[] lines)
    {
        foreach (var line in lines) Program.Run(line);
    }

    public void NewGame() => Run("click BtnStart", "wait 1.2");

    public void Dispose()
    {
        Engine.Reset();
        Debug.Output = s => Console.WriteLine(s);
        if (!keep) Directory.Delete(Dir, true);
    }
}

/// <summary>Tests against the game server stand-in, which the game reaches through http_proxy.</summary>
public abstract class Served : IDisposable
{
    protected readonly GameServer server = new GameServer(0);

    protected Served()
    {
        server.Start();
        Environment.SetEnvironmentVariable("http_proxy", server.ProxyUrl);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("http_proxy", null);
        server.Stop();
    }
}
