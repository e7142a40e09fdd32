// Stand-in for BestHTTP (BestHTTP): HTTPRequest sends a real request through System.Net.Http on a background task,
// with its headers, raw body or form fields, and HTTPManager's timeout; the finished callback runs on the frame loop
// (UnityEngine.Host.Post).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }

    /// <summary>
    /// The library also has a Queued state between Initial and Processing; requests here go
    /// straight to Processing.
    /// </summary>
    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public static class HTTPManager
    {
        public static TimeSpan RequestTimeout = TimeSpan.FromSeconds(60);

        // Connecting has its own, shorter limit; running out of it gives ConnectionTimedOut.
        internal static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(20) })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };
    }

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public byte[] Data { get; internal set; }
        public string DataAsText => Data == null ? null : Encoding.UTF8.GetString(Data);
    }

    public class HTTPRequest
    {
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly OnRequestFinishedDelegate callback;

        public Uri Uri { get; }
        public HTTPMethods MethodType { get; }
        public byte[] RawData { get; set; }
        public HTTPRequestStates State { get; private set; } = HTTPRequestStates.Initial;
        public Exception Exception { get; private set; }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            this.callback = callback;
        }

        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void AddField(string name, string value)
        {
            fields.Add(new KeyValuePair<string, string>(name, value));
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            Task.Run(Run);
            return this;
        }

        private async Task Run()
        {
            HTTPResponse response = null;
            using (var timeout = new CancellationTokenSource(HTTPManager.RequestTimeout))
            {
                try
                {
                    var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
                    if (RawData != null)
                    {
                        message.Content = new ByteArrayContent(RawData);
                    }
                    else if (fields.Count > 0)
                    {
                        message.Content = new FormUrlEncodedContent(fields);
                    }
                    foreach (var header in headers)
                    {
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                        {
                            message.Content.Headers.Remove(header.Key);
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (var reply = await HTTPManager.Client.SendAsync(message, timeout.Token))
                    {
                        response = new HTTPResponse
                        {
                            StatusCode = (int)reply.StatusCode,
                            Data = await reply.Content.ReadAsByteArrayAsync(timeout.Token)
                        };
                    }
                    State = HTTPRequestStates.Finished;
                }
                catch (OperationCanceledException e)
                {
                    Exception = e;
                    State = timeout.IsCancellationRequested ? HTTPRequestStates.TimedOut : HTTPRequestStates.ConnectionTimedOut;
                }
                catch (Exception e)
                {
                    Exception = e;
                    State = HTTPRequestStates.Error;
                }
            }
            if (callback != null)
            {
                UnityEngine.Host.Post(() => callback(this, response));
            }
        }
    }
}
