/*
 * Immutable account data returned by the API's social login; LoginWithFacebook uses all four
 * fields to build the local profile, the login call and its result.
 */
namespace Garvotor.Fenix.Authentication.Core.Actions.Messages
{
    public class SocialLoginResult
    {
        public SocialLoginResult(long id, string email, string username, bool isNewUser)
        {
            Id = id;
            Email = email;
            Username = username;
            IsNewUser = isNewUser;
        }

        public long Id { get; }
        public string Email { get; }
        public string Username { get; }
        public bool IsNewUser { get; }
    }
}
