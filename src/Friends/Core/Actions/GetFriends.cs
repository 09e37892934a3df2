/*
 * Loads the player's friend list from FriendService and passes the stream through PublishError
 * with the errorPublisher given to the constructor.
 */
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using System.Collections.Generic;
using UniRx;

namespace Garvotor.Fenix.Friends.Core.Actions
{
    public class GetFriends
    {
        private readonly FriendService friendService;
        private readonly IObserver<System.Exception> errorPublisher;

        protected GetFriends() {}

        public GetFriends(FriendService friendService, IObserver<System.Exception> errorPublisher)
        {
            this.friendService = friendService;
            this.errorPublisher = errorPublisher;
        }

        public virtual IObservable<List<UserProfile>> Execute()
        {
            return friendService.Get().PublishError(errorPublisher);
        }
    }
}
