// Stand-in for the dreamlo leaderboard web service: an HTTP server on 127.0.0.1 that keeps the board
// in memory. GET /lb/{code}/add/{name}/{score} keeps each name's best score; GET /lb/{code}/pipe
// lists every entry, highest first, in the pipe format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class LeaderboardServer : IDisposable
{
    private readonly HttpListener _listener = new HttpListener();
    private readonly Dictionary<string, (int score, DateTime date)> _best = new Dictionary<string, (int, DateTime)>();

    /// <summary>Serves on the port given, or on a free one for 0.</summary>
    public LeaderboardServer(int port = 0)
    {
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        url = "http://127.0.0.1:" + port + "/lb/";
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        _listener.Start();
        Task.Run(Serve);
    }

    /// <summary>The base that GMain.dreamloWebserviceURL takes: a code and a command follow it.</summary>
    public string url { get; }

    public void Dispose()
    {
        _listener.Close();
    }

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            string[] parts = context.Request.RawUrl.Split('?')[0].Split('/', StringSplitOptions.RemoveEmptyEntries);
            string answer = null;
            if (parts.Length == 3 && parts[0] == "lb" && parts[2] == "pipe")
            {
                answer = Pipe();
            }
            else if (parts.Length == 5 && parts[0] == "lb" && parts[2] == "add" && int.TryParse(parts[4], out int score))
            {
                Add(WebUtility.UrlDecode(parts[3]), score);
                answer = "OK";
            }
            context.Response.StatusCode = answer == null ? 404 : 200;
            byte[] body = Encoding.UTF8.GetBytes(answer ?? "not found");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private void Add(string name, int score)
    {
        lock (_best)
        {
            if (!_best.TryGetValue(name, out var best) || score > best.score)
            {
                _best[name] = (score, DateTime.Now);
            }
        }
    }

    private string Pipe()
    {
        lock (_best)
        {
            return string.Concat(_best.OrderByDescending(e => e.Value.score).Select(e =>
                e.Key + "|" + e.Value.score + "|0||" + e.Value.date.ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture) + "\n"));
        }
    }
}
