/*
 * Loader view that wraps a source observable through SetupObservable and exposes separate Begin
 * and End calls.
 */
using UniRx;

namespace Garvotor.Fenix.Loader.UnityDelivery{

	public interface LoaderView
	{
		IObservable<T> SetupObservable<T>(IObservable<T> source);
		void Begin();
		void End();
	}

}
