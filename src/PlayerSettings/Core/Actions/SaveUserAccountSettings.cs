/*
 * Sends the account changes through the gateway and remembers the country only for a successful
 * result. A refused save comes back as a failed result rather than an error, and the remembered
 * country stays as it was. Later calls to RetrieveUserLocation then skip the server.
 */
using System;
using Garvotor.Fenix.PlayerSettings.Core.Actions.Messages;
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.PlayerSettings.Core.Actions
{
    /// <summary>
    /// Saves the user name, the password (Nothing leaves it unchanged) and the country; once
    /// saved, the country becomes the player's known country.
    /// </summary>
    public class SaveUserAccountSettings
    {
        private readonly SettingsGateway settingsGateway;
        private readonly CountryRepository countryRepository;
        private readonly Subject<Exception> errorSubject;

        protected SaveUserAccountSettings()
        {
        }

        public SaveUserAccountSettings(SettingsGateway settingsGateway, CountryRepository countryRepository,
            Subject<Exception> errorSubject)
        {
            this.settingsGateway = settingsGateway;
            this.countryRepository = countryRepository;
            this.errorSubject = errorSubject;
        }

        public virtual IObservable<SaveUserAccountSettingsResult> Execute(string userName, Maybe<string> password,
            string country)
        {
            return settingsGateway.SaveUserAccountSettings(userName, password, country)
                .Do(result =>
                {
                    // A Failure result passes through unchanged, so the caller can show its error.
                    if (result.IsSuccess)
                    {
                        countryRepository.Save(country);
                    }
                })
                .PublishError(errorSubject);
        }
    }
}
