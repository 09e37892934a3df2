/*
 * Holds AppSettings: Get returns a value synchronously, while Initialize is asynchronous and emits
 * Unit.
 */
using UniRx;

namespace Garvotor.Fenix.AppSettings.Core.Domain
{
	public interface AppSettingsRepository
	{
		AppSettings Get();
		IObservable<Unit> Initialize();
	}
}
