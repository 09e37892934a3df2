/*
 * Adds an observable extension that uses RethrowHttpError to replace an HTTP 403 error with an
 * InvalidSession error.
 */
using Garvotor.Fenix.Authentication.Core.Errors;
using Garvotor.HTTP;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Infrastructure
{
    public static class RethrowInvalidSessionExtension
    {
        public static IObservable<T> RethrowInvalidSession<T>(this IObservable<T> observable)
        {
            return observable.RethrowHttpError(403, error => new InvalidSession());
        }
    }
}
