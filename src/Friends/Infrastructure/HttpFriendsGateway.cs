/*
 * Calls the friends HTTP API for the current user. Every URL is the environment endpoint plus
 * /users/{id}, with the id read from the injected function on each call. Responses are
 * deserialized through FriendsResponse into UserProfile lists, and each returned observable is
 * passed through RethrowInvalidSession.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Friends.Infrastructure.Response;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using Garvotor.HTTP;
using Functional.Maybe;
using Newtonsoft.Json;
using Tuple = System.Tuple;
using UniRx;

namespace Garvotor.Fenix.Friends.Infrastructure
{
    public class HttpFriendsGateway : FriendsGateway
    {
        private readonly Func<Maybe<long>> currentUserId;
        private readonly HttpGateway httpGateway;
        private readonly ApiEnvironments apiEnvironments;

        public HttpFriendsGateway(ApiEnvironments apiEnvironments, Func<Maybe<long>> userId, HttpGateway httpGateway)
        {
            this.apiEnvironments = apiEnvironments;
            currentUserId = userId;
            this.httpGateway = httpGateway;
        }

        private string BaseUrl => apiEnvironments.EnvironmentEndpoint();

        private string User()
        {
            // With no user id, OrElse gets an exception factory rather than a default value and
            // throws it, so no URL is built.
            return "/users/" + currentUserId.Invoke().OrElse(() => new Exception("An user id is not defined."));
        }

        public IObservable<List<UserProfile>> RetrieveFriends()
        {
            var url = BaseUrl + User();
            url += "/fenix/favorites";

            // Sorted ascending by seconds since last activity, so the most recently active friends
            // come first; entries lacking that field default to long.MaxValue and sort last.
            var request = httpGateway.Get(url)
                .Select(response => FriendsResponse.Deserialize(response.Body))
                .Select(friendsResponse => friendsResponse.ToUserProfiles().ToList()
                    .OrderBy(friend => friend.SecondsSinceLastActivity).ToList())
                .RethrowInvalidSession();

            return request;
        }

        public IObservable<List<UserProfile>> SearchUsers(string searchForFriendsStartingWith)
        {
            var url = BaseUrl + User() + "/search";

            // The same text goes as both the email and the username query parameter, and results
            // keep the server's order.
            var request = httpGateway.Get(url,
                    new Tuple<string, string>("email", searchForFriendsStartingWith),
                    new Tuple<string, string>("username", searchForFriendsStartingWith)
                )
                .Select(response => FriendsResponse.Deserialize(response.Body))
                .Select(friendsResponse => friendsResponse.ToUserProfiles().ToList())
                .RethrowInvalidSession();

            return request;
        }

        public IObservable<Unit> AddFriend(long userId, bool circular = false)
        {
            var url = BaseUrl + User();
            url += "/fenix/favorites";

            var request = new AddFriendRequest
            {
                userId = userId,
                circular = circular
            };

            // The body serializes as {"id": userId, "circular": circular}; the response content is
            // discarded and only Unit is emitted.
            return httpGateway.Post(url, request).AsUnitObservable().RethrowInvalidSession();
        }

        private class AddFriendRequest
        {
            [JsonProperty("id")] public long userId;
            [JsonProperty("circular")] public bool circular;
        }
    }
}
