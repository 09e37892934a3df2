/*
 * Returns the config string stored for a feature name.
 */
namespace Garvotor.Fenix.Shared.Core.Service{
	
	public interface FeatureConfigService{
		
		string GetConfig(string featureName);
	}
	
}
