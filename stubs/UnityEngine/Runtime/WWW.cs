// Stand-in for UnityEngine.WWW (engine not available here): a real HTTP request (GET without data, POST with data and
// headers); the answer is taken in once a frame by the frame loop, so code waiting on it runs on the loop thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        static readonly List<WWW> running = new List<WWW>();
        readonly Task<(int status, string reason, byte[] body, Dictionary<string, string> headers)> request;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            text = "";
            responseHeaders = new Dictionary<string, string>();
            request = Send(url, postData, headers);
            running.Add(this);
        }

        public string url { get; }
        public bool isDone { get; private set; }
        public string text { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }

        static async Task<(int, string, byte[], Dictionary<string, string>)> Send(string url, byte[] data, Dictionary<string, string> headers)
        {
            var msg = new HttpRequestMessage(data == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (data != null)
            {
                msg.Content = new ByteArrayContent(data);
            }
            foreach (var h in headers ?? new Dictionary<string, string>())
            {
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                {
                    msg.Content.Headers.Remove(h.Key);
                    msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            using (HttpResponseMessage res = await client.SendAsync(msg).ConfigureAwait(false))
            {
                byte[] body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var got = res.Headers.Concat(res.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(", ", h.Value));
                return ((int)res.StatusCode, res.ReasonPhrase, body, got);
            }
        }

        // Called once a frame by the frame loop.
        internal static void PollAll()
        {
            foreach (WWW w in running.ToArray())
            {
                if (w.request.IsCompleted)
                {
                    running.Remove(w);
                    w.Finish();
                }
            }
        }

        void Finish()
        {
            if (request.IsFaulted || request.IsCanceled)
            {
                Exception e = request.Exception?.GetBaseException();
                error = e == null ? "Request canceled" : e.Message;
            }
            else
            {
                var r = request.Result;
                text = Encoding.UTF8.GetString(r.body);
                responseHeaders = r.headers;
                responseHeaders["STATUS"] = "HTTP/1.1 " + r.status + " " + r.reason;
                if (r.status >= 400)
                {
                    error = r.status + " " + r.reason;
                }
            }
            isDone = true;
        }
    }

    /// <summary>
    /// This stub's WWWForm has an empty body, unlike Unity's, which gathers fields with AddField
    /// and exposes the encoded data and headers.
    /// </summary>
    public class WWWForm
    {
    }
}
