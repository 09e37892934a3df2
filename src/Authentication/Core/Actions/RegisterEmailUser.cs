/*
 * Registers a new user by email alone. The gateway call carries the email and the push
 * registration data, and a new-user metric is logged with the returned id.
 * AuthenticationService.Register then stores the id, the email and a non-social profile built from
 * the returned username. Errors from any step go through EntryPointObservableEx.PublishError with
 * errorPublisher.
 */
using System;
using Garvotor.Fenix.Authentication.Core.Actions.Messages;
using Garvotor.Fenix.Authentication.Core.Domain;
using Garvotor.Fenix.Authentication.Core.Service;
using Garvotor.Fenix.Notifications.Core;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using UniRx;

namespace Garvotor.Fenix.Authentication.Core.Actions
{
    public class RegisterEmailUser
    {
        private readonly AuthenticationGateway authenticationGateway;
        private readonly PushNotifications pushNotifications;
        private readonly Metrics metrics;
        private readonly AuthenticationService authenticationService;
        private readonly IObserver<Exception> errorPublisher;

        /// <summary>
        /// Protected and empty, so dependencies stay null unless a subclass overrides Execute.
        /// </summary>
        protected RegisterEmailUser() {}
        
        public RegisterEmailUser(AuthenticationGateway authenticationGateway, PushNotifications pushNotifications, Metrics metrics, AuthenticationService authenticationService, IObserver<Exception> errorPublisher)
        {
            this.authenticationGateway = authenticationGateway;
            this.pushNotifications = pushNotifications;
            this.metrics = metrics;
            this.authenticationService = authenticationService;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<Unit> Execute(string email)
        {
            return EntryPointObservableEx.PublishError(
                authenticationGateway
                    .RegisterEmailUser(email, pushNotifications.GetRegistrationData())
                    .Do((userDetails) => metrics.RegisterNewUser(userDetails.Id))
                    .SelectMany((userDetails) =>
                    {
                        return authenticationService.Register(userDetails.Id, email,
                            UserProfile.NotFromFacebook(userDetails.Id, userDetails.Username, 0));
                    }),
                errorPublisher);
        }
    }
}
