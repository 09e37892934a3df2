/*
 * Holds the friend list in memory for five minutes after each Set. Every read first drops the list
 * once the clock passes the expiry, so Get and Has return Nothing until the next Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Fenix.Shared.Core;
using Garvotor.Fenix.Shared.Infrastructure;
using Functional.Maybe;
using UniRx;

namespace Garvotor.Fenix.Friends.Core.Domain
{
    public class FriendsRepository
    {
        private const int MinutesToExpire = 5;
        private readonly Clock clock;
        private DateTime expirationDate;
        private Maybe<List<UserProfile>> friends = Maybe<List<UserProfile>>.Nothing;

        protected FriendsRepository()
        {
        }
        
        public FriendsRepository(Clock clock)
        {
            this.clock = clock;
            expirationDate = clock.NowInUTC();
        }

        public virtual void Set(List<UserProfile> myFriends)
        {
            // Stores a copy, so later changes to the caller's list do not alter the cache.
            friends = new List<UserProfile>(myFriends).ToMaybe();
            expirationDate = clock.NowInUTC() + TimeSpan.FromMinutes(MinutesToExpire);
        }

        /// <summary>
        /// Something(true or false) only while a list is cached; Nothing means unknown, not absent.
        /// </summary>
        public virtual Maybe<bool> Has(long friendId)
        {
            return Get().Select(currentFriends =>
                currentFriends.Select(friend => friend.Id).Contains(friendId));
        }

        public virtual Maybe<List<UserProfile>> Get()
        {
            RefreshCache();
            return friends;
        }
        
        public virtual void ClearCache()
        {
            friends = Maybe<List<UserProfile>>.Nothing;
        }

        private void RefreshCache()
        {
            // The comparison is strict, so at exactly the expiry time the list still counts as
            // valid.
            if (clock.NowInUTC() > expirationDate)
            {
                ClearCache();
            }
        }
    }
}
