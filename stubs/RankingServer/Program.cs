// Stand-in for the game's online ranking server (it can't be had here). It listens on
// http://127.0.0.1:<port>/ only, keeps the scores it is sent in memory and answers:
//   GET  /version                     the game's latest version, as text
//   GET  /scores?d=<difficulty>&e=<exit>  {"daily":[…],"weekly":[…]}, rows {"i","n","p","l","a"},
//                                      each player's best, fastest first, at most 100
//   POST /score  (form i, n, p, d, e, l)  keeps the score, answers the player's id
//   GET  /flag/<code>                 a small PNG, the same for every country
// Run: dotnet run --project stubs/RankingServer -- <port> [version]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class RankingServer
{
    static readonly byte[] flag = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    record Score(int id, string name, string country, int difficulty, int exit, float time, DateTime when);

    readonly HttpListener listener = new HttpListener();
    readonly List<Score> scores = new List<Score>();
    readonly string version;
    int lastId;

    /// <summary>The port listened on (a free one when started with 0).</summary>
    public readonly int port;

    public static void Main(string[] args)
    {
        var server = new RankingServer(int.Parse(args[0]), args.Length > 1 ? args[1] : "1.0");
        Console.WriteLine("Ranking server on http://127.0.0.1:" + server.port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public RankingServer(int port, string version = "1.0")
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        this.port = port;
        this.version = version;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(Serve);
    }

    public void Stop()
    {
        listener.Close();
    }

    async Task Serve()
    {
        while (true)
        {
            HttpListenerContext c;
            try { c = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            try { lock (scores) Answer(c.Request, c.Response); }
            catch (Exception)
            {
                c.Response.StatusCode = 400;
                c.Response.Close();
            }
        }
    }

    void Answer(HttpListenerRequest req, HttpListenerResponse res)
    {
        string path = req.Url.AbsolutePath;
        var q = req.QueryString;
        byte[] body = null;
        if (path == "/version") body = Encoding.UTF8.GetBytes(version);
        else if (path == "/scores")
            body = JsonSerializer.SerializeToUtf8Bytes(new { daily = Rows(q, 1), weekly = Rows(q, 7) });
        else if (path == "/score" && req.HttpMethod == "POST")
        {
            var f = HttpUtility.ParseQueryString(new StreamReader(req.InputStream).ReadToEnd());
            int id = int.Parse(f["i"]);
            if (!scores.Exists(s => s.id == id)) id = ++lastId;
            scores.Add(new Score(id, f["n"], f["p"], int.Parse(f["d"]), int.Parse(f["e"]), float.Parse(f["l"], CultureInfo.InvariantCulture), DateTime.UtcNow));
            body = Encoding.UTF8.GetBytes(id.ToString());
        }
        else if (path.StartsWith("/flag/")) body = flag;
        else res.StatusCode = 404;
        if (body != null) res.OutputStream.Write(body);
        res.Close();
    }

    object Rows(System.Collections.Specialized.NameValueCollection q, int days)
    {
        DateTime now = DateTime.UtcNow;
        return scores.Where(s => s.difficulty == int.Parse(q["d"]) && s.exit == int.Parse(q["e"]) && now - s.when < TimeSpan.FromDays(days))
            .GroupBy(s => s.id).Select(g => g.OrderBy(s => s.time).First()).OrderBy(s => s.time).Take(100)
            .Select(s => new { i = s.id, n = s.name, p = s.country, l = s.time, a = (int)(now - s.when).TotalDays + 1 });
    }
}
