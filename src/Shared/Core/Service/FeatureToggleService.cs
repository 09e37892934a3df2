/*
 * Refreshes the toggles asynchronously, emitting a bool, and answers IsEnabled for a given feature
 * name.
 */
using UnityEngine;
using UniRx;

namespace Garvotor.Fenix.Shared.Core.Service{
	
	public interface FeatureToggleService{
		
		IObservable<bool> Refresh();
		bool IsEnabled(string featureName);
	}
	
}
