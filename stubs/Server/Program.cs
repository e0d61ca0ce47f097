// Stands in for the game's server (activation codes, ad configuration, ad images) as a console program on 127.0.0.1.
// Port: first argument, else GAME_SERVER_PORT, else 5080. Data: "data" beside the executable.
internal static class Program
{
    static void Main(string[] args)
    {
        string arg = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        int port = string.IsNullOrEmpty(arg) ? 5080 : int.Parse(arg);
        GameServer server = GameServer.Start(port, null);
        Console.WriteLine("Game server stand-in on " + server.Url + " (Ctrl+C stops)");
        var done = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
        done.Wait();
        server.Stop();
    }
}
