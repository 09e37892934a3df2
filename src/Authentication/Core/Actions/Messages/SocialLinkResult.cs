/*
 * Immutable id, email and username of an account, set once in the constructor with no checks.
 */
namespace Garvotor.Fenix.Authentication.Core.Actions.Messages
{
    public class SocialLinkResult
    {
        public SocialLinkResult(long id, string email, string username)
        {
            Id = id;
            Email = email;
            Username = username;
        }

        public long Id { get; }
        public string Email { get; }
        public string Username { get; }
    }
}
