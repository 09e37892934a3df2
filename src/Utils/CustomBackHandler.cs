/*
 * Reports as a bool whether a back press was handled.
 */
namespace Garvotor.Fenix.Utils{
	public interface CustomBackHandler {
		bool BackHandled();
	}
}
