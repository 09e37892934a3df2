/*
 * Immutable outcome of LoginWithFacebook.Execute, pairing the Result value with whether the
 * account was newly created.
 */
namespace Garvotor.Fenix.Authentication.Core.Actions.Messages
{
    public class LoginWithFacebookResult
    {
        /// <summary>
        /// Leaves IsNewUser false; LoginWithFacebook uses this form only for cancelled logins.
        /// </summary>
        public LoginWithFacebookResult(LoginWithFacebook.Result result)
        {
            Result = result;
        }

        public LoginWithFacebookResult(LoginWithFacebook.Result result, bool isNewUser)
        {
            Result = result;
            IsNewUser = isNewUser;
        }

        public LoginWithFacebook.Result Result { get; }
        public bool IsNewUser { get; }
    }
}
