/*
 * Implements ProgressGateway over HTTP: a GET on the user's progress URL reads progress, and a
 * POST on the same URL advances the stage. Both parse the response body through
 * UserProgressResponse into a UserProgress and pass the stream through RethrowInvalidSession.
 */
using System;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Progress.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.HTTP;
using UniRx;

namespace Garvotor.Fenix.Progress.Infrastructure
{
    public class HttpProgressGateway : ProgressGateway
    {
        private readonly UrlResolver resolver;
        private readonly HttpGateway httpGateway;
        private readonly FeatureChecker featureChecker;

        protected HttpProgressGateway()
        {
        }

        public HttpProgressGateway(UrlResolver resolver, HttpGateway httpGateway, FeatureChecker featureChecker)
        {
            this.resolver = resolver;
            this.httpGateway = httpGateway;
            this.featureChecker = featureChecker;
        }

        public IObservable<UserProgress> RetrieveProgress()
        {
            var url = GetProgressUrl();
            return httpGateway.Get(url)
                .Select(GetUserProgress)
                .RethrowInvalidSession();
        }

        /// <summary>
        /// Deserializes the JSON body and maps it to the domain object; a body without a stage
        /// becomes finished progress.
        /// </summary>
        private UserProgress GetUserProgress(HttpResponse response)
        {
            return UserProgressResponse.Deserialize(response.Body).ToUserProgress();
        }

        public IObservable<UserProgress> AdvanceStage()
        {
            var url = GetProgressUrl();
            // The POST sends no body, and the server's reply is read as the new progress.
            return httpGateway.Post(url)
                .Select(GetUserProgress)
                .RethrowInvalidSession();
        }

        private string GetProgressUrl()
        {
            // The path is appended to the per-user base URL supplied by the resolver.
            return resolver.UserBaseUrl() + "/progress";
        }
    }
}
