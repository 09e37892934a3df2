/*
 * Asks the A/B testing gateway to postulate the current player, flagged as new or returning, and
 * returns the resulting test-user stream after passing it and the injected error observer to
 * PublishError.
 */
using Garvotor.Fenix.ABTesting.Core.Actions.Messages;
using Garvotor.Fenix.ABTesting.Core.Domain;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Shared.Core;
using System;
using UniRx;

namespace Garvotor.Fenix.ABTesting.Core.Actions
{
    public class PostulateUser
    {
        private readonly ABTestingGateway abTestingGateway;
        private readonly IObserver<Exception> errorPublisher;

        /// <summary>
        /// Leaves both dependencies null, so Execute on an instance built this way fails unless a
        /// subclass overrides it.
        /// </summary>
        protected PostulateUser() { }

        public PostulateUser(ABTestingGateway abTestingGateway, IObserver<Exception> errorPublisher)
        {
            this.abTestingGateway = abTestingGateway;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<ABTestingUser> Execute(bool isNewUser)
        {
            return abTestingGateway.PostulateUser(isNewUser).PublishError(errorPublisher);
        }
    }
}
