/*
 * Filters the friend list on the client, keeping friends whose username or Facebook name contains
 * the filter text, ignoring case.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Friends.Core.Domain;
using Garvotor.Fenix.Shared.Core;
using UniRx;

namespace Garvotor.Fenix.Friends.Core.Actions
{
    public class SearchFriends
    {
        private readonly FriendService friendService;

        protected SearchFriends() {}

        public SearchFriends(FriendService friendService)
        {
            this.friendService = friendService;
        }

        public virtual IObservable<List<UserProfile>> Execute(string filter)
        {
            return friendService.Get().Select(friends => FilterByName(friends, filter).ToList());
        }

        private IEnumerable<UserProfile> FilterByName(List<UserProfile> friends, string filter)
        {
            // ToLower is called on Username and on filter without a check, so both are expected to
            // be non-null. A null FacebookName is skipped, and an empty filter matches every
            // friend.
            return friends.Where(friend => friend.Username.ToLower().Contains(filter.ToLower()) || (friend.FacebookName != null && friend.FacebookName.ToLower().Contains(filter.ToLower())));
        }
    }
}
