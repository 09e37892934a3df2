/*
 * Closed result of a password reset: the private constructor and private enum mean an instance is
 * either Success or RecentlyReseted, and callers branch by passing callbacks instead of reading
 * the state.
 */
using System;

namespace Garvotor.Fenix.Authentication.Core.Actions.Messages
{
    public class ResetPasswordResult
    {
        private enum Result
        {
            Success,
            RecentlyReseted
        }

        private readonly Result result;

        private ResetPasswordResult(Result result)
        {
            this.result = result;
        }

        public static ResetPasswordResult Success()
        {
            return new ResetPasswordResult(Result.Success);
        }

        public static ResetPasswordResult RecentlyReseted()
        {
            return new ResetPasswordResult(Result.RecentlyReseted);
        }

        /// <summary>
        /// Of IfSuccess and IfRecentlyRestarted, exactly one runs its callback on any given
        /// instance.
        /// </summary>
        public void IfSuccess(Action successAction)
        {
            if (result != Result.Success) return;
            successAction();
        }

        public void IfRecentlyRestarted(Action recentlyRestartedAction)
        {
            if (result != Result.RecentlyReseted) return;
            recentlyRestartedAction();
        }
    }
}
