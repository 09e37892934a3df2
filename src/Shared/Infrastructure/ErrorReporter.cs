/*
 * Routes errors to Crashlytics and to the Metrics service. Captured exceptions take one of three
 * paths: network errors are dropped, HTTP errors carry their response code and body, and all
 * others go to the generic path. Uncaptured errors arrive as message and stack text and go only to
 * metrics. Missing translation keys and ad errors pass straight to metrics.
 */
using System;
using Garvotor.HTTP;
using Fabric.Crashlytics;

namespace Garvotor.Fenix.Shared.Infrastructure
{
    public class ErrorReporter
    {
        private readonly Metrics metrics;

        public ErrorReporter(Metrics metrics)
        {
            this.metrics = metrics;
        }
        
        public void ReportCapturedError(Exception error)
        {
            // Network errors are skipped, so they reach neither Crashlytics nor metrics.
            if (error is NetworkError)
                return;
            
            if (error is HttpError)
            {
                var httpError = (HttpError) error;
                UnexpectedHttpError(httpError.ResponseCode, httpError.Body, error.Message, error.StackTrace);
            }
            else
            {
                UnexpectedCapturedError(error.Message, error.StackTrace);
            }
        }
        
        public void ReportUncapturedError(string exceptionMessage, string stackTrace)
        {
            // Uncaptured errors arrive as text, so network failures are recognised by a message
            // prefix rather than by type.
            if (exceptionMessage.StartsWith("NetworkError"))
                return;
            
            UnexpectedUncapturedError(exceptionMessage, stackTrace);
        }
        
        public void ReportTranslationKeyNotFound(string key)
        {
            metrics.TranslatorKeyNotFound(key);
        }

        public void AdError(Exception exception)
        {
            metrics.AdError(exception.Message, exception.StackTrace);
        }
        
        private void UnexpectedHttpError(long responseCode, string httpBody, string exceptionMessage, string stackTrace)
        {
            // Nulls become empty strings before concatenation and before metrics receives them.
            httpBody = httpBody ?? string.Empty;
            exceptionMessage = exceptionMessage ?? string.Empty;
            stackTrace = stackTrace ?? string.Empty;
            // The title carries code and body, e.g. "Unexpected Http Error. Code 500, Body: ...".
            Crashlytics.RecordCustomException("Unexpected Http Error. Code " + responseCode + ", Body: " + httpBody, exceptionMessage, stackTrace);
            metrics.HttpError(responseCode, httpBody, exceptionMessage, stackTrace);
        }

        private void UnexpectedCapturedError(string exceptionMessage, string stackTrace)
        {
            exceptionMessage = exceptionMessage ?? string.Empty;
            stackTrace = stackTrace ?? string.Empty;
            Crashlytics.RecordCustomException("Unexpected Action Error", exceptionMessage, stackTrace);
            metrics.UnexpectedError(exceptionMessage, stackTrace);
        }
        
        private void UnexpectedUncapturedError(string exceptionMessage, string stackTrace)
        {
            exceptionMessage = exceptionMessage ?? string.Empty;
            stackTrace = stackTrace ?? string.Empty;
            // Unlike the captured path, this path sends nothing to Crashlytics.
            metrics.UnexpectedError(exceptionMessage, stackTrace);
        }
    }
}
