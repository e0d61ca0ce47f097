// Stands in for the game's server: activation codes (/interfaces/ac.ashx), the ad configuration (the path of Ad.URL)
// and the ad images (/img/NAME.png), served from a data folder on 127.0.0.1.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;

public sealed class GameServer
{
    readonly HttpListener listener;
    readonly string dataDir;

    public int Port { get; }
    public string Url => "http://127.0.0.1:" + Port;

    GameServer(HttpListener listener, int port, string dataDir)
    {
        this.listener = listener;
        Port = port;
        this.dataDir = dataDir;
    }

    /// <summary>Port 0 picks a free port; dataDir null means "data" beside the executable.</summary>
    public static GameServer Start(int port, string dataDir)
    {
        dataDir ??= Path.Combine(AppContext.BaseDirectory, "data");
        for (int attempt = 0; ; attempt++)
        {
            int p = port != 0 ? port : FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
            try { listener.Start(); }
            catch (HttpListenerException) when (port == 0 && attempt < 5) { continue; }
            var server = new GameServer(listener, p, dataDir);
            new Thread(server.Loop) { IsBackground = true }.Start();
            return server;
        }
    }

    public void Stop() => listener.Close();

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int p = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return p;
    }

    void Loop()
    {
        while (true)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); }
            catch (Exception) { return; }
            try { Handle(ctx); }
            catch (Exception e) { Console.WriteLine(e); }
            finally { ctx.Response.Close(); }
        }
    }

    void Handle(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        string path = req.Url.AbsolutePath;
        Console.WriteLine(req.HttpMethod + " " + path);
        string file = null;
        if (req.HttpMethod == "POST" && path == "/interfaces/ac.ashx")
        {
            Send(ctx, "application/json", Encoding.UTF8.GetBytes(Activate(ReadForm(req))));
            return;
        }
        if (req.HttpMethod == "GET" && path == "/yugong/ad.php")
            file = Path.Combine(dataDir, Environment.GetEnvironmentVariable("GAME_AD_CONFIG") ?? "ad.json");
        else if (req.HttpMethod == "GET" && path.StartsWith("/img/") && path.EndsWith(".png"))
            file = Path.Combine(dataDir, "img", Path.GetFileName(path));
        if (file != null && File.Exists(file))
            Send(ctx, file.EndsWith(".png") ? "image/png" : "application/json", File.ReadAllBytes(file));
        else
            ctx.Response.StatusCode = 404;
    }

    string Activate(Dictionary<string, string> form)
    {
        string code = form.GetValueOrDefault("c", "").Trim();
        foreach (string line in File.ReadLines(Path.Combine(dataDir, "codes.csv")).Skip(1))
        {
            string[] cells = line.Split(',');
            if (code.Length == 0 || cells.Length < 4 || cells[0].Trim() != code) continue;
            var data = new { type = int.Parse(cells[1]), num = int.Parse(cells[2]), memo = cells[3].Trim() };
            return Json(new { errno = 0, data });
        }
        return Json(new { errno = 1, errmsg = "激活碼不存在" });
    }

    static string Json(object o) =>
        JsonSerializer.Serialize(o, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });

    static void Send(HttpListenerContext ctx, string type, byte[] body)
    {
        ctx.Response.ContentType = type;
        ctx.Response.ContentLength64 = body.Length;
        ctx.Response.OutputStream.Write(body);
    }

    // Reads url-encoded or multipart form fields.
    static Dictionary<string, string> ReadForm(HttpListenerRequest req)
    {
        string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
        var form = new Dictionary<string, string>();
        var boundary = Regex.Match(req.ContentType ?? "", "boundary=\"?([^\";]+)");
        if (boundary.Success)
        {
            foreach (string part in body.Split("--" + boundary.Groups[1].Value))
            {
                var m = Regex.Match(part, "name=\"?([^\";\\r\\n]+)\"?[^\\r\\n]*\\r?\\n(?:[^\\r\\n]+\\r?\\n)*\\r?\\n(.*?)\\r?\\n?$", RegexOptions.Singleline);
                if (m.Success) form[m.Groups[1].Value] = m.Groups[2].Value;
            }
            return form;
        }
        var fields = HttpUtility.ParseQueryString(body);
        foreach (string key in fields.AllKeys)
            if (key != null) form[key] = fields[key];
        return form;
    }
}
