// A small HTTP server on a free loopback port for the in-process tests: answers each request with what the test's
// function gives for its path (an empty answer is what the game takes for a lost connection) and keeps the paths asked.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class Loopback : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly string Url;
    public readonly List<string> Asked = new List<string>();

    public Loopback(Func<string, string> answer)
    {
        Url = "http://127.0.0.1:" + FreePort() + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                lock (Asked)
                {
                    Asked.Add(path);
                }
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer(path)));
                context.Response.Close();
            }
        });
    }

    // A loopback port that nothing listens on.
    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    // A server that refuses every purchase for chips and offers a shop of one pack.
    public static Loopback OutOfChips()
    {
        return new Loopback(path => path.EndsWith("/shop/items") ? "[{\"productId\":\"p\",\"quantity\":1,\"priceUsd\":1}]"
            : "{\"purchaseResult\":\"OUT_OF_CHIPS\",\"user\":{\"gameState\":{\"chips\":0}}}");
    }

    public int Count
    {
        get
        {
            lock (Asked)
            {
                return Asked.Count;
            }
        }
    }

    public void Dispose()
    {
        listener.Close();
    }
}
