/*
 * Sends the postulation request over HTTP and records the outcome on the player. PostulateUser
 * builds the endpoint from the user base URL and puts the app version, the new-user flag and the
 * platform into a request body. It posts that body and turns the response body into an
 * ABTestingUser. A side step then stores the returned tag on PlayerDetails, or, when the server
 * reports failure, logs a generic error metric with the player id and the tag already held. The
 * stream finally passes through RethrowInvalidSession.
 */
using Garvotor.Fenix.ABTesting.Core.Actions.Messages;
using Garvotor.Fenix.ABTesting.Core.Domain;
using Garvotor.Fenix.ABTesting.Core.Infrastructure.Request;
using Garvotor.Fenix.ABTesting.Core.Infrastructure.Response;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.ABTesting.Core.Infrastructure
{
    public class HttpABTestingGateway : ABTestingGateway
    {
        private readonly UrlResolver urlResolver;
        private readonly HttpGateway httpGateway;
        private readonly PlayerDetails playerDetails;
        private readonly Metrics metrics;
        
        protected HttpABTestingGateway() { }
        
        public HttpABTestingGateway(HttpGateway httpGateway, UrlResolver urlResolver, PlayerDetails playerDetails, Metrics metrics)
        {
            this.httpGateway = httpGateway;
            this.urlResolver = urlResolver;
            this.playerDetails = playerDetails;
            this.metrics = metrics;
        }

        /// <summary>
        /// Appended directly after the user base URL, so the base is expected without a trailing
        /// slash; a base ending in "/user" yields ".../user/abtester/postulate".
        /// </summary>
        private const string ApiABTestingSuffix = "/abtester/";
        
        public IObservable<ABTestingUser> PostulateUser(bool isNewUser)
        {
            string url = UrlForCurrentUserWith(ApiABTestingSuffix, "postulate");
            PostulateUserRequest request = new PostulateUserRequest(UnityEngine.Application.version, isNewUser, GetOperativeSystem());
            return httpGateway.Post(url, request)
                .Select(response => PostulatedUserResponse.Deserialize(response.Body))
                .Do((abTestingUser => SetAbTestingTagIntoPlayerDetails(abTestingUser)))
                .RethrowInvalidSession();
        }

        /// <summary>
        /// Returns a fixed platform string whatever device the code runs on.
        /// </summary>
        private string GetOperativeSystem()
        {
            return "ANDROID";
        }

        private void SetAbTestingTagIntoPlayerDetails(ABTestingUser abTestingUser)
        {
            if (abTestingUser.Success)
            {
                playerDetails.SetABTestingTag(abTestingUser.Tag);
            }
            else
            {
                // On failure the player's existing tag is left unchanged; OrElse substitutes "No
                // Tag" only in the logged text when the player has none.
                metrics.GenericError($"ABTesting postulation error! ", $"User: {playerDetails.GetId()} Actual Tag: {playerDetails.GetABTestingTag().OrElse("No Tag")}");
            }
        }

        private string UrlForCurrentUserWith(string suffix, string name)
        {
            return urlResolver.UserBaseUrl() + suffix + name;
        }
    }
}
