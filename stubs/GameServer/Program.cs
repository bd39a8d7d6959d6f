// Stand-in for the game server's host process: starts GameServer on a port (default 8765) until Ctrl+C.
using System;
using System.Globalization;
using System.Threading;

static class ServerProgram
{
    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 8765;
        var server = new GameServer(port) { OnLog = Console.WriteLine };
        if (args.Length > 1) server.Version = float.Parse(args[1], CultureInfo.InvariantCulture);
        server.Start();
        Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port + " (version " +
            server.Version.ToString(CultureInfo.InvariantCulture) + "); run the game with http_proxy=" + server.ProxyUrl);
        var done = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
        done.Wait();
        server.Stop();
        return 0;
    }
}
