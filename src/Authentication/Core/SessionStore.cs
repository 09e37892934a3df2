/*
 * Stores one session string; HasSession lets callers check before calling GetSession.
 */
namespace Garvotor.Fenix.Authentication.Core
{
	public interface SessionStore
	{
		bool HasSession();

		string GetSession();

		void SaveSession(string aSession);
	}
}
