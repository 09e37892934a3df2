/*
 * Connects to teams with a user id and a session cookie.
 */
namespace Garvotor.Fenix.Social.Core
{
	public interface TeamsAuthenticator
	{
		void Connect (long userId, string sessionCookie);
	}
}
