using System;
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.PlayerSettings.Core.Actions
{
    /// <summary>
    /// Gives the player's country code: the one already known, or else the one the server has.
    /// An empty code from the server means the player has no country and is reported as such.
    /// </summary>
    public class RetrieveUserLocation
    {
        private readonly SettingsGateway settingsGateway;
        private readonly CountryRepository countryRepository;
        private readonly Subject<Exception> errorSubject;
        private readonly Metrics metrics;

        protected RetrieveUserLocation()
        {
        }

        public RetrieveUserLocation(SettingsGateway settingsGateway, CountryRepository countryRepository,
            Subject<Exception> errorSubject, Metrics metrics)
        {
            this.settingsGateway = settingsGateway;
            this.countryRepository = countryRepository;
            this.errorSubject = errorSubject;
            this.metrics = metrics;
        }

        public virtual IObservable<string> Execute()
        {
            var knownCountry = countryRepository.Get();
            if (knownCountry.HasValue)
            {
                return Observable.Return(knownCountry.Value);
            }

            return settingsGateway.GetCountry()
                .Do(Store)
                .PublishError(errorSubject);
        }

        private void Store(string country)
        {
            if (string.IsNullOrEmpty(country))
            {
                metrics.UserWithoutCountry();
                return;
            }

            countryRepository.Save(country);
        }
    }
}
