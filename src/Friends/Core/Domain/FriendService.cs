/*
 * Fronts friend operations with a short-lived cache. Get serves the list cached in
 * FriendsRepository when there is one, and otherwise fetches it through FriendsGateway and stores
 * it. Both Add overloads post through the gateway and clear the cache once the call emits, so the
 * next Get refetches. The first overload skips the request when the cached list already holds the
 * id; the second skips it only for the player's own id.
 */
using System;
using System.Collections.Generic;
using Garvotor.Fenix.Authentication.Core;
using Garvotor.Fenix.Shared.Core;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Friends.Core.Domain
{
    public class FriendService
    {
        private readonly FriendsRepository friendsRepository;
        private readonly PlayerDetails playerDetails;
        private readonly FriendsGateway friendsGateway;

        protected FriendService()
        {
        }

        public FriendService(FriendsRepository friendsRepository, PlayerDetails playerDetails,
            FriendsGateway friendsGateway)
        {
            this.friendsRepository = friendsRepository;
            this.playerDetails = playerDetails;
            this.friendsGateway = friendsGateway;
        }

        public virtual IObservable<Unit> Add(long userId)
        {
            // A missing or expired cache counts as not a friend, so the request is still sent.
            if (HasFriendInRepository(userId))
            {
                return Observable.ReturnUnit();
            }

            return friendsGateway.AddFriend(userId, false).Do(_ => { ClearCache(); });
        }

        public virtual IObservable<Unit> Add(long userId, bool circular = false)
        {
            if (userId == playerDetails.GetId().Value)
            {
                return Observable.ReturnUnit();
            }

            return friendsGateway.AddFriend(userId, circular).Do(_ => { ClearCache(); });
        }

        public virtual IObservable<List<UserProfile>> Get()
        {
            return friendsRepository.Get().SelectOrElse(Observable.Return,
                () => friendsGateway.RetrieveFriends().Do(friendsRepository.Set));
        }
        
        public virtual void ClearCache()
        {
            friendsRepository.ClearCache();
        }

        private bool HasFriendInRepository(long userId)
        {
            var hasFriend = friendsRepository.Has(userId);
            return hasFriend.IsSomething() && hasFriend.Value;
        }
    }
}
