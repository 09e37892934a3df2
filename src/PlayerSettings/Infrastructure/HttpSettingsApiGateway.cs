/*
 * Implements the settings gateway over HTTP. Each call appends a fixed path to the current user's
 * base URL and turns the response body into a domain value with the matching deserializer. Every
 * call ends in RethrowInvalidSession.
 */
using System;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.PlayerSettings.Core.Actions.Messages;
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Garvotor.Fenix.PlayerSettings.Infrastructure.Request;
using Garvotor.Fenix.PlayerSettings.Infrastructure.Response;
using Garvotor.Fenix.Shared.Core;
using Garvotor.HTTP;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.PlayerSettings.Infrastructure
{
    /// <summary>
    /// Reads and saves the player's settings, country and account through the per-user endpoints.
    /// </summary>
    public class HttpSettingsApiGateway : SettingsGateway
    {
        /// <summary>
        /// Each path is joined to UserBaseUrl; e.g. settings requests go to the user's base URL
        /// followed by /settings.
        /// </summary>
        private const string SettingsApiUrl = "/settings";
        private const string CountryApiUrl = "/country";
        private const string AccountApiUrl = "/account";
        /// <summary>
        /// This status becomes a failed result only on the account save.
        /// </summary>
        private const int BadRequestCode = 400;

        private readonly UrlResolver resolver;
        private readonly HttpGateway httpGateway;

        public HttpSettingsApiGateway(UrlResolver resolver, HttpGateway httpGateway)
        {
            this.resolver = resolver;
            this.httpGateway = httpGateway;
        }

        public IObservable<RemoteSettings> RetrieveRemoteSettings()
        {
            // The body is deserialized into a response object and then converted, so callers see
            // only RemoteSettings.
            return httpGateway.Get(resolver.UserBaseUrl() + SettingsApiUrl)
                .Select(response => RemoteSettingsResponse.Deserialize(response.Body).ToRemoteSettings())
                .RethrowInvalidSession();
        }

        public IObservable<Unit> SaveSettings(RemoteSettings remoteSettings)
        {
            // The response body is dropped; the caller gets only Unit once the request completes.
            return httpGateway.Put(resolver.UserBaseUrl() + SettingsApiUrl, new RemoteSettingsRequest(remoteSettings))
                .AsUnitObservable()
                .RethrowInvalidSession();
        }

        public IObservable<string> GetCountry()
        {
            // The body deserializes straight into the country code, and an empty code is passed up
            // unchanged.
            return httpGateway.Get(resolver.UserBaseUrl() + CountryApiUrl)
                .Select(response => CountryResponse.Deserialize(response.Body))
                .RethrowInvalidSession();
        }

        /// <summary>
        /// A 400 is a refused save, answered as a failed result with the server's error; other
        /// errors go on to the caller.
        /// </summary>
        public IObservable<SaveUserAccountSettingsResult> SaveUserAccountSettings(string userName,
            Maybe<string> password, string country)
        {
            // A Nothing password is sent as the string default, null.
            var request = new UserAccountSettingsRequest
            {
                username = userName,
                password = password.OrElseDefault(),
                country = country
            };

            // CatchHttpError runs before RethrowInvalidSession, so a 400 becomes a Failure holding
            // the deserialized error body, while other error statuses stay errors.
            return httpGateway.Put(resolver.UserBaseUrl() + AccountApiUrl, request)
                .Select(_ => SaveUserAccountSettingsResult.Success())
                .CatchHttpError(BadRequestCode, error => Observable.Return(
                    SaveUserAccountSettingsResult.Failure(SaveUserAccountSettingsErrorResponse.Deserialize(error.Body))))
                .RethrowInvalidSession();
        }
    }
}
