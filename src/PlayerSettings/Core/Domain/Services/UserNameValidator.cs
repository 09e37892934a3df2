using System.Text.RegularExpressions;

namespace Garvotor.Fenix.PlayerSettings.Core.Domain.Services
{
    /// <summary>
    /// A user name is 3 to 30 letters, digits, underscores or dots; the leading "@" is not part
    /// of what the player types.
    /// </summary>
    public class UserNameValidator
    {
        private const int MinLength = 3;
        private const int MaxLength = 30;
        private const string Format = @"^[\w.]+$";

        public virtual UserNameValidatorResult Execute(string userName)
        {
            if (string.IsNullOrWhiteSpace(userName))
            {
                return UserNameValidatorResult.EmptyUserName;
            }

            if (userName.Length < MinLength || userName.Length > MaxLength)
            {
                return UserNameValidatorResult.InvalidUserNameLength;
            }

            return Regex.IsMatch(userName, Format) ? UserNameValidatorResult.Ok : UserNameValidatorResult.InvalidUserNameFormat;
        }
    }
}
