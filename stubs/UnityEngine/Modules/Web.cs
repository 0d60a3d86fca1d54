// Stand-in for Unity's WWW (real HTTP through HttpClient) and JsonUtility (System.Text.Json, fields included).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
    }

    // A GET, or a POST when there is data; a coroutine yielding it waits until the answer is in.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task request;
        // As in Unity, an answer is seen at the earliest on the frame after the request was made, so a
        // coroutine yielding it never goes on within the call that started it.
        readonly int frame = Time.frameCount;
        byte[] data;
        static int pending;

        // Requests still waiting for their answer (the host lets them land before the next frame).
        public static int Pending => Volatile.Read(ref pending);

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Interlocked.Increment(ref pending);
            request = Send(postData, headers);
        }

        public string url { get; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public bool isDone => request.IsCompleted && Time.frameCount > frame;
        public override bool keepWaiting => !isDone;
        public byte[] bytes => isDone && data != null ? data : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        // A new texture from the downloaded image each time, as in Unity.
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2, TextureFormat.ARGB32, false); t.LoadImage(bytes); return t; }
        }

        async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using var resp = await client.SendAsync(req, cancel.Token).ConfigureAwait(false);
                data = await resp.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                foreach (var h in resp.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                foreach (var h in resp.Content.Headers) responseHeaders[h.Key] = string.Join(", ", h.Value);
                responseHeaders["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
            finally { Interlocked.Decrement(ref pending); }
        }

        public void Dispose() => cancel.Cancel();
    }
}
