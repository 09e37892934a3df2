using Functional.Maybe;

namespace Garvotor.Fenix.PlayerSettings.Core.Domain.Services
{
    /// <summary>
    /// Nothing in both fields means the password is left unchanged, which is valid. A new password
    /// needs at least 6 characters and the same text repeated.
    /// </summary>
    public class PasswordValidator
    {
        private const int MinLength = 6;

        public virtual PasswordValidatorResult Execute(Maybe<string> password, Maybe<string> repeatedPassword)
        {
            if (!password.HasValue)
            {
                return repeatedPassword.HasValue ? PasswordValidatorResult.EmptyPassword : PasswordValidatorResult.Ok;
            }

            if (password.Value.Length < MinLength)
            {
                return PasswordValidatorResult.InvalidPasswordLength;
            }

            return repeatedPassword.HasValue && repeatedPassword.Value == password.Value
                ? PasswordValidatorResult.Ok
                : PasswordValidatorResult.PasswordAndRepeatedPasswordNotMatched;
        }
    }
}
