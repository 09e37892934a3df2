/*
 * Exception that carries a LoginErrorReason in Result, built through one factory method per
 * reason.
 */
using System;

namespace Garvotor.Fenix.Authentication.Core.Errors
{
    public class LoginError : Exception
    {
        /// <summary>
        /// The private setter fixes the reason at construction.
        /// </summary>
        public LoginErrorReason Result { get; private set; }

        public LoginError(LoginErrorReason result)
        {
            Result = result;
        }

        public static LoginError UserHasPassword()
        {
            return new LoginError(LoginErrorReason.UserHasPassword);
        }

        public static LoginError InvalidPassword()
        {
            return new LoginError(LoginErrorReason.InvalidPassword);
        }

        public static LoginError UserHasNoPassword()
        {
            return new LoginError(LoginErrorReason.UserHasNoPassword);
        }

        public static LoginError UserNotFound()
        {
            return new LoginError(LoginErrorReason.UserNotFound);
        }

        public static LoginError UnhandledError()
        {
            return new LoginError(LoginErrorReason.UnhandledError);
        }

        /// <summary>
        /// Returns the same instance when error is already a LoginError; any other exception, or
        /// null, becomes UnhandledError and its details are dropped.
        /// </summary>
        public static LoginError HandleError(Exception error)
        {
            return error as LoginError ?? UnhandledError();
        }
    }
}
