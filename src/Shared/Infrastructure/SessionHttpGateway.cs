/*
 * HTTP gateway that attaches session headers to each request and retries once after a token
 * refresh. Each verb builds a request and passes it to SendRequest. A 403 response triggers
 * ReloginService.RefreshToken, then resends the same builder, which reads its headers from the
 * session store again.
 */
using System;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Shared.Core;
using Garvotor.HTTP;
using UniRx;
using Newtonsoft.Json;
using UnityEngine;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    public class SessionHttpGateway : HttpGateway
    {
        private readonly SessionStore sessionStore;
        private const int REQUEST_TIMEOUT = 30;
        /// <summary>
        /// Set after construction through SetReloginService. It must be set before any request can
        /// get a 403, because the 403 handler dereferences it.
        /// </summary>
        private ReloginService reloginService;

        public SessionHttpGateway(SessionStore sessionStore)
        {
            this.sessionStore = sessionStore;
        }

        public void SetReloginService(ReloginService reloginService)
        {
            this.reloginService = reloginService;
        }

        public IObservable<HttpResponse> Get(string url, params Tuple<string, string>[] parameters)
        {
            var httpRequest = HttpBuilder.Get(url);
            foreach (var tuple in parameters) httpRequest.AddParam(tuple.Item1, tuple.Item2);
            return SendRequest(httpRequest);
        }

        public IObservable<HttpResponse> Post<T>(string url, T body)
        {
            var httpRequest = HttpBuilder.Post(url, JsonConvert.SerializeObject(body));
            return SendRequest(httpRequest);
        }

        public IObservable<HttpResponse> Post(string url)
        {
            var httpRequest = HttpBuilder.Post(url, string.Empty);
            return SendRequest(httpRequest);
        }
        
        public IObservable<HttpResponse> Put<T>(string url, T body)
        {
            var httpRequest = HttpBuilder.Put(url, JsonConvert.SerializeObject(body));
            return SendRequest(httpRequest);
        }

        public IObservable<HttpResponse> Delete(string url)
        {
            var httpRequest = HttpBuilder.Delete(url);
            return SendRequest(httpRequest);
        }

        private IObservable<HttpResponse> SendRequest(HttpBuilder request)
        {
            // Only the first Send is guarded. A 403 on the resend, or any other error status,
            // reaches the caller as an error.
            return Send(request)
                .CatchHttpError(403, _ => reloginService.RefreshToken().SelectMany(__ => Send(request)));
        }

        private IObservable<HttpResponse> Send(HttpBuilder request)
        {
            // Headers are added on every call, not once, so the retry carries whatever the store
            // holds after the refresh.
            HttpApiSession.AddAuthenticationHeaders(request, sessionStore);
            return request.Send(REQUEST_TIMEOUT);
        }
    }
}
