/*
 * Asks the gateway to reset the password for an email and returns its ResetPasswordResult, with
 * errors routed through EntryPointObservableEx.PublishError.
 */
using System;
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Actions
{
    public class ResetPassword
    {
        private readonly AuthenticationGateway authenticationGateway;
        private readonly Metrics metrics;
        private readonly IObserver<Exception> errorPublisher;

        protected ResetPassword(){}
        
        public ResetPassword(AuthenticationGateway authenticationGateway, Metrics metrics, IObserver<Exception> errorPublisher)
        {
            this.authenticationGateway = authenticationGateway;
            this.metrics = metrics;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<ResetPasswordResult> Execute(string email)
        {
            // Recorded as soon as Execute is called, before the request, so it counts every call
            // whether or not the observable is subscribed or succeeds.
            metrics.ResetPassword();
            return EntryPointObservableEx.PublishError(authenticationGateway.ResetPassword(email), errorPublisher);
        }
    }
}
