/*
 * Reasons a login attempt can fail, covering password cases, a missing user and unhandled errors.
 */
namespace Garvotor.Fenix.Authentication.Core.Errors
{
	public enum LoginErrorReason
	{
		UserHasPassword,
		UserNotFound,
		InvalidPassword,
		UnhandledError,
		UserHasNoPassword
	}
}
