// Stand-in for Facebook.Unity (Facebook SDK): only the members this game calls. Sign-in accepts the user
// that FENIX_FACEBOOK_USER_ID (name: FENIX_FACEBOOK_USER_NAME, e-mail: FENIX_FACEBOOK_USER_EMAIL) or
// FB.SetUser gives, and is cancelled when none is set. Callbacks come on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        private static string userId = Environment.GetEnvironmentVariable("FENIX_FACEBOOK_USER_ID");
        private static string userName = Environment.GetEnvironmentVariable("FENIX_FACEBOOK_USER_NAME");
        private static string userEmail = Environment.GetEnvironmentVariable("FENIX_FACEBOOK_USER_EMAIL");

        public static bool IsInitialized { get; private set; }

        /// <summary>Sets the account that signs in; a null id makes sign-in cancelled.</summary>
        public static void SetUser(string id, string name = null, string email = null)
        {
            userId = id;
            userName = name;
            userEmail = email;
        }

        /// <summary>
        /// onHideUnity is never called here; the real SDK calls it when its own UI covers or
        /// uncovers the game.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            FrameLoop.Post(() =>
            {
                IsInitialized = true;
                onInitComplete();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            FrameLoop.Post(() =>
            {
                var signedIn = !string.IsNullOrEmpty(userId);
                // The token string is a fresh random 32-digit hex value each sign-in, not a token
                // issued by a Facebook login as in the SDK.
                AccessToken.CurrentAccessToken = signedIn ? new AccessToken(Guid.NewGuid().ToString("N"), userId) : null;
                callback(new Result {Cancelled = !signedIn});
            });
        }

        /// <summary>Answers any graph query with the signed-in user's id, name and e-mail (when set).</summary>
        public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
        {
            FrameLoop.Post(() =>
            {
                var token = AccessToken.CurrentAccessToken;
                var result = new Result();
                if (token == null)
                {
                    result.Error = "Not signed in";
                }
                else
                {
                    result.ResultDictionary["id"] = token.UserId;
                    result.ResultDictionary["name"] = userName ?? "Facebook user " + token.UserId;
                    if (userEmail != null)
                    {
                        result.ResultDictionary["email"] = userEmail;
                    }
                }
                callback(result);
            });
        }

        private class Result : ILoginResult, IGraphResult
        {
            public bool Cancelled { get; set; }
            public string Error { get; set; }
            public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        }
    }

    public enum HttpMethod
    {
        /// <summary>
        /// Only GET exists in this stub; the SDK's enum also has POST and DELETE.
        /// </summary>
        GET
    }

    public interface ILoginResult
    {
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface IGraphResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
        public string UserId { get; }
    }
}
