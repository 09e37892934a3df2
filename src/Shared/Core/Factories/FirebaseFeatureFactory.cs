using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Garvotor.Fenix.Shared.Core.Service;
using Garvotor.Fenix.Shared.Infrastructure;

namespace Garvotor.Fenix.Shared.Core.Factories
{
    /// <summary>
    /// Builds one FirebaseFeatureService on first use and hands it out as both the toggle and the
    /// config service. Every toggle in FeatureToggles defaults to off until remote values arrive.
    /// </summary>
    public static class FirebaseFeatureFactory
    {
        private static FirebaseFeatureService firebaseFeatureService;

        public static FeatureToggleService FeatureToggleService()
        {
            return Service();
        }

        public static FeatureConfigService FeatureConfigService()
        {
            return Service();
        }

        /// <summary>
        /// The values of the FeatureToggles constants, in declaration order.
        /// </summary>
        public static List<string> GetTogglesKeys()
        {
            return typeof(FeatureToggles).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(field => (string) field.GetValue(null))
                .ToList();
        }

        private static FirebaseFeatureService Service()
        {
            return firebaseFeatureService ?? (firebaseFeatureService = CreateFirebaseFeatureService());
        }

        /// <summary>
        /// Outside prod, developer mode is on and fetched values are never served from cache.
        /// </summary>
        private static FirebaseFeatureService CreateFirebaseFeatureService()
        {
            var developmentMode = !ClientEnviroment.IsProd();
            var cacheExpiration = developmentMode ? TimeSpan.Zero : TimeSpan.FromHours(12);
            var defaults = GetTogglesKeys().ToDictionary(key => key, key => (object) false);
            return new FirebaseFeatureService(defaults, cacheExpiration, developmentMode);
        }
    }
}
