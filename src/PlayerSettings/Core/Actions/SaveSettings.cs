/*
 * Gathers the current local values of the three server-side toggles into a RemoteSettings and
 * sends it through the gateway. A toggle changed with ToggleSetting reaches the server only when
 * this runs.
 */
using System;
using Garvotor.Fenix.PlayerSettings.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.PlayerSettings.Core.Actions
{
    /// <summary>
    /// Sends the locally stored server-side toggles to the server.
    /// </summary>
    public class SaveSettings
    {
        private readonly SettingsRepository settingsRepository;
        private readonly SettingsGateway settingsGateway;
        private readonly IObserver<Exception> errorPublisher;

        protected SaveSettings()
        {
        }

        public SaveSettings(SettingsRepository settingsRepository, SettingsGateway settingsGateway,
            IObserver<Exception> errorPublisher)
        {
            this.settingsRepository = settingsRepository;
            this.settingsGateway = settingsGateway;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<Unit> Execute()
        {
            // Values are read when Execute is called, not when the returned observable is
            // subscribed. Toggles changed in between are not sent.
            var remoteSettings = new RemoteSettings(
                settingsRepository.Get(ToggleProperty.MailNews),
                settingsRepository.Get(ToggleProperty.ShowMyFacebookName),
                settingsRepository.Get(ToggleProperty.ShowMyFacebookPicture));

            // On success the caller gets Unit; the stream goes through PublishError with the given
            // error observer.
            return settingsGateway.SaveSettings(remoteSettings).PublishError(errorPublisher);
        }
    }
}
