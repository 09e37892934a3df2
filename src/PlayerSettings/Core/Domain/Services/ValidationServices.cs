/*
 * Result codes for username and password validation. Ok comes last for usernames but first for
 * passwords, so the two enums' underlying ints differ.
 */
namespace Garvotor.Fenix.PlayerSettings.Core.Domain.Services{	
	public enum UserNameValidatorResult{
		EmptyUserName,
		InvalidUserNameLength,
		InvalidUserNameFormat,
		Ok
	}

	public enum PasswordValidatorResult{
		Ok, 
		EmptyPassword, 
		InvalidPasswordLength, 
		PasswordAndRepeatedPasswordNotMatched
	}
}
