using System.Reactive.Linq;

namespace Garvotor.Fenix.Shared.Core
{
    public static class EntryPointObservableEx
    {
        /// <summary>
        /// Sends any error to the shared error observer, then lets it travel on to the caller's
        /// subscription.
        /// </summary>
        public static IObservable<T> PublishError<T>(this IObservable<T> observable, IObserver<Exception> errorPublisher)
        {
            return observable.Do(_ => { }, errorPublisher.OnNext);
        }
    }
}
