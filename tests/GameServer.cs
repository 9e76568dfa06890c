// Runs the stand-in game server once for all the job tests, on the port that the game's own "server" setting names
// (or uses the one already listening there).
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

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
            string dll = Path.Combine(AppContext.BaseDirectory, "Server.dll");
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            info.ArgumentList.Add(dll);
            info.ArgumentList.Add(port.ToString());
            process = Process.Start(info);
            process.BeginOutputReadLine();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => process.Kill();
            for (int i = 0; i < 100 && !Listening(port); i++)
            {
                Thread.Sleep(100);
            }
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
