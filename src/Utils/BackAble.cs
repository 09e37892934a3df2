/*
 * Receives a back action through OnBack.
 */
namespace Garvotor.Fenix.Utils{
	public interface BackAble {
		void OnBack();
	}
}
