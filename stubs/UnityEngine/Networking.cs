// Stand-in for Unity's web requests: UnityWebRequest (UnityEngine.Networking), WWW and WWWForm, and AsyncOperation.
// Requests are real, sent with System.Net.Http on a background task; a coroutine can yield on them until they finish.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool done;
        public bool isDone => done;
        internal override bool Waiting => !done;
    }

    public sealed class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        // The fields, URL-encoded (application/x-www-form-urlencoded).
        public byte[] data => Encoding.UTF8.GetBytes(fields.ToString());
    }

    // A GET, or a form POST when postData is given; yield on it to wait for the answer.
    public sealed class WWW : CustomYieldInstruction
    {
        volatile bool done;
        byte[] body = new byte[0];

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Web.Send(postData == null ? HttpMethod.Get : HttpMethod.Post, url, postData, headers).ContinueWith(t =>
            {
                body = t.Result.body ?? new byte[0];
                error = t.Result.error;
                // Unlike Unity, which updates a request on the main thread, this stub writes the
                // results from a thread-pool continuation at any moment. done is volatile and set
                // after body and error, so a coroutine that sees it true also sees them.
                done = true;
            });
        }

        public bool isDone => done;
        public string error { get; private set; }
        public string text => done ? Encoding.UTF8.GetString(body) : "";
        public override bool keepWaiting => !done;
    }

    internal static class Web
    {
        static readonly HttpClient client = new HttpClient();

        // Never throws: a failure to get any answer (a bad URL too) comes back as code 0 with an error text. A body is
        // sent as a form (application/x-www-form-urlencoded) unless the headers say otherwise.
        internal static async Task<(long code, byte[] body, string error)> Send(HttpMethod method, string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using (var request = new HttpRequestMessage(method, url))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                        foreach (var h in headers)
                        {
                            if (request.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                            {
                                request.Content.Headers.Remove("Content-Type");
                                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                            else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        long code = (long)response.StatusCode;
                        return (code, body, response.IsSuccessStatusCode ? null : "HTTP/1.1 " + code + " " + response.ReasonPhrase);
                    }
                }
            }
            catch (Exception e)
            {
                // HttpClient's default timeout ends a request after 100 seconds with a
                // TaskCanceledException, whereas Unity's UnityWebRequest has no timeout unless one
                // is set.
                return (0, null, e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message);
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public sealed class DownloadHandler
    {
        internal byte[] bytes;
        public byte[] data => bytes;
        public string text => bytes == null ? null : Encoding.UTF8.GetString(bytes);
    }

    public sealed class UnityWebRequest
    {
        readonly string url;
        readonly string method;
        AsyncOperation operation;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone => operation != null && operation.isDone;
        // A system error (no answer at all); an HTTP error status is not one.
        public bool isError { get; private set; }

        public AsyncOperation Send()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent.");
            operation = new AsyncOperation();
            Web.Send(new HttpMethod(method), url, null, null).ContinueWith(t =>
            {
                (long code, byte[] body, string err) = t.Result;
                responseCode = code;
                downloadHandler.bytes = body;
                error = err;
                isError = code == 0;
                // This is written last, as in WWW, because the continuation runs on a thread-pool
                // thread rather than Unity's main thread.
                operation.done = true;
            });
            return operation;
        }
    }
}
