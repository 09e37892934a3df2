/*
 * Fetches app settings over HTTP with a GET to the user base URL plus "/app/settings". The body is
 * deserialized into AppSettingsResponse and mapped to the domain AppSettings, and the stream then
 * passes through RethrowInvalidSession.
 */
using Garvotor.Fenix.AppSettings.Core.Domain;
using Garvotor.Fenix.AppSettings.Core.Infrastructure.Response;
using Garvotor.Fenix.Authentication.Core.Infrastructure;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure
{
    public class HttpAppSettingsGateway : AppSettingsGateway
    {
        private readonly UrlResolver resolver;
        private readonly HttpGateway httpGateway;

        public HttpAppSettingsGateway(UrlResolver resolver, HttpGateway httpGateway)
        {
            this.resolver = resolver;
            this.httpGateway = httpGateway;
        }

        public IObservable<Domain.AppSettings> retrieveAppSettings()
        {
            // The path starts with a slash, so the base URL is expected without a trailing one.
            var url = resolver.UserBaseUrl() + "/app/settings";

            return httpGateway.Get(url)
                .Select(response => AppSettingsResponse.Deserialize(response.Body))
                .Select(appSettingsResponse => appSettingsResponse.ToAppSettings())
                .RethrowInvalidSession();
        }
    }
}
