/*
 * Adds the given user as a friend through FriendService.Add with its second argument set to true,
 * and returns the resulting observable.
 */
using Garvotor.Fenix.Friends.Core.Domain;
using UniRx;
namespace Garvotor.Fenix.Friends.Core.Actions
{
    public class ConfirmFriendInvitation
    {
        private readonly FriendService friendService;

        protected ConfirmFriendInvitation() {}

        public ConfirmFriendInvitation(FriendService friendService)
        {
            this.friendService = friendService;
        }

        public IObservable<Unit> Execute(long friendUserId)
        {
            return friendService.Add(friendUserId, true);
        }
    }
}
