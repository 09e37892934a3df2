/*
 * Keeps the app settings in memory. Initialize fetches them from the gateway and stores each
 * emitted value, but only once the returned observable is subscribed. Until then, Get returns
 * null.
 */
using System;
using Garvotor.Fenix.AppSettings.Core.Domain;
using UniRx;

namespace Garvotor.Fenix.AppSettings.Core.Infrastructure
{
	public class InMemoryAppSettingsRepository : AppSettingsRepository
	{
		private readonly AppSettingsGateway appSettingsGateway;

		private Domain.AppSettings appSettings;

		public InMemoryAppSettingsRepository(AppSettingsGateway appSettingsGateway)
		{
			this.appSettingsGateway = appSettingsGateway;
		}

		public Domain.AppSettings Get()
		{
			return appSettings;
		}

		public IObservable<Unit> Initialize()
		{
			return appSettingsGateway.retrieveAppSettings()
				.Do(response =>
				{
					appSettings = response;
				}).AsUnitObservable();
		}
	}
}
