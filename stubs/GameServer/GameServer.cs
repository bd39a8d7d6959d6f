// Stand-in for the game's HTTP server (version check, promotion offer and its images, order validation), reached as an http_proxy.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

public class GameServer : IDisposable
{
    public class Package { public string item; public string name; public int count; }

    // Keys as the game's code holds them in plain sight (SignatureVerify/PromotionManager, IAPManager).
    public string Md5Key = "YOUR_MD5_KEY";
    public string IapSignKey = "YOUR_IAP_SIGN_KEY";

    // /version
    public float Version = 2.0f;
    public string UpdateUrl = "http://src.example/tower.apk";
    // /activity
    public bool PromotionEnabled = true;
    public string Campaign = "promotion_test";
    public string ProductId = "promotion_test_001";
    public string ProductName = "Promotion pack";
    public double OriginalPrice = 30, NowPrice = 6;
    public int VirtualCurrencyAmount = 1;
    public long EndTimeOffset = 7 * 24 * 3600;   // endtime = servertime + this (seconds); negative = expired
    public string ImageBase = "http://src.example:8080/images/";
    public List<Package> Packages = new List<Package> {
        new Package { item = "Coin", name = "Coin", count = 1000 },
        new Package { item = "Attack", name = "Attack", count = 10 },
        new Package { item = "Defense", name = "Defense", count = 10 },
        new Package { item = "YellowKey", name = "YellowKey", count = 5 },
        new Package { item = "BlueKey", name = "BlueKey", count = 3 },
        new Package { item = "RedKey", name = "RedKey", count = 1 },
    };

    public Action<string> OnLog;
    public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();   // "host/path?query" of each request
    readonly ConcurrentDictionary<string, float> paid = new ConcurrentDictionary<string, float>();
    readonly TcpListener listener;

    public GameServer(int port = 0) { listener = new TcpListener(IPAddress.Loopback, port); }
    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;
    public string ProxyUrl => "http://127.0.0.1:" + Port;

    /// <summary>Test-only: the order validation for this order id answers paid from now on.</summary>
    public void MarkPaid(string orderId, float money = 0) => paid[orderId] = money;
    public bool IsPaid(string orderId) => paid.ContainsKey(orderId);

    public void Start() { listener.Start(); _ = AcceptLoop(); }
    public void Stop() { try { listener.Stop(); } catch { } }
    public void Dispose() => Stop();

    async Task AcceptLoop()
    {
        while (true)
        {
            TcpClient c;
            try { c = await listener.AcceptTcpClientAsync(); } catch { return; }
            _ = Task.Run(() => Handle(c));
        }
    }

    void Handle(TcpClient client)
    {
        using (client)
        using (NetworkStream ns = client.GetStream())
        {
            try
            {
                ns.ReadTimeout = 10000;
                var head = new List<byte>();
                int b;
                while ((b = ns.ReadByte()) >= 0 && head.Count < 65536)
                {
                    head.Add((byte)b);
                    int n = head.Count;
                    if (n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n') break;
                }
                string[] lines = Encoding.UTF8.GetString(head.ToArray()).Split("\r\n");
                string[] rl = lines[0].Split(' ');
                if (rl.Length < 3) return;
                string host = "";
                foreach (string l in lines)
                    if (l.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = l.Substring(5).Trim();
                string target = rl[1], path = target, query = "";
                if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                {   // proxy form: http://host[:port]/path?query
                    int slash = target.IndexOf('/', 7);
                    host = slash < 0 ? target.Substring(7) : target.Substring(7, slash - 7);
                    path = slash < 0 ? "/" : target.Substring(slash);
                }
                int q = path.IndexOf('?');
                if (q >= 0) { query = path.Substring(q + 1); path = path.Substring(0, q); }
                Requests.Enqueue(host + path + (query.Length > 0 ? "?" + query : ""));
                var (status, type, body) = rl[0] == "GET" || rl[0] == "HEAD" ? Route(path, ParseQuery(query))
                    : (405, "text/plain", Encoding.UTF8.GetBytes("method not allowed"));
                OnLog?.Invoke(rl[0] + " " + host + path + (query.Length > 0 ? "?" + query : "") + " -> " + status);
                string hdr = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: " + type +
                    "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                ns.Write(Encoding.ASCII.GetBytes(hdr));
                if (rl[0] != "HEAD") ns.Write(body);
                ns.Flush();
            }
            catch (Exception e) { OnLog?.Invoke("GameServer error: " + e.Message); }
        }
    }

    static Dictionary<string, string> ParseQuery(string query)
    {
        var d = new Dictionary<string, string>();
        // A plus sign stays a plus here, because Uri.UnescapeDataString decodes only percent
        // escapes, unlike form decoding, which reads it as a space.
        foreach (string part in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int e = part.IndexOf('=');
            string k = e < 0 ? part : part.Substring(0, e), v = e < 0 ? "" : part.Substring(e + 1);
            d[Uri.UnescapeDataString(k)] = Uri.UnescapeDataString(v);
        }
        return d;
    }

    (int, string, byte[]) Route(string path, Dictionary<string, string> q)
    {
        string Q(string k) => q.TryGetValue(k, out string v) ? v : "";
        switch (path.ToLowerInvariant())
        {
            case "/version": return Json(VersionJson(Q("channel"), Q("ver"), Q("sign")));
            case "/activity": return Json(PromotionJson(Q("channel")));
            case "/order": return Json(OrderJson(Q("order"), Q("sign")));
        }
        if (path.StartsWith("/images/", StringComparison.OrdinalIgnoreCase) && path.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
        {
            string name = Path.GetFileNameWithoutExtension(path).ToLowerInvariant();
            int w = 64, h = 64;
            if (name == "icon") { w = 96; h = 96; }
            else if (name == "uititle") { w = 360; h = 72; }
            else if (name.Split('x') is { Length: 2 } s && int.TryParse(s[0], out int pw) && int.TryParse(s[1], out int ph)
                     && pw > 0 && ph > 0 && pw <= 2048 && ph <= 2048) { w = pw; h = ph; }
            return (200, "image/png", Png(w, h, (byte)(name.Length * 37), 140, 60));
        }
        return (404, "application/json", Encoding.UTF8.GetBytes("{\"code\":404}"));
    }

    static readonly JsonSerializerOptions JsonOpts = new JsonSerializerOptions
        { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, IncludeFields = true };
    static string ToJson(object o) => JsonSerializer.Serialize(o, JsonOpts);
    static (int, string, byte[]) Json(string s) => (200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(s));

    /// <summary>Version check: sign = md5(channel + ver + key), as SignatureVerify sends it; a bad sign gets code 1 and version 0.</summary>
    public string VersionJson(string channel, string ver, string sign)
    {
        bool ok = string.Equals(sign, Md5(channel + ver + Md5Key), StringComparison.OrdinalIgnoreCase);
        return ToJson(new { code = ok ? 0 : 1, data = new { url = ok ? UpdateUrl : "", version = ok ? Version : 0f } });
    }

    /// <summary>Promotion offer, signed as PromotionManager checks it: sign = md5(servertime + key).
    /// Like the original server, data is a JSON string inside the reply (PromotionManager unwraps it).</summary>
    public string PromotionJson(string channel)
    {
        if (!PromotionEnabled) return ToJson(new { code = 1, data = "" });
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var data = new
        {
            version = 1, channelname = channel, begintime = now - 3600, endtime = now + EndTimeOffset, servertime = now,
            allsale = OriginalPrice > 0 ? (float)(NowPrice / OriginalPrice) : 1f,
            icon = ImageBase + "icon.png", uititle = ImageBase + "uititle.png", salescampaign = Campaign,
            originalprice = OriginalPrice, nowprice = NowPrice, productid = ProductId, productname = ProductName,
            virtualcurrencyamount = VirtualCurrencyAmount, package = Packages,
            sign = Md5(now.ToString(CultureInfo.InvariantCulture) + Md5Key),
        };
        return ToJson(new { code = 0, data = ToJson(data) });
    }

    /// <summary>Order validation: request sign = md5(order + key); paid orders answer sign = md5(key + order), as IAPManager.PaySuccess checks.</summary>
    public string OrderJson(string order, string sign)
    {
        if (!string.Equals(sign, Md5(order + IapSignKey), StringComparison.OrdinalIgnoreCase))
            return ToJson(new { code = 2, money = 0f, sign = "" });
        if (!paid.TryGetValue(order, out float money))
            return ToJson(new { code = 1, money = 0f, sign = "" });
        return ToJson(new { code = 0, money, sign = Md5(IapSignKey + order) });
    }

    public static string Md5(string s)
    {
        var sb = new StringBuilder();
        foreach (byte x in MD5.HashData(Encoding.UTF8.GetBytes(s))) sb.Append(x.ToString("x2"));
        return sb.ToString();
    }

    /// <summary>A w x h RGB PNG: a coloured field with a 2-pixel white border.</summary>
    public static byte[] Png(int w, int h, byte r, byte g, byte b)
    {
        var raw = new MemoryStream();
        for (int y = 0; y < h; y++)
        {
            raw.WriteByte(0);
            for (int x = 0; x < w; x++)
            {
                bool edge = x < 2 || y < 2 || x >= w - 2 || y >= h - 2;
                raw.WriteByte(edge ? (byte)255 : r); raw.WriteByte(edge ? (byte)255 : g); raw.WriteByte(edge ? (byte)255 : b);
            }
        }
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        var ihdr = new byte[13];
        BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h); ihdr[8] = 8; ihdr[9] = 2;
        Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    static void BE(byte[] a, int o, uint v) { a[o] = (byte)(v >> 24); a[o + 1] = (byte)(v >> 16); a[o + 2] = (byte)(v >> 8); a[o + 3] = (byte)v; }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var buf = new byte[4]; BE(buf, 0, (uint)data.Length); s.Write(buf);
        byte[] td = new byte[4 + data.Length];
        Encoding.ASCII.GetBytes(type).CopyTo(td, 0); data.CopyTo(td, 4);
        s.Write(td);
        uint c = 0xffffffff;
        foreach (byte x in td) { c ^= x; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1; }
        BE(buf, 0, ~c); s.Write(buf);
    }
}
