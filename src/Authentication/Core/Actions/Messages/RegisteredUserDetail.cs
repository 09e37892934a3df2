/*
 * Immutable pair of account id and username for a registered user, set once in the constructor.
 */
namespace Garvotor.Fenix.Authentication.Core.Actions.Messages
{
    public class RegisteredUserDetail
    {
        public RegisteredUserDetail(long id, string username)
        {
            Id = id;
            Username = username;
        }

        public long Id { get; }

        public string Username { get; }
    }
}
