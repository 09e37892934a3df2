/*
 * Supplies the process-wide confirmation service. The endpoint is chosen from the API environment
 * settings. The first REST service created is cached and returned on every later call.
 */
using Garvotor.Fenix.Shared.Core.Factories;
using SocialModule.Core.Service;
using UnityEngine;

namespace SocialModule.Core.Infrastructure
{
    public static class ItemRequestConfirmationServiceFactory
    {
        private static ItemRequestConfirmationService instance;

        private const string DevEndpoint = "https://item-request-dev.api.example:8080/api";
        private const string ProdEndpoint = "https://item-request.api.example/api";
        private const string DevEndpointKey = "item_request_environment";

        public static ItemRequestConfirmationService Create()
        {
            // In development mode, a PlayerPrefs entry can override the development endpoint; if
            // it is absent, the built-in development endpoint is used.
            var endpoint = InfrastructureFactory.ApiEnvironments().ShouldUseDevMicroservices()
                ? PlayerPrefs.GetString(DevEndpointKey, DevEndpoint)
                : ProdEndpoint;
            // The endpoint is worked out on every call but only used on the first. Changing the
            // environment or the PlayerPrefs entry afterwards has no effect on the cached
            // instance.
            return instance ?? (instance = new ItemRequestConfirmationRestService(endpoint));
        }
    }
}
