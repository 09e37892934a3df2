/*
 * Answers whether a given A/B testing tag is present.
 */
namespace Garvotor.Fenix.Shared.Core.Service{
	
	public interface ABTestingService{
	    bool HasTag(string tag);
	}
	
}
