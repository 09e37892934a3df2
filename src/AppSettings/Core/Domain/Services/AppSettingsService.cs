/*
 * Thin layer over AppSettingsRepository: Initialize forwards the repository's stream, and Get and
 * GetMinishopConfig read what the repository returns on each call, with no caching here.
 */
using Garvotor.Utilities.Rx;
using UniRx;

namespace Garvotor.Fenix.AppSettings.Core.Domain.Services
{
    public class AppSettingsService
    {
        private readonly AppSettingsRepository appSettingsRepository;

        /// <summary>
        /// Leaves the repository null, so calls on an instance built this way reach a null field
        /// unless a subclass overrides them.
        /// </summary>
        protected AppSettingsService()
        {
        }

        public AppSettingsService(AppSettingsRepository appSettingsRepository)
        {
            this.appSettingsRepository = appSettingsRepository;
        }

        public virtual IObservable<UniRx.Unit> Initialize()
        {
            return appSettingsRepository.Initialize();
        }

        public virtual AppSettings Get()
        {
            return appSettingsRepository.Get();
        }

        public virtual MinishopConfig GetMinishopConfig()
        {
            return appSettingsRepository.Get().MinishopConfig;
        }
    }
}
