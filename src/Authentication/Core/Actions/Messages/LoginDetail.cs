/*
 * Immutable result of an email login, holding the account id, the username and whether the account
 * is new; instances come only from Success, where IsNewUser defaults to false.
 */
namespace Garvotor.Fenix.Authentication.Core.Actions.Messages
{
    public class LoginDetail
    {
        private LoginDetail(long id, string username, bool isNewUser)
        {
            Id = id;
            Username = username;
            IsNewUser = isNewUser;
        }

        public long Id { get; }
        public string Username { get; }
        public bool IsNewUser { get; }

        public static LoginDetail Success(long id, string username, bool isNewUser = false)
        {
            return new LoginDetail(id, username, isNewUser);
        }
    }
}
