/*
 * Remote settings gateway. It retrieves and saves settings, fetches the country, and saves account
 * settings, taking the password as a Maybe so that it can be omitted.
 */
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.PlayerSettings.Core.Domain{
	
	public interface SettingsGateway
	{		
		IObservable<RemoteSettings> RetrieveRemoteSettings();
		
		IObservable<Unit> SaveSettings(RemoteSettings remoteSettings);

		IObservable<string> GetCountry();

		IObservable<Actions.Messages.SaveUserAccountSettingsResult> SaveUserAccountSettings(
			string userName,
			Maybe<string> password,
			string country);
	}
}
