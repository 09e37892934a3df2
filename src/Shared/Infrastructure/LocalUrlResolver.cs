/*
 * Builds REST URLs for the current player from the endpoint chosen in ApiEnvironments. Every call
 * recomputes from the stored endpoint and the PlayerDetails id, so a change to either takes effect
 * on the next call. Paths nest base, user, optional version, games, and then game id.
 */
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Shared.Core;
using Functional.Maybe;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    public class LocalUrlResolver : UrlResolver
    {
        private const string FenixPath = "/fenix/";
        private readonly ApiEnvironments apiEnvironments;
        private readonly PlayerDetails playerDetails;

        public LocalUrlResolver(ApiEnvironments apiEnvironments, PlayerDetails playerDetails)
        {
            this.apiEnvironments = apiEnvironments;
            this.playerDetails = playerDetails;
        }

        public string BaseUrl
        {
            get { return apiEnvironments.EnvironmentEndpoint() + FenixPath; }
        }

        public string UserBaseUrl()
        {
            // Every user and game URL depends on PlayerDetails having a player id.
            return BaseUrl + "/users/" + CurrentUserId().OrElse(() => new System.Exception("An user id is not defined."));
        }

        public string GameBaseUrl()
        {
            return UserBaseUrl() + "/games";
        }

        public string GameV3BaseUrl()
        {
            return UserBaseUrl() + "/v3/games";
        }

        public string GameV4BaseUrl()
        {
            return UserBaseUrl() + "/v4/games";
        }

        /// <summary>
        /// Example: gameId 7 gives UserBaseUrl() + "/games/7". The V3 and V4 variants insert "/v3"
        /// or "/v4" before "/games".
        /// </summary>
        public string GameBaseUrl(long gameId)
        {
            return GameBaseUrl() + "/" + gameId;
        }

        public string GameV3BaseUrl(long gameId)
        {
            return GameV3BaseUrl() + "/" + gameId;
        }

        public string GameV4BaseUrl(long gameId)
        {
            return GameV4BaseUrl() + "/" + gameId;
        }

        private Maybe<long> CurrentUserId()
        {
            return playerDetails.GetId();
        }
    }
}
