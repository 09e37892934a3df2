// Stand-in for Garvotor.HTTP (request builder over HttpClient): only the members this game calls.
using System;
using System.Reactive.Linq;

namespace Garvotor.HTTP
{
    /// <summary>The server answered with a status outside 2xx.</summary>
    public class HttpError : Exception
    {
        public HttpError(string request, long responseCode, string body)
            : base("HttpError " + responseCode + " for " + request + ": " + body)
        {
            ResponseCode = responseCode;
            Body = body;
        }

        public long ResponseCode { get; }

        public string Body { get; }
    }

    /// <summary>No answer: connection refused, name not resolved or timed out.</summary>
    public class NetworkError : Exception
    {
        public NetworkError(string message) : base("NetworkError " + message)
        {
        }
    }

    public static class HttpErrorExtensions
    {
        /// <summary>An HttpError with the given code is replaced by the handler's sequence; others pass on.</summary>
        public static IObservable<T> CatchHttpError<T>(this IObservable<T> source, int code, Func<HttpError, IObservable<T>> handler)
        {
            return source.Catch<T, HttpError>(error => error.ResponseCode == code ? handler(error) : Observable.Throw<T>(error));
        }

        /// <summary>An HttpError with the given code is replaced by the mapped exception; others pass on.</summary>
        public static IObservable<T> RethrowHttpError<T, TException>(this IObservable<T> source, int code, Func<HttpError, TException> map)
            where TException : Exception
        {
            return source.Catch<T, HttpError>(error => Observable.Throw<T>(error.ResponseCode == code ? map(error) : (Exception) error));
        }
    }
}
