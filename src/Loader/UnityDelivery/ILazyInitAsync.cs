/*
 * Describes an object that is instantiated through an observable and reports the view Type it
 * stands for.
 */
using System;
using UniRx;

namespace Garvotor.Fenix.Loader.UnityDelivery{

	public interface ILazyInitAsync
	{
		IObservable<Unit> InstantiateAsync();
		Type GetViewType();
	}

}
