// Runs the stand-in game server once for all the job tests, on the port that the game's own "server" setting names
// (or uses the one already listening there).
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;

public static class GameServer
{
    static readonly object gate = new object();
    static Process process;

    public static void Start()
    {
        lock (gate)
        {
            int port = new Uri(Utils.ReadINI("globalConfig")["server"]).Port;
            if (process != null || Listening(port))
            {
                return;
            }
            process = Launch(port, "");
        }
    }

    // Starts a stand-in server of its own on the port, the players listed (comma-separated ids) being testers; it is
    // stopped at the latest when the tests end.
    public static Process Launch(int port, string testers)
    {
        string dll = Path.Combine(AppContext.BaseDirectory, "Server.dll");
        var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        info.ArgumentList.Add(dll);
        info.ArgumentList.Add(port.ToString());
        info.Environment["SERVER_STANDIN_TESTERS"] = testers;
        Process server = Process.Start(info);
        server.BeginOutputReadLine();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
        for (int i = 0; i < 100 && !Listening(port); i++)
        {
            Thread.Sleep(100);
        }
        return server;
    }

    // A call on a player's path of the server's API, as the game makes it (GET, or POST with a body): what it answers.
    public static JToken Api(string user, string path, string postBody = null)
    {
        using (var http = new HttpClient())
        {
            string url = Utils.ReadINI("globalConfig")["server"] + "/game/sss/fc/" + user + path;
            var res = postBody == null ? http.GetAsync(url).Result : http.PostAsync(url, new StringContent(postBody)).Result;
            return JToken.Parse(res.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);
        }
    }

    static bool Listening(int port)
    {
        try
        {
            using (new TcpClient("127.0.0.1", port))
            {
                return true;
            }
        }
        catch (SocketException)
        {
            return false;
        }
    }
}
