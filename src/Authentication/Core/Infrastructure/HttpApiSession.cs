/*
 * Extension methods for the HTTP layer. AddAuthenticationHeaders stamps each request with a
 * pipe-separated device and app descriptor and, when the SessionStore holds one, the session
 * cookie. SaveSession copies the Set-Cookie value from each response back into the same store.
 */
using Garvotor.Collections;
using Garvotor.HTTP;
using Functional.Maybe;
using UniRx;
using UnityEngine;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure
{
    public static class HttpApiSession
    {
        private const string eterAgentHeaderName = "Eter-Agent";
        private const string setCookieHeaderName = "Set-Cookie";
        private const string SessionHeaderName = "Cookie";
        private const string EterAgentVersion = "1";
        private const string IsTablet = "0";
        private const string IsPaid = "0";
        private const string AppLanguage = "es-AR";
        private const string OsLanguage = "es-AR";
        private const string OsCountry = "AR";

        public static HttpBuilder AddAuthenticationHeaders(this HttpBuilder httpBuilder, SessionStore sessionStore)
        {
            string eterAgent;
            string appVersion = Application.version;
            string isWifiConnected = IsWifiConnected() ? "1" : "0";
            string deviceOS = IsIphone() ? "iOS-AppStr" : "And-And";
            string deviceModel = SystemInfo.deviceModel;
            string osApiLevel = SystemInfo.operatingSystem;

            // The field order is fixed: version, OS tag, device model, tablet flag, OS string,
            // paid flag, app version, app language, OS language, country, wifi flag, e.g.
            // 1|iOS-AppStr|<model>|0|<os>|0|<app version>|es-AR|es-AR|AR|1.
            eterAgent = string.Join("|",
                new System.Collections.Generic.List<string>
                {
                    EterAgentVersion,
                    deviceOS,
                    deviceModel,
                    IsTablet,
                    osApiLevel,
                    IsPaid,
                    appVersion,
                    AppLanguage,
                    OsLanguage,
                    OsCountry,
                    isWifiConnected
                }.ToArray());

            // Removing first lets the same builder pass through here again without getting a
            // duplicate header; the same applies to the cookie below.
            httpBuilder.HeadersParams.Remove(eterAgentHeaderName);
            httpBuilder.AddHeader(eterAgentHeaderName, eterAgent);

            if (sessionStore.HasSession())
            {
                httpBuilder.HeadersParams.Remove(SessionHeaderName);
                httpBuilder.AddHeader(SessionHeaderName, sessionStore.GetSession());
            }

            return httpBuilder;
        }

        public static IObservable<HttpResponse> SaveSession(this IObservable<HttpResponse> futureResponse, SessionStore sessionStore)
        {
            return futureResponse
                .Do((response) =>
                {
                    // Only the part before the first ';' is kept, so a value like sid=abc; Path=/
                    // is stored as sid=abc, ready to send back as the Cookie header; nothing is
                    // saved when the header is absent.
                    response
                        .ResponseHeaders
                        .ToMap()
                            .Get(setCookieHeaderName)
                        .Select((value) => value.Split(';')[0])
                        .Do(sessionStore.SaveSession);
                });
        }

        static bool IsIphone()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }

        static bool IsWifiConnected()
        {
            // LAN reachability counts as wifi here, so a wired connection also reports 1.
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
