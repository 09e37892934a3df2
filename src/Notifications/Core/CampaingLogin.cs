/*
 * A single login call that takes a user id and an email.
 */
namespace Garvotor.Fenix.Notifications.Core
{
	public interface CampaingLogin
	{
		void Login(string userId, string email);
	}
}
