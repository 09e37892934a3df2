/*
 * Loads the three server-side toggles and writes them into the local repository. It then reads all
 * five toggles back from that repository, so sound and notification sound keep their device values
 * while the other three match the server. The stream ends in PublishError with the given error
 * observer.
 */
using System;
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.PlayerSettings.Core.Actions
{
    /// <summary>
    /// Fetches the server-side settings, stores them with the local toggles, and returns every
    /// toggle value for the settings screen.
    /// </summary>
    public class RetrieveSettings
    {
        private readonly SettingsRepository settingsRepository;
        private readonly SettingsGateway settingsGateway;
        private readonly IObserver<Exception> errorPublisher;

        protected RetrieveSettings()
        {
        }

        public RetrieveSettings(SettingsRepository settingsRepository, SettingsGateway settingsGateway,
            IObserver<Exception> errorPublisher)
        {
            this.settingsRepository = settingsRepository;
            this.settingsGateway = settingsGateway;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<UserSettings> Execute()
        {
            // Store runs before the Select, so server values are saved before they are read back.
            // If the request fails, nothing is stored and no settings are emitted.
            return settingsGateway.RetrieveRemoteSettings()
                .Do(Store)
                .Select(_ => new UserSettings(
                    settingsRepository.Get(ToggleProperty.Sound),
                    settingsRepository.Get(ToggleProperty.NotificationSound),
                    settingsRepository.Get(ToggleProperty.MailNews),
                    settingsRepository.Get(ToggleProperty.ShowMyFacebookName),
                    settingsRepository.Get(ToggleProperty.ShowMyFacebookPicture)))
                .PublishError(errorPublisher);
        }

        /// <summary>
        /// Writes only the three server-kept toggles; Sound and NotificationSound keep their local
        /// values.
        /// </summary>
        private void Store(RemoteSettings remoteSettings)
        {
            settingsRepository.Set(ToggleProperty.MailNews, remoteSettings.MailNews);
            settingsRepository.Set(ToggleProperty.ShowMyFacebookName, remoteSettings.ShowMyFacebookName);
            settingsRepository.Set(ToggleProperty.ShowMyFacebookPicture, remoteSettings.ShowMyFacebookPicture);
        }
    }
}
