/*
 * Declares a single observable call that retrieves the domain AppSettings object.
 */
using Garvotor.Fenix.AppSettings.Core.Domain;
using UniRx;

namespace Garvotor.Fenix.AppSettings.Core
{
    public interface AppSettingsGateway
    {
        IObservable<Domain.AppSettings> retrieveAppSettings();
    }
}
