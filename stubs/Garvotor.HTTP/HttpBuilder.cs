// Stand-in for Garvotor.HTTP (request builder over HttpClient): only the members this game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Garvotor.HTTP
{
    /// <summary>
    /// A request that is sent anew on every subscription to Send. Replies, errors included, are
    /// handed to the frame loop, so observers run on the main thread as in Unity.
    /// </summary>
    public class HttpBuilder
    {
        private static readonly HttpClient Client =
            new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };

        private readonly HttpMethod method;
        private readonly string url;
        private readonly string body;
        private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

        public Dictionary<string, string> HeadersParams { get; } = new Dictionary<string, string>();

        private HttpBuilder(HttpMethod method, string url, string body)
        {
            this.method = method;
            this.url = url;
            this.body = body;
        }

        public static HttpBuilder Get(string url) => new HttpBuilder(HttpMethod.Get, url, null);

        public static HttpBuilder Post(string url, string body) => new HttpBuilder(HttpMethod.Post, url, body);

        public static HttpBuilder Put(string url, string body) => new HttpBuilder(HttpMethod.Put, url, body);

        public static HttpBuilder Delete(string url) => new HttpBuilder(HttpMethod.Delete, url, null);

        public HttpBuilder AddParam(string key, string value)
        {
            parameters.Add(new KeyValuePair<string, string>(key, value));
            return this;
        }

        public HttpBuilder AddHeader(string key, string value)
        {
            HeadersParams[key] = value;
            return this;
        }

        public IObservable<HttpResponse> Send(int timeoutSec)
        {
            return System.Reactive.Linq.Observable.Create<HttpResponse>(observer =>
            {
                var cancellation = new CancellationTokenSource();
                var cancelled = false;
                FrameLoop.BeginOutside();
                Task.Run(async () =>
                {
                    try
                    {
                        cancellation.CancelAfter(TimeSpan.FromSeconds(timeoutSec));
                        using var reply = await Client.SendAsync(BuildRequest(), cancellation.Token);
                        var rawBody = await reply.Content.ReadAsByteArrayAsync(cancellation.Token);
                        var headers = reply.Headers.Concat(reply.Content.Headers)
                            .ToDictionary(h => h.Key, h => string.Join(", ", h.Value), StringComparer.OrdinalIgnoreCase);
                        var response = new HttpResponse((long) reply.StatusCode, rawBody, headers);
                        if (reply.IsSuccessStatusCode)
                            FrameLoop.Post(() =>
                            {
                                observer.OnNext(response);
                                observer.OnCompleted();
                            });
                        else
                            FrameLoop.Post(() => observer.OnError(new HttpError(method + " " + url, response.ResponseCode, response.Body)));
                    }
                    catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
                    {
                        if (!cancelled)
                            FrameLoop.Post(() => observer.OnError(new NetworkError(method + " " + url + ": " + e.Message)));
                    }
                    finally
                    {
                        FrameLoop.EndOutside();
                    }
                });
                return Disposable.Create(() =>
                {
                    cancelled = true;
                    cancellation.Cancel();
                });
            });
        }

        private HttpRequestMessage BuildRequest()
        {
            var query = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            var fullUrl = query.Length == 0 ? url : url + (url.Contains('?') ? "&" : "?") + query;
            var request = new HttpRequestMessage(method, fullUrl);
            if (body != null)
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            foreach (var header in HeadersParams)
            {
                if (request.Headers.TryAddWithoutValidation(header.Key, header.Value) || request.Content == null)
                    continue;
                request.Content.Headers.Remove(header.Key);
                request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return request;
        }
    }
}
